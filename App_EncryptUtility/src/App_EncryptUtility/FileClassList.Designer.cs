using System.Windows.Forms;

namespace App_EncryptUtility
{
    partial class FileClassList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelRoot0 = new System.Windows.Forms.Panel();
            this.labelRoot0_Num = new System.Windows.Forms.Label();
            this.labelRoot0_Title = new System.Windows.Forms.Label();
            this.labelFileTitle = new System.Windows.Forms.Label();
            this.buttonCreateClass = new System.Windows.Forms.Button();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.toolTipCreateClass = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelRoot0.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panelRoot0, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(1, 42);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 39F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(205, 39);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // panelRoot0
            // 
            this.panelRoot0.BackColor = System.Drawing.Color.Transparent;
            this.panelRoot0.Controls.Add(this.labelRoot0_Num);
            this.panelRoot0.Controls.Add(this.labelRoot0_Title);
            this.panelRoot0.Location = new System.Drawing.Point(3, 3);
            this.panelRoot0.Name = "panelRoot0";
            this.panelRoot0.Size = new System.Drawing.Size(199, 32);
            this.panelRoot0.TabIndex = 0;
            // 
            // labelRoot0_Num
            // 
            this.labelRoot0_Num.AutoSize = true;
            this.labelRoot0_Num.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelRoot0_Num.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(170)))), ((int)(((byte)(170)))));
            this.labelRoot0_Num.Location = new System.Drawing.Point(65, 9);
            this.labelRoot0_Num.Name = "labelRoot0_Num";
            this.labelRoot0_Num.Size = new System.Drawing.Size(27, 20);
            this.labelRoot0_Num.TabIndex = 1;
            this.labelRoot0_Num.Text = "(0)";
            this.labelRoot0_Num.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRoot0_Title
            // 
            this.labelRoot0_Title.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelRoot0_Title.AutoSize = true;
            this.labelRoot0_Title.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelRoot0_Title.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.labelRoot0_Title.Location = new System.Drawing.Point(1, 9);
            this.labelRoot0_Title.Name = "labelRoot0_Title";
            this.labelRoot0_Title.Size = new System.Drawing.Size(65, 20);
            this.labelRoot0_Title.TabIndex = 0;
            this.labelRoot0_Title.Text = "所有文件";
            this.labelRoot0_Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelFileTitle
            // 
            this.labelFileTitle.BackColor = System.Drawing.Color.White;
            this.labelFileTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.labelFileTitle.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labelFileTitle.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(147)))), ((int)(((byte)(166)))));
            this.labelFileTitle.Location = new System.Drawing.Point(1, 1);
            this.labelFileTitle.Margin = new System.Windows.Forms.Padding(3);
            this.labelFileTitle.Name = "labelFileTitle";
            this.labelFileTitle.Size = new System.Drawing.Size(209, 40);
            this.labelFileTitle.TabIndex = 4;
            this.labelFileTitle.Text = "文件分类";
            this.labelFileTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // buttonCreateClass
            // 
            this.buttonCreateClass.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(239)))), ((int)(((byte)(245)))));
            this.buttonCreateClass.Cursor = System.Windows.Forms.Cursors.Hand;
            this.buttonCreateClass.FlatAppearance.BorderSize = 0;
            this.buttonCreateClass.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCreateClass.Font = new System.Drawing.Font("微软雅黑", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.buttonCreateClass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.buttonCreateClass.Location = new System.Drawing.Point(178, 9);
            this.buttonCreateClass.Name = "buttonCreateClass";
            this.buttonCreateClass.Size = new System.Drawing.Size(22, 22);
            this.buttonCreateClass.TabIndex = 5;
            this.buttonCreateClass.Text = "➕";
            this.buttonCreateClass.UseVisualStyleBackColor = false;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(235)))), ((int)(((byte)(240)))));
            this.panel2.Location = new System.Drawing.Point(209, 1);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1, 580);
            this.panel2.TabIndex = 7;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(235)))), ((int)(((byte)(240)))));
            this.panel5.Location = new System.Drawing.Point(1, 41);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(208, 1);
            this.panel5.TabIndex = 10;
            // 
            // toolTipCreateClass
            // 
            this.toolTipCreateClass.AutoPopDelay = 10000;
            this.toolTipCreateClass.BackColor = System.Drawing.Color.White;
            this.toolTipCreateClass.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.toolTipCreateClass.InitialDelay = 500;
            this.toolTipCreateClass.ReshowDelay = 500;
            this.toolTipCreateClass.ShowAlways = true;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemOpen,
            this.toolStripSeparator1,
            this.MenuItemRename,
            this.toolStripSeparator2,
            this.MenuItemDelete});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(181, 128);
            // 
            // MenuItemOpen
            // 
            this.MenuItemOpen.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MenuItemOpen.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.MenuItemOpen.Margin = new System.Windows.Forms.Padding(3);
            this.MenuItemOpen.Name = "MenuItemOpen";
            this.MenuItemOpen.Size = new System.Drawing.Size(180, 24);
            this.MenuItemOpen.Text = "打开分类";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
            // 
            // MenuItemRename
            // 
            this.MenuItemRename.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MenuItemRename.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.MenuItemRename.Margin = new System.Windows.Forms.Padding(3);
            this.MenuItemRename.Name = "MenuItemRename";
            this.MenuItemRename.Size = new System.Drawing.Size(180, 24);
            this.MenuItemRename.Text = "重命名";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(177, 6);
            // 
            // MenuItemDelete
            // 
            this.MenuItemDelete.Font = new System.Drawing.Font("Microsoft YaHei UI", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.MenuItemDelete.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(79)))), ((int)(((byte)(99)))));
            this.MenuItemDelete.Margin = new System.Windows.Forms.Padding(3);
            this.MenuItemDelete.Name = "MenuItemDelete";
            this.MenuItemDelete.Size = new System.Drawing.Size(180, 24);
            this.MenuItemDelete.Text = "删除分类";
            // 
            // FileClassList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.buttonCreateClass);
            this.Controls.Add(this.labelFileTitle);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "FileClassList";
            this.Size = new System.Drawing.Size(227, 585);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panelRoot0.ResumeLayout(false);
            this.panelRoot0.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public TableLayoutPanel tableLayoutPanel1;
        internal System.Windows.Forms.Panel panelRoot0;
        private System.Windows.Forms.Label labelRoot0_Num;
        private System.Windows.Forms.Label labelRoot0_Title;
        internal System.Windows.Forms.Label labelFileTitle;
        private Panel panel2;
        private Panel panel5;
        private ToolTip toolTipCreateClass;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem MenuItemOpen;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem MenuItemRename;
        public Button buttonCreateClass;
        public ToolStripMenuItem MenuItemDelete;
        public ToolStripSeparator toolStripSeparator2;
    }
}
