namespace App_SignUtility
{
    partial class FormMainV2
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel panelHandling;
        private System.Windows.Forms.Panel panelAppEdition;
        private System.Windows.Forms.Panel panelHand1;
        private System.Windows.Forms.Panel panelHand2;
        private System.Windows.Forms.Button buttonOutput;
        private System.Windows.Forms.Panel panelHand21;
        private System.Windows.Forms.Button buttonRemoveSign;
        private System.Windows.Forms.Panel panelHand22;
        private System.Windows.Forms.Button buttonOpenfiles;
        private System.Windows.Forms.Panel panelHand20;
        private System.Windows.Forms.Button buttonScanSign;
        private System.Windows.Forms.Panel panelHand24;
        private System.Windows.Forms.Button buttonExitSign;
        private System.Windows.Forms.Panel panelHand23;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.Panel btnVersion;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ListBox listBoxFileList;
        private System.Windows.Forms.Label labelFileList;
        private AxPDFViewerLib.AxAxPDFViewer axAxPDFViewer1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMainV2));
            panelHandling = new System.Windows.Forms.Panel();
            panelHand2 = new System.Windows.Forms.Panel();
            buttonOpenfiles = new System.Windows.Forms.Button();
            panelHand20 = new System.Windows.Forms.Panel();
            buttonScanSign = new System.Windows.Forms.Button();
            panelHand24 = new System.Windows.Forms.Panel();
            buttonExitSign = new System.Windows.Forms.Button();
            panelHand23 = new System.Windows.Forms.Panel();
            buttonRemoveSign = new System.Windows.Forms.Button();
            panelHand22 = new System.Windows.Forms.Panel();
            buttonOutput = new System.Windows.Forms.Button();
            panelHand21 = new System.Windows.Forms.Panel();
            panelHand1 = new System.Windows.Forms.Panel();
            panelAppEdition = new System.Windows.Forms.Panel();
            btnVersion = new System.Windows.Forms.Panel();
            buttonSettings = new System.Windows.Forms.Button();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            listBoxFileList = new System.Windows.Forms.ListBox();
            labelFileList = new System.Windows.Forms.Label();
            axAxPDFViewer1 = new AxPDFViewerLib.AxAxPDFViewer();
            panelMain.SuspendLayout();
            panelHeader.SuspendLayout();
            panelHandling.SuspendLayout();
            panelHand2.SuspendLayout();
            panelAppEdition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)axAxPDFViewer1).BeginInit();
            SuspendLayout();
            // 
            // panelMain
            // 
            panelMain.Controls.Add(splitContainer1);
            panelMain.Controls.Add(panelHandling);
            panelMain.Font = new System.Drawing.Font("微软雅黑", 10.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            panelMain.ForeColor = System.Drawing.Color.FromArgb(51, 51, 51);
            panelMain.Size = new System.Drawing.Size(1135, 591);
            // 
            // panelHeader
            // 
            panelHeader.Controls.Add(buttonSettings);
            panelHeader.Margin = new System.Windows.Forms.Padding(2);
            panelHeader.Size = new System.Drawing.Size(1135, 32);
            panelHeader.Controls.SetChildIndex(labelTitle, 0);
            panelHeader.Controls.SetChildIndex(buttonSettings, 0);
            // 
            // panelHandling
            // 
            panelHandling.BackColor = System.Drawing.Color.White;
            panelHandling.Controls.Add(panelHand2);
            panelHandling.Controls.Add(panelHand1);
            panelHandling.Controls.Add(panelAppEdition);
            panelHandling.Dock = System.Windows.Forms.DockStyle.Top;
            panelHandling.Location = new System.Drawing.Point(0, 0);
            panelHandling.Margin = new System.Windows.Forms.Padding(2);
            panelHandling.Name = "panelHandling";
            panelHandling.Size = new System.Drawing.Size(1135, 46);
            panelHandling.TabIndex = 0;
            // 
            // panelHand2
            // 
            panelHand2.BackColor = System.Drawing.Color.Transparent;
            panelHand2.Controls.Add(buttonOpenfiles);
            panelHand2.Controls.Add(panelHand20);
            panelHand2.Controls.Add(buttonScanSign);
            panelHand2.Controls.Add(panelHand24);
            panelHand2.Controls.Add(buttonExitSign);
            panelHand2.Controls.Add(panelHand23);
            panelHand2.Controls.Add(buttonRemoveSign);
            panelHand2.Controls.Add(panelHand22);
            panelHand2.Controls.Add(buttonOutput);
            panelHand2.Controls.Add(panelHand21);
            panelHand2.Dock = System.Windows.Forms.DockStyle.Top;
            panelHand2.Location = new System.Drawing.Point(0, 10);
            panelHand2.Margin = new System.Windows.Forms.Padding(2);
            panelHand2.Name = "panelHand2";
            panelHand2.Size = new System.Drawing.Size(1081, 29);
            panelHand2.TabIndex = 2;
            // 
            // buttonOpenfiles
            // 
            buttonOpenfiles.BackColor = System.Drawing.Color.FromArgb(1, 143, 253);
            buttonOpenfiles.Cursor = System.Windows.Forms.Cursors.Hand;
            buttonOpenfiles.Dock = System.Windows.Forms.DockStyle.Left;
            buttonOpenfiles.FlatAppearance.BorderSize = 0;
            buttonOpenfiles.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonOpenfiles.ForeColor = System.Drawing.Color.White;
            buttonOpenfiles.Image = App_SignUtility.Properties.Resources.action_loadfile;
            buttonOpenfiles.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonOpenfiles.Location = new System.Drawing.Point(14, 0);
            buttonOpenfiles.Margin = new System.Windows.Forms.Padding(2);
            buttonOpenfiles.Name = "buttonOpenfiles";
            buttonOpenfiles.Size = new System.Drawing.Size(120, 29);
            buttonOpenfiles.TabIndex = 9;
            buttonOpenfiles.Text = "导入文件";
            buttonOpenfiles.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonOpenfiles.UseVisualStyleBackColor = false;
            // 
            // panelHand20
            // 
            panelHand20.Dock = System.Windows.Forms.DockStyle.Left;
            panelHand20.Location = new System.Drawing.Point(0, 0);
            panelHand20.Margin = new System.Windows.Forms.Padding(2);
            panelHand20.Name = "panelHand20";
            panelHand20.Size = new System.Drawing.Size(14, 29);
            panelHand20.TabIndex = 8;
            // 
            // buttonScanSign
            // 
            buttonScanSign.BackColor = System.Drawing.Color.FromArgb(255, 102, 0);
            buttonScanSign.Cursor = System.Windows.Forms.Cursors.Hand;
            buttonScanSign.Dock = System.Windows.Forms.DockStyle.Right;
            buttonScanSign.FlatAppearance.BorderSize = 0;
            buttonScanSign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonScanSign.ForeColor = System.Drawing.Color.White;
            buttonScanSign.Image = App_SignUtility.Properties.Resources.action_sign;
            buttonScanSign.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonScanSign.Location = new System.Drawing.Point(563, 0);
            buttonScanSign.Margin = new System.Windows.Forms.Padding(2);
            buttonScanSign.Name = "buttonScanSign";
            buttonScanSign.Size = new System.Drawing.Size(120, 29);
            buttonScanSign.TabIndex = 7;
            buttonScanSign.Text = "扫码签章";
            buttonScanSign.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonScanSign.UseVisualStyleBackColor = false;
            // 
            // panelHand24
            // 
            panelHand24.Dock = System.Windows.Forms.DockStyle.Right;
            panelHand24.Location = new System.Drawing.Point(683, 0);
            panelHand24.Margin = new System.Windows.Forms.Padding(2);
            panelHand24.Name = "panelHand24";
            panelHand24.Size = new System.Drawing.Size(8, 29);
            panelHand24.TabIndex = 6;
            // 
            // buttonExitSign
            // 
            buttonExitSign.BackColor = System.Drawing.Color.FromArgb(23, 165, 255);
            buttonExitSign.Cursor = System.Windows.Forms.Cursors.Hand;
            buttonExitSign.Dock = System.Windows.Forms.DockStyle.Right;
            buttonExitSign.FlatAppearance.BorderSize = 0;
            buttonExitSign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonExitSign.ForeColor = System.Drawing.Color.White;
            buttonExitSign.Image = App_SignUtility.Properties.Resources.action_stop;
            buttonExitSign.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonExitSign.Location = new System.Drawing.Point(691, 0);
            buttonExitSign.Margin = new System.Windows.Forms.Padding(2);
            buttonExitSign.Name = "buttonExitSign";
            buttonExitSign.Size = new System.Drawing.Size(120, 29);
            buttonExitSign.TabIndex = 5;
            buttonExitSign.Text = "退出签章";
            buttonExitSign.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonExitSign.UseVisualStyleBackColor = false;
            buttonExitSign.Visible = false;
            // 
            // panelHand23
            // 
            panelHand23.Dock = System.Windows.Forms.DockStyle.Right;
            panelHand23.Location = new System.Drawing.Point(811, 0);
            panelHand23.Margin = new System.Windows.Forms.Padding(2);
            panelHand23.Name = "panelHand23";
            panelHand23.Size = new System.Drawing.Size(8, 29);
            panelHand23.TabIndex = 4;
            panelHand23.Visible = false;
            // 
            // buttonRemoveSign
            // 
            buttonRemoveSign.BackColor = System.Drawing.Color.FromArgb(144, 144, 144);
            buttonRemoveSign.Cursor = System.Windows.Forms.Cursors.Hand;
            buttonRemoveSign.Dock = System.Windows.Forms.DockStyle.Right;
            buttonRemoveSign.FlatAppearance.BorderSize = 0;
            buttonRemoveSign.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonRemoveSign.ForeColor = System.Drawing.Color.White;
            buttonRemoveSign.Image = App_SignUtility.Properties.Resources.action_cancel;
            buttonRemoveSign.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonRemoveSign.Location = new System.Drawing.Point(819, 0);
            buttonRemoveSign.Margin = new System.Windows.Forms.Padding(2);
            buttonRemoveSign.Name = "buttonRemoveSign";
            buttonRemoveSign.Size = new System.Drawing.Size(120, 29);
            buttonRemoveSign.TabIndex = 3;
            buttonRemoveSign.Text = "扫码撤章";
            buttonRemoveSign.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonRemoveSign.UseVisualStyleBackColor = false;
            // 
            // panelHand22
            // 
            panelHand22.Dock = System.Windows.Forms.DockStyle.Right;
            panelHand22.Location = new System.Drawing.Point(939, 0);
            panelHand22.Margin = new System.Windows.Forms.Padding(2);
            panelHand22.Name = "panelHand22";
            panelHand22.Size = new System.Drawing.Size(8, 29);
            panelHand22.TabIndex = 2;
            // 
            // buttonOutput
            // 
            buttonOutput.BackColor = System.Drawing.Color.FromArgb(1, 143, 253);
            buttonOutput.Cursor = System.Windows.Forms.Cursors.Hand;
            buttonOutput.Dock = System.Windows.Forms.DockStyle.Right;
            buttonOutput.FlatAppearance.BorderSize = 0;
            buttonOutput.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonOutput.ForeColor = System.Drawing.Color.White;
            buttonOutput.Image = App_SignUtility.Properties.Resources.action_output;
            buttonOutput.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonOutput.Location = new System.Drawing.Point(947, 0);
            buttonOutput.Margin = new System.Windows.Forms.Padding(2);
            buttonOutput.Name = "buttonOutput";
            buttonOutput.Size = new System.Drawing.Size(120, 29);
            buttonOutput.TabIndex = 1;
            buttonOutput.Text = "完成签章";
            buttonOutput.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            buttonOutput.UseVisualStyleBackColor = false;
            // 
            // panelHand21
            // 
            panelHand21.Dock = System.Windows.Forms.DockStyle.Right;
            panelHand21.Location = new System.Drawing.Point(1067, 0);
            panelHand21.Margin = new System.Windows.Forms.Padding(2);
            panelHand21.Name = "panelHand21";
            panelHand21.Size = new System.Drawing.Size(14, 29);
            panelHand21.TabIndex = 0;
            // 
            // panelHand1
            // 
            panelHand1.BackColor = System.Drawing.Color.Transparent;
            panelHand1.Dock = System.Windows.Forms.DockStyle.Top;
            panelHand1.Location = new System.Drawing.Point(0, 0);
            panelHand1.Margin = new System.Windows.Forms.Padding(2);
            panelHand1.Name = "panelHand1";
            panelHand1.Size = new System.Drawing.Size(1081, 10);
            panelHand1.TabIndex = 1;
            // 
            // panelAppEdition
            // 
            panelAppEdition.BackColor = System.Drawing.Color.Transparent;
            panelAppEdition.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            panelAppEdition.Controls.Add(btnVersion);
            panelAppEdition.Dock = System.Windows.Forms.DockStyle.Right;
            panelAppEdition.Location = new System.Drawing.Point(1081, 0);
            panelAppEdition.Margin = new System.Windows.Forms.Padding(2);
            panelAppEdition.Name = "panelAppEdition";
            panelAppEdition.Size = new System.Drawing.Size(54, 46);
            panelAppEdition.TabIndex = 0;
            // 
            // btnVersion
            // 
            btnVersion.BackgroundImage = App_SignUtility.Properties.Resources.appcommon;
            btnVersion.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            btnVersion.Location = new System.Drawing.Point(0, 12);
            btnVersion.Margin = new System.Windows.Forms.Padding(2);
            btnVersion.Name = "btnVersion";
            btnVersion.Size = new System.Drawing.Size(45, 24);
            btnVersion.TabIndex = 1;
            // 
            // buttonSettings
            // 
            buttonSettings.Cursor = System.Windows.Forms.Cursors.Hand;
            buttonSettings.Dock = System.Windows.Forms.DockStyle.Right;
            buttonSettings.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(1, 143, 253);
            buttonSettings.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.HotTrack;
            buttonSettings.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Highlight;
            buttonSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            buttonSettings.Location = new System.Drawing.Point(1015, 0);
            buttonSettings.Margin = new System.Windows.Forms.Padding(2);
            buttonSettings.Name = "buttonSettings";
            buttonSettings.Size = new System.Drawing.Size(30, 32);
            buttonSettings.TabIndex = 5;
            buttonSettings.Text = "≡";
            buttonSettings.UseVisualStyleBackColor = true;
            buttonSettings.Visible = false;
            // 
            // splitContainer1
            // 
            splitContainer1.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            splitContainer1.Location = new System.Drawing.Point(0, 46);
            splitContainer1.Margin = new System.Windows.Forms.Padding(2);
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.BackColor = System.Drawing.Color.FromArgb(222, 222, 222);
            splitContainer1.Panel1.Controls.Add(listBoxFileList);
            splitContainer1.Panel1.Controls.Add(labelFileList);
            splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(4, 5, 2, 2);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(axAxPDFViewer1);
            splitContainer1.Size = new System.Drawing.Size(1135, 545);
            splitContainer1.SplitterDistance = 153;
            splitContainer1.SplitterWidth = 3;
            splitContainer1.TabIndex = 3;
            // 
            // listBoxFileList
            // 
            listBoxFileList.Dock = System.Windows.Forms.DockStyle.Fill;
            listBoxFileList.FormattingEnabled = true;
            listBoxFileList.ItemHeight = 20;
            listBoxFileList.Location = new System.Drawing.Point(4, 35);
            listBoxFileList.Margin = new System.Windows.Forms.Padding(2);
            listBoxFileList.Name = "listBoxFileList";
            listBoxFileList.Size = new System.Drawing.Size(147, 508);
            listBoxFileList.TabIndex = 3;
            // 
            // labelFileList
            // 
            labelFileList.BackColor = System.Drawing.Color.Transparent;
            labelFileList.Dock = System.Windows.Forms.DockStyle.Top;
            labelFileList.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
            labelFileList.Location = new System.Drawing.Point(4, 5);
            labelFileList.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            labelFileList.Name = "labelFileList";
            labelFileList.Size = new System.Drawing.Size(147, 30);
            labelFileList.TabIndex = 2;
            labelFileList.Text = "文件列表";
            labelFileList.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // axAxPDFViewer1
            // 
            axAxPDFViewer1.Dock = System.Windows.Forms.DockStyle.Fill;
            axAxPDFViewer1.Enabled = true;
            axAxPDFViewer1.Location = new System.Drawing.Point(0, 0);
            axAxPDFViewer1.Margin = new System.Windows.Forms.Padding(2);
            axAxPDFViewer1.Name = "axAxPDFViewer1";
            axAxPDFViewer1.OcxState = (System.Windows.Forms.AxHost.State)resources.GetObject("axAxPDFViewer1.OcxState");
            axAxPDFViewer1.Size = new System.Drawing.Size(979, 545);
            axAxPDFViewer1.TabIndex = 2;
            // 
            // FormMain
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1137, 625);
            Name = "FormMain";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "FormMain";
            panelMain.ResumeLayout(false);
            panelHeader.ResumeLayout(false);
            panelHeader.PerformLayout();
            panelHandling.ResumeLayout(false);
            panelHand2.ResumeLayout(false);
            panelAppEdition.ResumeLayout(false);
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)axAxPDFViewer1).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
