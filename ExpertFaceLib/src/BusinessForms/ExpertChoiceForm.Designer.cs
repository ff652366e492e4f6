namespace ExpertFaceLib.BusinessForms
{
    partial class ExpertChoiceForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOk = new Sunny.UI.UIButton();
            this.lblValuePhoneNumber = new Sunny.UI.UILabel();
            this.lblValueIdCard = new Sunny.UI.UILabel();
            this.picDd = new DSkin.DirectUI.DuiPictureBox();
            this.cboName = new DSkin.Controls.DSkinComboBox();
            this.lblPhoneNumber = new Sunny.UI.UILabel();
            this.lblIdCard = new Sunny.UI.UILabel();
            this.lblName = new Sunny.UI.UILabel();
            this.btnClose = new Sunny.UI.UIImageButton();
            this.uiLine1 = new Sunny.UI.UILine();
            this.labTitle = new Sunny.UI.UILabel();
            ((System.ComponentModel.ISupportInitialize)(this.cboName.InnerListBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.FillColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.btnOk.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOk.Location = new System.Drawing.Point(211, 334);
            this.btnOk.MinimumSize = new System.Drawing.Size(1, 1);
            this.btnOk.Name = "btnOk";
            this.btnOk.RectColor = System.Drawing.Color.FromArgb(((int)(((byte)(75)))), ((int)(((byte)(146)))), ((int)(((byte)(255)))));
            this.btnOk.Size = new System.Drawing.Size(230, 48);
            this.btnOk.Style = Sunny.UI.UIStyle.Custom;
            this.btnOk.TabIndex = 20;
            this.btnOk.Text = "确认";
            this.btnOk.TipsFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnOk.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // lblValuePhoneNumber
            // 
            this.lblValuePhoneNumber.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblValuePhoneNumber.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblValuePhoneNumber.Location = new System.Drawing.Point(241, 270);
            this.lblValuePhoneNumber.Name = "lblValuePhoneNumber";
            this.lblValuePhoneNumber.Size = new System.Drawing.Size(342, 27);
            this.lblValuePhoneNumber.Style = Sunny.UI.UIStyle.Custom;
            this.lblValuePhoneNumber.StyleCustomMode = true;
            this.lblValuePhoneNumber.TabIndex = 19;
            this.lblValuePhoneNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblValuePhoneNumber.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // lblValueIdCard
            // 
            this.lblValueIdCard.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblValueIdCard.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblValueIdCard.Location = new System.Drawing.Point(241, 199);
            this.lblValueIdCard.Name = "lblValueIdCard";
            this.lblValueIdCard.Size = new System.Drawing.Size(342, 27);
            this.lblValueIdCard.Style = Sunny.UI.UIStyle.Custom;
            this.lblValueIdCard.StyleCustomMode = true;
            this.lblValueIdCard.TabIndex = 18;
            this.lblValueIdCard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblValueIdCard.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // picDd
            // 
            this.picDd.AutoSize = false;
            this.picDd.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.picDd.Image = global::ExpertFaceLib.Properties.Resources.dropDown;
            this.picDd.Images = new System.Drawing.Image[] {
        global::ExpertFaceLib.Properties.Resources.dropDown};
            this.picDd.Location = new System.Drawing.Point(189, 8);
            this.picDd.Name = "picDd";
            this.picDd.Size = new System.Drawing.Size(29, 29);
            this.picDd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            // 
            // cboName
            // 
            this.cboName.AutoDrawSelecedItem = true;
            this.cboName.ButtonBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(222)))), ((int)(((byte)(222)))));
            this.cboName.ButtonBorderWidth = 1;
            this.cboName.DialogResult = System.Windows.Forms.DialogResult.None;
            this.cboName.DisplayMember = "expertName";
            this.cboName.DUIControls.Add(this.picDd);
            this.cboName.Font = new System.Drawing.Font("微软雅黑", 16F);
            this.cboName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.cboName.HoverColor = System.Drawing.Color.Empty;
            this.cboName.HoverImage = null;
            // 
            // 
            // 
            this.cboName.InnerListBox.BackColor = System.Drawing.Color.Transparent;
            this.cboName.InnerListBox.Borders.AllColor = System.Drawing.Color.Silver;
            this.cboName.InnerListBox.Borders.BottomColor = System.Drawing.Color.Silver;
            this.cboName.InnerListBox.Borders.LeftColor = System.Drawing.Color.Silver;
            this.cboName.InnerListBox.Borders.RightColor = System.Drawing.Color.Silver;
            this.cboName.InnerListBox.Borders.TopColor = System.Drawing.Color.Silver;
            this.cboName.InnerListBox.Location = new System.Drawing.Point(0, 0);
            this.cboName.InnerListBox.Name = "";
            this.cboName.InnerListBox.ScrollBarWidth = 12;
            this.cboName.InnerListBox.TabIndex = 0;
            this.cboName.InnerListBox.Value = 0D;
            this.cboName.IsDrawText = false;
            this.cboName.ItemHoverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(222)))), ((int)(((byte)(222)))), ((int)(((byte)(222)))));
            this.cboName.Location = new System.Drawing.Point(241, 120);
            this.cboName.Name = "cboName";
            this.cboName.NormalImage = null;
            this.cboName.PaddingLeft = 2;
            this.cboName.PressColor = System.Drawing.Color.Empty;
            this.cboName.PressedImage = null;
            this.cboName.Radius = 0;
            this.cboName.SelectedIndex = -1;
            this.cboName.ShowArrow = false;
            this.cboName.ShowButtonBorder = true;
            this.cboName.Size = new System.Drawing.Size(230, 45);
            this.cboName.TabIndex = 17;
            this.cboName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.cboName.TextPadding = 3;
            // 
            // 
            // 
            this.cboName.ToolStripDropDown.BorderColor = System.Drawing.Color.DarkGray;
            this.cboName.ToolStripDropDown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.cboName.ToolStripDropDown.MinimumSize = new System.Drawing.Size(18, 18);
            this.cboName.ToolStripDropDown.Name = "";
            this.cboName.ToolStripDropDown.Padding = new System.Windows.Forms.Padding(0);
            this.cboName.ToolStripDropDown.Resizable = false;
            this.cboName.ToolStripDropDown.ResizeGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.cboName.ToolStripDropDown.ResizeGridSize = new System.Drawing.Size(16, 16);
            this.cboName.ToolStripDropDown.Size = new System.Drawing.Size(18, 18);
            this.cboName.ToolStripDropDown.WhereIsResizeGrid = DSkin.ResizeGridLocation.LeftBottom;
            this.cboName.ValueMember = "expertIdCard";
            this.cboName.SelectedIndexChanged += new System.EventHandler(this.cboName_SelectedIndexChanged);
            // 
            // lblPhoneNumber
            // 
            this.lblPhoneNumber.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblPhoneNumber.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblPhoneNumber.Location = new System.Drawing.Point(126, 270);
            this.lblPhoneNumber.Name = "lblPhoneNumber";
            this.lblPhoneNumber.Size = new System.Drawing.Size(101, 27);
            this.lblPhoneNumber.Style = Sunny.UI.UIStyle.Custom;
            this.lblPhoneNumber.StyleCustomMode = true;
            this.lblPhoneNumber.TabIndex = 16;
            this.lblPhoneNumber.Text = "手机号：";
            this.lblPhoneNumber.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblPhoneNumber.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // lblIdCard
            // 
            this.lblIdCard.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblIdCard.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblIdCard.Location = new System.Drawing.Point(126, 199);
            this.lblIdCard.Name = "lblIdCard";
            this.lblIdCard.Size = new System.Drawing.Size(101, 27);
            this.lblIdCard.Style = Sunny.UI.UIStyle.Custom;
            this.lblIdCard.StyleCustomMode = true;
            this.lblIdCard.TabIndex = 15;
            this.lblIdCard.Text = "证件号：";
            this.lblIdCard.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblIdCard.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.lblName.Location = new System.Drawing.Point(147, 128);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(79, 27);
            this.lblName.Style = Sunny.UI.UIStyle.Custom;
            this.lblName.StyleCustomMode = true;
            this.lblName.TabIndex = 14;
            this.lblName.Text = "姓名：";
            this.lblName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblName.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // btnClose
            // 
            this.btnClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.Image = global::ExpertFaceLib.Properties.Resources.close;
            this.btnClose.Location = new System.Drawing.Point(598, 31);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(20, 20);
            this.btnClose.Style = Sunny.UI.UIStyle.Custom;
            this.btnClose.StyleCustomMode = true;
            this.btnClose.TabIndex = 13;
            this.btnClose.TabStop = false;
            this.btnClose.Text = null;
            this.btnClose.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // uiLine1
            // 
            this.uiLine1.BackColor = System.Drawing.Color.Transparent;
            this.uiLine1.FillColor = System.Drawing.Color.Transparent;
            this.uiLine1.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.uiLine1.LineColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            this.uiLine1.LineDashStyle = Sunny.UI.UILineDashStyle.Dash;
            this.uiLine1.Location = new System.Drawing.Point(34, 76);
            this.uiLine1.MinimumSize = new System.Drawing.Size(1, 1);
            this.uiLine1.Name = "uiLine1";
            this.uiLine1.Size = new System.Drawing.Size(590, 1);
            this.uiLine1.Style = Sunny.UI.UIStyle.Custom;
            this.uiLine1.StyleCustomMode = true;
            this.uiLine1.TabIndex = 12;
            this.uiLine1.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            // 
            // labTitle
            // 
            this.labTitle.Font = new System.Drawing.Font("微软雅黑", 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(51)))), ((int)(((byte)(51)))));
            this.labTitle.Location = new System.Drawing.Point(33, 25);
            this.labTitle.Name = "labTitle";
            this.labTitle.Size = new System.Drawing.Size(168, 31);
            this.labTitle.Style = Sunny.UI.UIStyle.Custom;
            this.labTitle.StyleCustomMode = true;
            this.labTitle.TabIndex = 11;
            this.labTitle.Text = "请确认您的身份";
            this.labTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labTitle.ZoomScaleRect = new System.Drawing.Rectangle(0, 0, 0, 0);
            this.labTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.control_MouseDown);
            // 
            // ExpertChoiceForm
            // 
            this.AllowShowTitle = false;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(650, 430);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.lblValuePhoneNumber);
            this.Controls.Add(this.lblValueIdCard);
            this.Controls.Add(this.cboName);
            this.Controls.Add(this.lblPhoneNumber);
            this.Controls.Add(this.lblIdCard);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.uiLine1);
            this.Controls.Add(this.labTitle);
            this.Name = "ExpertChoiceForm";
            this.Padding = new System.Windows.Forms.Padding(0);
            this.ShowRadius = false;
            this.ShowRect = false;
            this.ShowShadow = true;
            this.ShowTitle = false;
            this.Text = "ExpertChoiceForm";
            this.Load += new System.EventHandler(this.ExpertChoiceForm_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.control_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.cboName.InnerListBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnClose)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private Sunny.UI.UIButton btnOk;
        private Sunny.UI.UILabel lblValuePhoneNumber;
        private Sunny.UI.UILabel lblValueIdCard;
        private DSkin.Controls.DSkinComboBox cboName;
        private Sunny.UI.UILabel lblPhoneNumber;
        private Sunny.UI.UILabel lblIdCard;
        private Sunny.UI.UILabel lblName;
        private Sunny.UI.UIImageButton btnClose;
        private Sunny.UI.UILine uiLine1;
        private Sunny.UI.UILabel labTitle;
        private DSkin.DirectUI.DuiPictureBox picDd;
    }
}
