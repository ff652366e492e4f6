namespace ExpertFaceLib.BusinessForms
{
    partial class InfoCollectionForm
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.labTitle = new Sunny.UI.UILabel();
            this.btnClose = new Sunny.UI.UIImageButton();
            this.uiLine1 = new Sunny.UI.UILine();
            this.videoPlayer = new AForge.Controls.VideoSourcePlayer();
            this.picFace = new System.Windows.Forms.PictureBox();
            this.labTimerInfo = new Sunny.UI.UILabel();
            this.labMsg = new Sunny.UI.UILabel();
            this.btnStartVideo = new Sunny.UI.UIButton();
            this.btnPhoto = new Sunny.UI.UIButton();
            this.labExpert = new Sunny.UI.UILabel();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFace)).BeginInit();
            this.SuspendLayout();
            // 
            // labTitle
            // 
            this.labTitle.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labTitle.Location = new System.Drawing.Point(33, 25);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(300, 31);
            this.labTitle.Style = Sunny.UI.UIStyle.Custom;
            this.labTitle.StyleCustomMode = true;
            this.labTitle.TabIndex = 0;
            this.labTitle.Text = "身份信息采集";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.control_MouseDown);
            // 
            // btnClose
            // 
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Image = global::ExpertFaceLib.Properties.Resources.close;
            this.btnClose.Location = new System.Drawing.Point(598, 31);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.Style = Sunny.UI.UIStyle.Custom;
            this.btnClose.StyleCustomMode = true;
            this.btnClose.TabIndex = 1;
            this.btnClose.TabStop = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // uiLine1
            // 
            this.uiLine1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.uiLine1.LineDashStyle = Sunny.UI.UILineDashStyle.Dash;
            this.uiLine1.Location = new System.Drawing.Point(34, 76);
            this.uiLine1.Name = "uiLine1";
            this.uiLine1.Size = new System.Drawing.Size(590, 1);
            this.uiLine1.Style = Sunny.UI.UIStyle.Custom;
            this.uiLine1.TabIndex = 2;
            // 
            // videoPlayer
            // 
            this.videoPlayer.Location = new System.Drawing.Point(125, 96);
            this.videoPlayer.Name = "videoPlayer";
            this.videoPlayer.Size = new System.Drawing.Size(400, 300);
            this.videoPlayer.TabIndex = 3;
            this.videoPlayer.Visible = false;
            // 
            // picFace
            // 
            this.picFace.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(243)))), ((int)(((byte)(243)))), ((int)(((byte)(243)))));
            this.picFace.Location = new System.Drawing.Point(125, 96);
            this.picFace.Name = "picFace";
            this.picFace.Size = new System.Drawing.Size(400, 300);
            this.picFace.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picFace.TabIndex = 4;
            this.picFace.TabStop = false;
            // 
            // labTimerInfo
            // 
            this.labTimerInfo.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTimerInfo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.labTimerInfo.Location = new System.Drawing.Point(535, 96);
            this.labTimerInfo.Name = "labTimerInfo";
            this.labTimerInfo.Size = new System.Drawing.Size(80, 27);
            this.labTimerInfo.Style = Sunny.UI.UIStyle.Custom;
            this.labTimerInfo.StyleCustomMode = true;
            this.labTimerInfo.TabIndex = 5;
            this.labTimerInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labTimerInfo.Visible = false;
            // 
            // labMsg
            // 
            this.labMsg.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labMsg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.labMsg.Location = new System.Drawing.Point(34, 405);
            this.labMsg.Name = "labMsg";
            this.labMsg.Size = new System.Drawing.Size(590, 27);
            this.labMsg.Style = Sunny.UI.UIStyle.Custom;
            this.labMsg.StyleCustomMode = true;
            this.labMsg.TabIndex = 6;
            this.labMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labMsg.Visible = false;
            // 
            // btnStartVideo
            // 
            this.btnStartVideo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnStartVideo.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.btnStartVideo.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnStartVideo.Location = new System.Drawing.Point(210, 445);
            this.btnStartVideo.Name = "btnStartVideo";
            this.btnStartVideo.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.btnStartVideo.Size = new System.Drawing.Size(230, 48);
            this.btnStartVideo.Style = Sunny.UI.UIStyle.Custom;
            this.btnStartVideo.TabIndex = 7;
            this.btnStartVideo.Text = "开始采集";
            // 
            // btnPhoto
            // 
            this.btnPhoto.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPhoto.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.btnPhoto.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnPhoto.Location = new System.Drawing.Point(210, 445);
            this.btnPhoto.Name = "btnPhoto";
            this.btnPhoto.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.btnPhoto.Size = new System.Drawing.Size(230, 48);
            this.btnPhoto.Style = Sunny.UI.UIStyle.Custom;
            this.btnPhoto.TabIndex = 8;
            this.btnPhoto.Text = "拍照";
            this.btnPhoto.Visible = false;
            // 
            // labExpert
            // 
            this.labExpert.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labExpert.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labExpert.Location = new System.Drawing.Point(340, 29);
            this.labExpert.Name = "labExpert";
            this.labExpert.Size = new System.Drawing.Size(250, 27);
            this.labExpert.Style = Sunny.UI.UIStyle.Custom;
            this.labExpert.StyleCustomMode = true;
            this.labExpert.TabIndex = 9;
            this.labExpert.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // InfoCollectionForm
            // 
            this.AllowShowTitle = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(650, 520);
            this.Controls.Add(this.labTitle);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.uiLine1);
            this.Controls.Add(this.videoPlayer);
            this.Controls.Add(this.picFace);
            this.Controls.Add(this.labTimerInfo);
            this.Controls.Add(this.labMsg);
            this.Controls.Add(this.btnStartVideo);
            this.Controls.Add(this.btnPhoto);
            this.Controls.Add(this.labExpert);
            this.Name = "InfoCollectionForm";
            this.ShowRadius = false;
            this.ShowRect = false;
            this.ShowShadow = true;
            this.ShowTitle = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "身份信息采集";
            this.Load += new System.EventHandler(this.InfoCollectionForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.control_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFace)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private Sunny.UI.UILabel labTitle;
        private Sunny.UI.UIImageButton btnClose;
        private Sunny.UI.UILine uiLine1;
        private AForge.Controls.VideoSourcePlayer videoPlayer;
        private System.Windows.Forms.PictureBox picFace;
        private Sunny.UI.UILabel labTimerInfo;
        private Sunny.UI.UILabel labMsg;
        private Sunny.UI.UIButton btnStartVideo;
        private Sunny.UI.UIButton btnPhoto;
        private Sunny.UI.UILabel labExpert;
    }
}
