namespace App_SignUtility
{
    partial class FormStatus
    {
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.Label labelMsg;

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
            labelMsg = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // labelMsg
            // 
            labelMsg.Dock = System.Windows.Forms.DockStyle.Fill;
            labelMsg.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            labelMsg.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            labelMsg.Name = "labelMsg";
            labelMsg.Text = "正在处理...";
            labelMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // FormStatus
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(220, 70);
            Controls.Add(labelMsg);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            ControlBox = false;
            Name = "FormStatus";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            TopMost = true;
            ResumeLayout(false);
        }
    }
}
