namespace App_SignUtility
{
    partial class FormBase
    {
        private System.ComponentModel.IContainer components = null;

        public System.Windows.Forms.Panel panelMain;
        public System.Windows.Forms.Panel panelHeader;
        public System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Button buttonMin;
        private System.Windows.Forms.Button buttonMax;
        private System.Windows.Forms.Button buttonClose;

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
            panelMain = new System.Windows.Forms.Panel();
            panelHeader = new System.Windows.Forms.Panel();
            labelTitle = new System.Windows.Forms.Label();
            buttonMin = new System.Windows.Forms.Button();
            buttonMax = new System.Windows.Forms.Button();
            buttonClose = new System.Windows.Forms.Button();
            panelHeader.SuspendLayout();
            SuspendLayout();
            // 
            // panelMain
            // 
            panelMain.BackColor = System.Drawing.Color.White;
            panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            panelMain.Name = "panelMain";
            panelMain.TabIndex = 1;
            // 
            // panelHeader
            // 
            panelHeader.BackColor = System.Drawing.Color.FromArgb(1, 143, 253);
            panelHeader.Controls.Add(labelTitle);
            panelHeader.Controls.Add(buttonMin);
            panelHeader.Controls.Add(buttonMax);
            panelHeader.Controls.Add(buttonClose);
            panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            panelHeader.Name = "panelHeader";
            panelHeader.Size = new System.Drawing.Size(300, 32);
            panelHeader.TabIndex = 0;
            // 
            // labelTitle
            // 
            labelTitle.AutoSize = true;
            labelTitle.Dock = System.Windows.Forms.DockStyle.Left;
            labelTitle.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            labelTitle.ForeColor = System.Drawing.Color.White;
            labelTitle.Name = "labelTitle";
            labelTitle.Padding = new System.Windows.Forms.Padding(8, 6, 0, 0);
            labelTitle.TabIndex = 0;
            // 
            // buttonMin, buttonMax, buttonClose
            // 
            foreach (var b in new[] { buttonMin, buttonMax, buttonClose })
            {
                b.Dock = System.Windows.Forms.DockStyle.Right;
                b.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
                b.FlatAppearance.BorderSize = 0;
                b.ForeColor = System.Drawing.Color.White;
                b.Size = new System.Drawing.Size(36, 32);
                b.Cursor = System.Windows.Forms.Cursors.Hand;
                b.TabStop = false;
            }
            buttonMin.Name = "buttonMin";
            buttonMin.Text = "—";
            buttonMax.Name = "buttonMax";
            buttonMax.Text = "□";
            buttonClose.Name = "buttonClose";
            buttonClose.Text = "✕";
            // 
            // FormBase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.FromArgb(1, 143, 253);
            ClientSize = new System.Drawing.Size(302, 302);
            Controls.Add(panelMain);
            Controls.Add(panelHeader);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "FormBase";
            Padding = new System.Windows.Forms.Padding(1);
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            ResumeLayout(false);
        }
    }
}
