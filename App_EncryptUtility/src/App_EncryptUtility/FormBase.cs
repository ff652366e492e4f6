/*
 * Borderless base form that closes through its own label and lets the user drag the window by its
 * title label, remembering the grab point between mouse-down and mouse-move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    /// <summary>
    /// 无边框窗口基类：标题栏panelHeader（标题、关闭），内容区panelMain
    /// </summary>
    public partial class FormBase : Form
    {
        /// <summary>
        /// Cursor position inside the title label at mouse-down, in that label's coordinates.
        /// </summary>
        private Point dragStart;

        public FormBase()
        {
            InitializeComponent();
            labelClose.Click += (s, e) => Close();
            labelTitle.MouseDown += Header_MouseDown;
            labelTitle.MouseMove += Header_MouseMove;
        }

        /// <summary>
        /// 设置标题、最大化按钮和窗口状态
        /// </summary>
        public void SetFormType(string title, bool maximizeBox = false, FormWindowState windowState = FormWindowState.Normal)
        {
            labelTitle.Text = title;
            MaximizeBox = maximizeBox;
            WindowState = windowState;
        }

        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            dragStart = e.Location;
        }

        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Moves the form by the cursor's offset from the grab point; for example, grabbed
                // at (10,5) and now at (14,8), the form shifts by (4,3).
                Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
            }
        }
    }
}
