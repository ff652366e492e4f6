namespace App_SignUtility
{
    partial class FormSelectedPic
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView listViewSeal;
        private System.Windows.Forms.ImageList imageListSeal;
        private System.Windows.Forms.Panel panelOptions;
        private System.Windows.Forms.RadioButton radioSingle;
        private System.Windows.Forms.CheckBox checkBoxContinue;
        private System.Windows.Forms.RadioButton radioBatch;
        private System.Windows.Forms.RadioButton radioCross;
        private System.Windows.Forms.RadioButton radioKeyword;
        private System.Windows.Forms.Panel panelPages;
        private System.Windows.Forms.NumericUpDown numericFirstPage;
        private System.Windows.Forms.NumericUpDown numericLastPage;
        private System.Windows.Forms.Panel panelCross;
        private System.Windows.Forms.ComboBox comboBoxCrossType;
        private System.Windows.Forms.NumericUpDown numericFirstSize;
        private System.Windows.Forms.NumericUpDown numericLastSize;
        private System.Windows.Forms.CheckBox checkBoxPrintDouble;
        private System.Windows.Forms.TextBox textBoxKeyword;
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

        private static System.Windows.Forms.Label NewLabel(string text, int x, int y)
        {
            return new System.Windows.Forms.Label { Text = text, Location = new System.Drawing.Point(x, y + 3), AutoSize = true };
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            listViewSeal = new System.Windows.Forms.ListView();
            imageListSeal = new System.Windows.Forms.ImageList(components);
            panelOptions = new System.Windows.Forms.Panel();
            radioSingle = new System.Windows.Forms.RadioButton();
            checkBoxContinue = new System.Windows.Forms.CheckBox();
            radioBatch = new System.Windows.Forms.RadioButton();
            radioCross = new System.Windows.Forms.RadioButton();
            radioKeyword = new System.Windows.Forms.RadioButton();
            panelPages = new System.Windows.Forms.Panel();
            numericFirstPage = new System.Windows.Forms.NumericUpDown();
            numericLastPage = new System.Windows.Forms.NumericUpDown();
            panelCross = new System.Windows.Forms.Panel();
            comboBoxCrossType = new System.Windows.Forms.ComboBox();
            numericFirstSize = new System.Windows.Forms.NumericUpDown();
            numericLastSize = new System.Windows.Forms.NumericUpDown();
            checkBoxPrintDouble = new System.Windows.Forms.CheckBox();
            textBoxKeyword = new System.Windows.Forms.TextBox();
            buttonOK = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // imageListSeal
            // 
            imageListSeal.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            imageListSeal.ImageSize = new System.Drawing.Size(96, 96);
            // 
            // listViewSeal
            // 
            listViewSeal.HideSelection = false;
            listViewSeal.LargeImageList = imageListSeal;
            listViewSeal.Location = new System.Drawing.Point(12, 12);
            listViewSeal.MultiSelect = false;
            listViewSeal.Name = "listViewSeal";
            listViewSeal.Size = new System.Drawing.Size(300, 330);
            listViewSeal.View = System.Windows.Forms.View.LargeIcon;
            // 
            // radios
            // 
            radioSingle.Checked = true;
            radioSingle.Text = "单页签";
            radioSingle.Location = new System.Drawing.Point(0, 0);
            checkBoxContinue.Text = "连续签章";
            checkBoxContinue.Location = new System.Drawing.Point(110, 0);
            radioBatch.Text = "批量签";
            radioBatch.Location = new System.Drawing.Point(0, 30);
            radioCross.Text = "骑缝签";
            radioCross.Location = new System.Drawing.Point(0, 60);
            radioKeyword.Text = "关键字签";
            radioKeyword.Location = new System.Drawing.Point(0, 90);
            foreach (var c in new System.Windows.Forms.Control[] { radioSingle, checkBoxContinue, radioBatch, radioCross, radioKeyword })
            {
                c.Size = new System.Drawing.Size(100, 24);
            }
            // 
            // panelPages: 起始页、结束页（批量签、骑缝签）
            // 
            panelPages.Location = new System.Drawing.Point(0, 125);
            panelPages.Size = new System.Drawing.Size(250, 30);
            numericFirstPage.Location = new System.Drawing.Point(60, 0);
            numericFirstPage.Size = new System.Drawing.Size(60, 21);
            numericLastPage.Location = new System.Drawing.Point(180, 0);
            numericLastPage.Size = new System.Drawing.Size(60, 21);
            panelPages.Controls.Add(NewLabel("起始页", 0, 0));
            panelPages.Controls.Add(numericFirstPage);
            panelPages.Controls.Add(NewLabel("结束页", 125, 0));
            panelPages.Controls.Add(numericLastPage);
            // 
            // panelCross: 骑缝方式、首末页比例、双面打印
            // 
            panelCross.Location = new System.Drawing.Point(0, 160);
            panelCross.Size = new System.Drawing.Size(250, 95);
            comboBoxCrossType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxCrossType.Items.AddRange(new object[] { "右骑缝", "左右骑缝", "左骑缝", "上下骑缝" });
            comboBoxCrossType.Location = new System.Drawing.Point(60, 0);
            comboBoxCrossType.Size = new System.Drawing.Size(120, 20);
            foreach (var n in new[] { numericFirstSize, numericLastSize })
            {
                n.DecimalPlaces = 2;
                n.Increment = 0.05M;
                n.Minimum = 0.05M;
                n.Maximum = 1M;
                n.Value = 0.3M;
                n.Size = new System.Drawing.Size(60, 21);
            }
            numericFirstSize.Location = new System.Drawing.Point(60, 30);
            numericLastSize.Location = new System.Drawing.Point(180, 30);
            checkBoxPrintDouble.Text = "双面打印";
            checkBoxPrintDouble.Location = new System.Drawing.Point(0, 62);
            checkBoxPrintDouble.Size = new System.Drawing.Size(120, 24);
            panelCross.Controls.Add(NewLabel("骑缝方式", 0, 0));
            panelCross.Controls.Add(comboBoxCrossType);
            panelCross.Controls.Add(NewLabel("首页比例", 0, 30));
            panelCross.Controls.Add(numericFirstSize);
            panelCross.Controls.Add(NewLabel("末页比例", 125, 30));
            panelCross.Controls.Add(numericLastSize);
            panelCross.Controls.Add(checkBoxPrintDouble);
            // 
            // textBoxKeyword
            // 
            textBoxKeyword.Location = new System.Drawing.Point(60, 262);
            textBoxKeyword.Name = "textBoxKeyword";
            textBoxKeyword.Size = new System.Drawing.Size(180, 21);
            // 
            // panelOptions
            // 
            panelOptions.Location = new System.Drawing.Point(325, 12);
            panelOptions.Size = new System.Drawing.Size(260, 295);
            panelOptions.Controls.AddRange(new System.Windows.Forms.Control[] { radioSingle, checkBoxContinue, radioBatch, radioCross, radioKeyword, panelPages, panelCross, NewLabel("关键字", 0, 262), textBoxKeyword });
            // 
            // buttonOK, buttonCancel
            // 
            buttonOK.Location = new System.Drawing.Point(410, 314);
            buttonOK.Size = new System.Drawing.Size(80, 28);
            buttonOK.Name = "buttonOK";
            buttonOK.Text = "确定";
            buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonCancel.Location = new System.Drawing.Point(500, 314);
            buttonCancel.Size = new System.Drawing.Size(80, 28);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Text = "取消";
            // 
            // FormSelectedPic
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(597, 354);
            Controls.Add(listViewSeal);
            Controls.Add(panelOptions);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSelectedPic";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "选择印章";
            ResumeLayout(false);
        }
    }
}
