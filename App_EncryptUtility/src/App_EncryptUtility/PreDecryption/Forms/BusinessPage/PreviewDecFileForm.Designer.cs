namespace App_EncryptUtility.PreDecryption.Forms.BusinessPage {
    partial class PreviewDecFileForm {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreviewDecFileForm));
            this.pnlLeft = new System.Windows.Forms.Panel();
            this.pnlPdfs = new Sunny.UI.UIFlowLayoutPanel();
            this.pnlFileImage = new System.Windows.Forms.Panel();
            this.uiLabel1 = new Sunny.UI.UILabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlB = new System.Windows.Forms.Panel();
            this.btnOk = new Sunny.UI.UIButton();
            this.cboOk = new Sunny.UI.UICheckBox();
            this.btnSizeChange = new Sunny.UI.UIImageButton();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.axAxPDFViewer = new AxPDFViewerLib.AxAxPDFViewer();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.pnlTitle.SuspendLayout();
            this.pnlLeft.SuspendLayout();
            this.pnlFileImage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.pnlB.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnSizeChange)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.axAxPDFViewer)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlTitle
            // 
            this.pnlTitle.Controls.Add(this.btnSizeChange);
            this.pnlTitle.Controls.SetChildIndex(this.btnClose, 0);
            this.pnlTitle.Controls.SetChildIndex(this.btnSizeChange, 0);
            // 
            // pnlLeft
            // 
            this.pnlLeft.Controls.Add(this.pnlPdfs);
            this.pnlLeft.Controls.Add(this.pnlFileImage);
            this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLeft.Location = new System.Drawing.Point(0, 42);
            this.pnlLeft.Name = "pnlLeft";
            this.pnlLeft.Size = new System.Drawing.Size(208, 523);
            this.pnlLeft.TabIndex = 1;
            // 
            // pnlPdfs
            // 
            this.pnlPdfs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlPdfs.FillColor = System.Drawing.Color.White;
            this.pnlPdfs.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.pnlPdfs.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.pnlPdfs.Location = new System.Drawing.Point(0, 50);
            this.pnlPdfs.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pnlPdfs.MinimumSize = new System.Drawing.Size(1, 1);
            this.pnlPdfs.Name = "pnlPdfs";
            this.pnlPdfs.Padding = new System.Windows.Forms.Padding(2);
            this.pnlPdfs.Radius = 0;
            this.pnlPdfs.RectColor = System.Drawing.Color.Transparent;
            this.pnlPdfs.ShowText = false;
            this.pnlPdfs.Size = new System.Drawing.Size(208, 473);
            this.pnlPdfs.Style = Sunny.UI.UIStyle.Custom;
            this.pnlPdfs.StyleCustomMode = true;
            this.pnlPdfs.TabIndex = 1;
            this.pnlPdfs.Text = "uiFlowLayoutPanel1";
            this.pnlPdfs.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.pnlPdfs.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // pnlFileImage
            // 
            this.pnlFileImage.Controls.Add(this.uiLabel1);
            this.pnlFileImage.Controls.Add(this.pictureBox1);
            this.pnlFileImage.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlFileImage.Location = new System.Drawing.Point(0, 0);
            this.pnlFileImage.Name = "pnlFileImage";
            this.pnlFileImage.Size = new System.Drawing.Size(208, 50);
            this.pnlFileImage.TabIndex = 0;
            // 
            // uiLabel1
            // 
            this.uiLabel1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiLabel1.Location = new System.Drawing.Point(33, 14);
            this.uiLabel1.Name = "uiLabel1";
            this.uiLabel1.Size = new System.Drawing.Size(100, 23);
            this.uiLabel1.TabIndex = 1;
            this.uiLabel1.Text = "文件";
            this.uiLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.uiLabel1.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::App_EncryptUtility.Properties.Resources.viewFile;
            this.pictureBox1.Location = new System.Drawing.Point(10, 17);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(10, 17, 3, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(18, 16);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.pnlMain.Controls.Add(this.axAxPDFViewer);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(208, 42);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Padding = new System.Windows.Forms.Padding(30, 30, 30, 0);
            this.pnlMain.Size = new System.Drawing.Size(592, 523);
            this.pnlMain.TabIndex = 3;
            // 
            // pnlB
            // 
            this.pnlB.Controls.Add(this.btnOk);
            this.pnlB.Controls.Add(this.cboOk);
            this.pnlB.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlB.Location = new System.Drawing.Point(0, 565);
            this.pnlB.Name = "pnlB";
            this.pnlB.Padding = new System.Windows.Forms.Padding(30, 16, 30, 16);
            this.pnlB.Size = new System.Drawing.Size(800, 73);
            this.pnlB.TabIndex = 4;
            // 
            // btnOk
            // 
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.Dock = System.Windows.Forms.DockStyle.Right;
            this.btnOk.Enabled = false;
            this.btnOk.FillColor = System.Drawing.Color.FromArgb(40, 120, 255);
            this.btnOk.FillDisableColor = System.Drawing.Color.FromArgb(147, 187, 255);
            this.btnOk.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOk.ForeDisableColor = System.Drawing.Color.White;
            this.btnOk.Location = new System.Drawing.Point(659, 16);
            this.btnOk.MinimumSize = new System.Drawing.Size(1, 1);
            this.btnOk.Name = "btnOk";
            this.btnOk.RectColor = System.Drawing.Color.FromArgb(40, 120, 255);
            this.btnOk.RectDisableColor = System.Drawing.Color.FromArgb(147, 187, 255);
            this.btnOk.Size = new System.Drawing.Size(111, 41);
            this.btnOk.Style = Sunny.UI.UIStyle.Custom;
            this.btnOk.StyleCustomMode = true;
            this.btnOk.TabIndex = 1;
            this.btnOk.Text = "确定";
            this.btnOk.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOk.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // cboOk
            // 
            this.cboOk.CheckBoxColor = System.Drawing.Color.FromArgb(207, 207, 207);
            this.cboOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cboOk.Dock = System.Windows.Forms.DockStyle.Left;
            this.cboOk.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.cboOk.ForeColor = System.Drawing.Color.FromArgb(153, 153, 153);
            this.cboOk.Location = new System.Drawing.Point(30, 16);
            this.cboOk.MinimumSize = new System.Drawing.Size(1, 1);
            this.cboOk.Name = "cboOk";
            this.cboOk.Padding = new System.Windows.Forms.Padding(22, 0, 0, 0);
            this.cboOk.Size = new System.Drawing.Size(140, 41);
            this.cboOk.Style = Sunny.UI.UIStyle.Custom;
            this.cboOk.StyleCustomMode = true;
            this.cboOk.TabIndex = 0;
            this.cboOk.Text = "已浏览，确认无误";
            this.cboOk.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.cboOk.CheckedChanged += new System.EventHandler(this.cboOk_CheckedChanged);
            // 
            // btnSizeChange
            // 
            this.btnSizeChange.BackColor = System.Drawing.Color.Transparent;
            this.btnSizeChange.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSizeChange.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnSizeChange.Image = global::App_EncryptUtility.Properties.Resources.Maximize;
            this.btnSizeChange.Location = new System.Drawing.Point(721, 8);
            this.btnSizeChange.Margin = new System.Windows.Forms.Padding(3, 3, 14, 3);
            this.btnSizeChange.Name = "btnSizeChange";
            this.btnSizeChange.Size = new System.Drawing.Size(28, 28);
            this.btnSizeChange.Style = Sunny.UI.UIStyle.Custom;
            this.btnSizeChange.StyleCustomMode = true;
            this.btnSizeChange.TabIndex = 2;
            this.btnSizeChange.TabStop = false;
            this.btnSizeChange.Text = null;
            this.btnSizeChange.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnSizeChange.Click += new System.EventHandler(this.btnSizeChange_Click);
            // 
            // timer
            // 
            this.timer.Interval = 1000;
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // axAxPDFViewer
            // 
            this.axAxPDFViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.axAxPDFViewer.Enabled = true;
            this.axAxPDFViewer.Location = new System.Drawing.Point(30, 30);
            this.axAxPDFViewer.Name = "axAxPDFViewer";
            this.axAxPDFViewer.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axAxPDFViewer.OcxState")));
            this.axAxPDFViewer.Size = new System.Drawing.Size(532, 493);
            this.axAxPDFViewer.TabIndex = 0;
            // 
            // PreviewDecFileForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 638);
            this.Controls.Add(this.pnlMain);
            this.Controls.Add(this.pnlLeft);
            this.Controls.Add(this.pnlB);
            this.Name = "PreviewDecFileForm";
            this.Text = "PreviewDecFileForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PreviewDecFileForm_FormClosing);
            this.Load += new System.EventHandler(this.PreviewDecFileForm_Load);
            this.SizeChanged += new System.EventHandler(this.PreviewDecFileForm_SizeChanged);
            this.Controls.SetChildIndex(this.pnlTitle, 0);
            this.Controls.SetChildIndex(this.pnlB, 0);
            this.Controls.SetChildIndex(this.pnlLeft, 0);
            this.Controls.SetChildIndex(this.pnlMain, 0);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.pnlTitle.ResumeLayout(false);
            this.pnlLeft.ResumeLayout(false);
            this.pnlFileImage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.pnlB.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnSizeChange)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.axAxPDFViewer)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel pnlLeft;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlB;
        private Sunny.UI.UICheckBox cboOk;
        private Sunny.UI.UIButton btnOk;
        private System.Windows.Forms.Panel pnlFileImage;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Sunny.UI.UILabel uiLabel1;
        private Sunny.UI.UIImageButton btnSizeChange;
        private Sunny.UI.UIFlowLayoutPanel pnlPdfs;
        private System.Windows.Forms.Timer timer;
        private AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer;
    }
}
