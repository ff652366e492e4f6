namespace App_EncryptUtility
{
    partial class FileClass
    {
        private System.ComponentModel.IContainer components = null;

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
            this.labelNodeX_Space = new System.Windows.Forms.Label();
            this.labelNodeX_Class = new System.Windows.Forms.Label();
            this.labelNodeX_Num = new System.Windows.Forms.Label();
            this.labelDelete = new System.Windows.Forms.Label();
            this.textBoxNodeX_Class = new System.Windows.Forms.TextBox();
            this.buttonNodeX_Class = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelNodeX_Space
            // 
            this.labelNodeX_Space.Location = new System.Drawing.Point(4, 5);
            this.labelNodeX_Space.Name = "labelNodeX_Space";
            this.labelNodeX_Space.Size = new System.Drawing.Size(24, 20);
            this.labelNodeX_Space.Text = "📁";
            // 
            // labelNodeX_Class
            // 
            this.labelNodeX_Class.AutoSize = true;
            this.labelNodeX_Class.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.labelNodeX_Class.Location = new System.Drawing.Point(28, 5);
            this.labelNodeX_Class.Name = "labelNodeX_Class";
            // 
            // labelNodeX_Num
            // 
            this.labelNodeX_Num.AutoSize = true;
            this.labelNodeX_Num.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.labelNodeX_Num.Location = new System.Drawing.Point(176, 5);
            this.labelNodeX_Num.Name = "labelNodeX_Num";
            this.labelNodeX_Num.Text = "(0)";
            // 
            // labelDelete
            // 
            this.labelDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labelDelete.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(106)))), ((int)(((byte)(88)))));
            this.labelDelete.Location = new System.Drawing.Point(180, 5);
            this.labelDelete.Name = "labelDelete";
            this.labelDelete.Size = new System.Drawing.Size(22, 20);
            this.labelDelete.Text = "✖";
            this.labelDelete.Visible = false;
            // 
            // textBoxNodeX_Class
            // 
            this.textBoxNodeX_Class.Location = new System.Drawing.Point(28, 2);
            this.textBoxNodeX_Class.Name = "textBoxNodeX_Class";
            this.textBoxNodeX_Class.Size = new System.Drawing.Size(120, 25);
            this.textBoxNodeX_Class.Visible = false;
            // 
            // buttonNodeX_Class
            // 
            this.buttonNodeX_Class.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonNodeX_Class.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonNodeX_Class.FlatAppearance.BorderSize = 0;
            this.buttonNodeX_Class.Location = new System.Drawing.Point(150, 2);
            this.buttonNodeX_Class.Name = "buttonNodeX_Class";
            this.buttonNodeX_Class.Size = new System.Drawing.Size(26, 26);
            this.buttonNodeX_Class.Text = "✔";
            this.buttonNodeX_Class.Visible = false;
            // 
            // FileClass
            // 
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.textBoxNodeX_Class);
            this.Controls.Add(this.buttonNodeX_Class);
            this.Controls.Add(this.labelDelete);
            this.Controls.Add(this.labelNodeX_Num);
            this.Controls.Add(this.labelNodeX_Class);
            this.Controls.Add(this.labelNodeX_Space);
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "FileClass";
            this.Size = new System.Drawing.Size(205, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.Label labelNodeX_Space;
        public System.Windows.Forms.Label labelNodeX_Class;
        public System.Windows.Forms.Label labelNodeX_Num;
        public System.Windows.Forms.Label labelDelete;
        public System.Windows.Forms.TextBox textBoxNodeX_Class;
        public System.Windows.Forms.Button buttonNodeX_Class;
    }
}
