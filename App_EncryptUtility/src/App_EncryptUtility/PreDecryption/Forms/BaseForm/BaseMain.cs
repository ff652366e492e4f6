/*
 * Provides a borderless 840x590 base window with a 42-pixel blue title bar holding a title label
 * and a painted close button. Subclasses add their own Click handlers to btnClose in their
 * constructors. The base handler is attached later in OnLoad, so it runs after theirs. Layout
 * passes that change the title bar width are turned into an extra SizeChanged notification, so
 * subclasses can reposition controls against the real bar width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Forms.BaseForm
{
    /// <summary>
    /// 预解密窗体基类：无边框窗体，顶部42像素标题栏（标题、关闭按钮）
    /// </summary>
    public class BaseMain : Form
    {
        protected Panel pnlTitle;
        protected PictureBox btnClose;
        private readonly Label lblTitle;

        public BaseMain()
        {
            pnlTitle = new Panel { Dock = DockStyle.Top, Size = new Size(840, 42), BackColor = Color.FromArgb(40, 120, 255), Name = "pnlTitle" };
            lblTitle = new Label { AutoSize = true, Location = new Point(14, 11), ForeColor = Color.White, Font = new Font("微软雅黑", 12F), Name = "lblTitle" };
            // Placed at x 806 in the 840-wide bar and anchored right, so the button keeps a
            // 14-pixel right margin when the form is resized.
            btnClose = new PictureBox { Size = new Size(20, 20), Location = new Point(806, 14), Anchor = AnchorStyles.Top | AnchorStyles.Right, Cursor = Cursors.Hand, Name = "btnClose" };
            btnClose.Paint += (s, e) =>
            {
                using (var pen = new Pen(Color.White, 2))
                {
                    // The two diagonals from (4,4) to (15,15) draw an X inside the 20x20 box, so
                    // no image resource is needed.
                    e.Graphics.DrawLine(pen, 4, 4, 15, 15);
                    e.Graphics.DrawLine(pen, 15, 4, 4, 15);
                }
            };
            pnlTitle.Controls.Add(lblTitle);
            pnlTitle.Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Color.White;
            ClientSize = new Size(840, 590);
            Controls.Add(pnlTitle);
        }

        /// <summary>
        /// 关闭按钮在子窗体的处理之后关闭窗体（子窗体已关闭时不再处理）
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Subscribing here rather than in the constructor puts this handler after the ones
            // subclasses add in their constructors. The IsDisposed check skips Close when a
            // subclass handler has already closed and disposed the form.
            btnClose.Click += (s, a) => { if (!IsDisposed) Close(); };
            base.OnLoad(e);
        }

        /// <summary>
        /// 子窗体的SizeChanged按标题栏宽度摆放按钮：标题栏停靠布局后宽度变了，再通知一次大小改变
        /// </summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // titleWidth starts at 0, so the first layout that gives the docked bar a width raises
            // SizeChanged once. After that it fires only when the width actually changes.
            if (pnlTitle.Width != titleWidth)
            {
                titleWidth = pnlTitle.Width;
                OnSizeChanged(EventArgs.Empty);
            }
        }
        private int titleWidth;

        public void SetFormTitle(string title)
        {
            lblTitle.Text = title;
            // Sets both the visible label and the window text, so the taskbar or Alt+Tab caption
            // matches the title.
            Text = title;
        }
    }
}
