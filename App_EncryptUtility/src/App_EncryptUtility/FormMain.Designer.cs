namespace App_EncryptUtility
{
    partial class FormMain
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
            this.labelTitle = new System.Windows.Forms.Label();
            this.panelModule = new System.Windows.Forms.Panel();
            this.panelHandling = new System.Windows.Forms.Panel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.panelUser = new System.Windows.Forms.Panel();
            this.labelUserName = new System.Windows.Forms.Label();
            this.labelUserInfo = new System.Windows.Forms.Label();
            this.buttonAddFile = new System.Windows.Forms.Button();
            this.buttonLogin = new System.Windows.Forms.Button();
            this.buttonEncrypt = new System.Windows.Forms.Button();
            this.buttonAuthorEncrypt = new System.Windows.Forms.Button();
            this.buttonExport = new System.Windows.Forms.Button();
            this.panelHandling.SuspendLayout();
            this.panelUser.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.labelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.labelTitle.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelTitle.ForeColor = System.Drawing.Color.White;
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this.labelTitle.Size = new System.Drawing.Size(1000, 40);
            this.labelTitle.Text = "文件加密工具";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // panelModule
            // 
            this.panelModule.BackColor = System.Drawing.Color.White;
            this.panelModule.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelModule.Name = "panelModule";
            this.panelModule.Size = new System.Drawing.Size(300, 600);
            // 
            // panelHandling
            // 
            this.panelHandling.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(245)))));
            this.panelHandling.Controls.Add(this.buttonAddFile);
            this.panelHandling.Controls.Add(this.buttonLogin);
            this.panelHandling.Controls.Add(this.buttonEncrypt);
            this.panelHandling.Controls.Add(this.buttonAuthorEncrypt);
            this.panelHandling.Controls.Add(this.buttonExport);
            this.panelHandling.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelHandling.Name = "panelHandling";
            this.panelHandling.Size = new System.Drawing.Size(773, 52);
            // 
            // buttonAddFile
            // 
            this.buttonAddFile.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(137)))), ((int)(((byte)(235)))));
            this.buttonAddFile.FlatAppearance.BorderSize = 0;
            this.buttonAddFile.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAddFile.ForeColor = System.Drawing.Color.White;
            this.buttonAddFile.Location = new System.Drawing.Point(20, 10);
            this.buttonAddFile.Name = "buttonAddFile";
            this.buttonAddFile.Size = new System.Drawing.Size(100, 32);
            this.buttonAddFile.Text = "添加文件";
            this.buttonAddFile.UseVisualStyleBackColor = false;
            this.buttonAddFile.Click += new System.EventHandler(this.buttonAddFile_Click);
            // 
            // buttonLogin
            // 
            this.buttonLogin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(137)))), ((int)(((byte)(235)))));
            this.buttonLogin.FlatAppearance.BorderSize = 0;
            this.buttonLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLogin.ForeColor = System.Drawing.Color.White;
            this.buttonLogin.Location = new System.Drawing.Point(130, 10);
            this.buttonLogin.Name = "buttonLogin";
            this.buttonLogin.Size = new System.Drawing.Size(100, 32);
            this.buttonLogin.Text = "扫码登录";
            this.buttonLogin.UseVisualStyleBackColor = false;
            this.buttonLogin.Click += new System.EventHandler(this.buttonLogin_Click);
            // 
            // buttonEncrypt
            // 
            this.buttonEncrypt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(137)))), ((int)(((byte)(235)))));
            this.buttonEncrypt.FlatAppearance.BorderSize = 0;
            this.buttonEncrypt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonEncrypt.ForeColor = System.Drawing.Color.White;
            this.buttonEncrypt.Location = new System.Drawing.Point(240, 10);
            this.buttonEncrypt.Name = "buttonEncrypt";
            this.buttonEncrypt.Size = new System.Drawing.Size(100, 32);
            this.buttonEncrypt.Text = "扫码加密";
            this.buttonEncrypt.UseVisualStyleBackColor = false;
            this.buttonEncrypt.Click += new System.EventHandler(this.buttonEncrypt_Click);
            // 
            // buttonAuthorEncrypt
            // 
            this.buttonAuthorEncrypt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(137)))), ((int)(((byte)(235)))));
            this.buttonAuthorEncrypt.FlatAppearance.BorderSize = 0;
            this.buttonAuthorEncrypt.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonAuthorEncrypt.ForeColor = System.Drawing.Color.White;
            this.buttonAuthorEncrypt.Location = new System.Drawing.Point(350, 10);
            this.buttonAuthorEncrypt.Name = "buttonAuthorEncrypt";
            this.buttonAuthorEncrypt.Size = new System.Drawing.Size(100, 32);
            this.buttonAuthorEncrypt.Text = "授权加密";
            this.buttonAuthorEncrypt.UseVisualStyleBackColor = false;
            this.buttonAuthorEncrypt.Click += new System.EventHandler(this.buttonAuthorEncrypt_Click);
            // 
            // buttonExport
            // 
            this.buttonExport.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(65)))), ((int)(((byte)(137)))), ((int)(((byte)(235)))));
            this.buttonExport.FlatAppearance.BorderSize = 0;
            this.buttonExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonExport.ForeColor = System.Drawing.Color.White;
            this.buttonExport.Location = new System.Drawing.Point(460, 10);
            this.buttonExport.Name = "buttonExport";
            this.buttonExport.Size = new System.Drawing.Size(100, 32);
            this.buttonExport.Text = "导出";
            this.buttonExport.UseVisualStyleBackColor = false;
            this.buttonExport.Click += new System.EventHandler(this.buttonExport_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(248)))), ((int)(((byte)(250)))));
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // panelUser
            // 
            this.panelUser.BackColor = System.Drawing.Color.White;
            this.panelUser.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelUser.Controls.Add(this.labelUserInfo);
            this.panelUser.Controls.Add(this.labelUserName);
            this.panelUser.Location = new System.Drawing.Point(357, 92);
            this.panelUser.Name = "panelUser";
            this.panelUser.Size = new System.Drawing.Size(240, 90);
            this.panelUser.Visible = false;
            // 
            // labelUserName
            // 
            this.labelUserName.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelUserName.Location = new System.Drawing.Point(10, 8);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new System.Drawing.Size(220, 24);
            // 
            // labelUserInfo
            // 
            this.labelUserInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(147)))), ((int)(((byte)(166)))));
            this.labelUserInfo.Location = new System.Drawing.Point(10, 36);
            this.labelUserInfo.Name = "labelUserInfo";
            this.labelUserInfo.Size = new System.Drawing.Size(220, 46);
            // 
            // FormMain
            // 
            this.ClientSize = new System.Drawing.Size(1000, 640);
            this.Controls.Add(this.panelUser);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.panelHandling);
            this.Controls.Add(this.panelModule);
            this.Controls.Add(this.labelTitle);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "文件加密工具";
            this.panelHandling.ResumeLayout(false);
            this.panelUser.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.Label labelTitle;
        public System.Windows.Forms.Panel panelModule;
        public System.Windows.Forms.Panel panelHandling;
        public System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        public System.Windows.Forms.Panel panelUser;
        public System.Windows.Forms.Label labelUserName;
        public System.Windows.Forms.Label labelUserInfo;
        public System.Windows.Forms.Button buttonAddFile;
        public System.Windows.Forms.Button buttonLogin;
        public System.Windows.Forms.Button buttonEncrypt;
        public System.Windows.Forms.Button buttonAuthorEncrypt;
        public System.Windows.Forms.Button buttonExport;
    }
}
