namespace App_SignUtility
{
    partial class FormSoftUpdate
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.ProgressBar progressBar1;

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
            progressBar1 = new System.Windows.Forms.ProgressBar();
            SuspendLayout();
            // 
            // labelMsg
            // 
            labelMsg.Location = new System.Drawing.Point(20, 20);
            labelMsg.Name = "labelMsg";
            labelMsg.Size = new System.Drawing.Size(320, 24);
            labelMsg.Text = "正在下载新版本...";
            // 
            // progressBar1
            // 
            progressBar1.Location = new System.Drawing.Point(20, 52);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(320, 20);
            // 
            // FormSoftUpdate
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(360, 96);
            Controls.Add(labelMsg);
            Controls.Add(progressBar1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FormSoftUpdate";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "软件更新";
            ResumeLayout(false);
        }
    }
}
