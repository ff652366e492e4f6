namespace App_SignUtility
{
    partial class FormSettings
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox textBoxServiceUrl;
        private System.Windows.Forms.TextBox textBoxPlatformCode;
        private System.Windows.Forms.TextBox textBoxBuyerServiceUrl;
        private System.Windows.Forms.TextBox textBoxBuyerPlatformCode;
        private System.Windows.Forms.TextBox textBoxBuyerToolCode;
        private System.Windows.Forms.TextBox textBoxExpertServiceUrl;
        private System.Windows.Forms.TextBox textBoxExpertPlatformCode;
        private System.Windows.Forms.TextBox textBoxExpertToolCode;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            textBoxServiceUrl = new System.Windows.Forms.TextBox();
            textBoxPlatformCode = new System.Windows.Forms.TextBox();
            textBoxBuyerServiceUrl = new System.Windows.Forms.TextBox();
            textBoxBuyerPlatformCode = new System.Windows.Forms.TextBox();
            textBoxBuyerToolCode = new System.Windows.Forms.TextBox();
            textBoxExpertServiceUrl = new System.Windows.Forms.TextBox();
            textBoxExpertPlatformCode = new System.Windows.Forms.TextBox();
            textBoxExpertToolCode = new System.Windows.Forms.TextBox();
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 2;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(10);
            string[] labels = { "服务地址", "平台编码", "采购人服务地址", "采购人平台编码", "采购人工具编码", "专家服务地址", "专家平台编码", "专家工具编码" };
            System.Windows.Forms.TextBox[] boxes = { textBoxServiceUrl, textBoxPlatformCode, textBoxBuyerServiceUrl, textBoxBuyerPlatformCode, textBoxBuyerToolCode, textBoxExpertServiceUrl, textBoxExpertPlatformCode, textBoxExpertToolCode };
            for (int i = 0; i < labels.Length; i++)
            {
                tableLayoutPanel1.Controls.Add(new System.Windows.Forms.Label { Text = labels[i], Dock = System.Windows.Forms.DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleRight }, 0, i);
                boxes[i].Dock = System.Windows.Forms.DockStyle.Fill;
                boxes[i].Name = "textBox" + i;
                tableLayoutPanel1.Controls.Add(boxes[i], 1, i);
            }
            var buttons = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Fill, FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(buttonCancel);
            buttons.Controls.Add(buttonOK);
            tableLayoutPanel1.Controls.Add(buttons, 1, labels.Length);
            // 
            // buttonOK
            // 
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new System.Drawing.Size(80, 28);
            buttonOK.Text = "确定";
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(80, 28);
            buttonCancel.Text = "取消";
            // 
            // FormSettings
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(520, 330);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSettings";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "设置";
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
