/*
 * Base window with no system border. A coloured header holds the title and the minimise, maximise
 * and close buttons, and a content panel fills the rest. The constructor wires the buttons and
 * lets the user drag the window by the header or the title. SetFormType sets the title and which
 * buttons show. Subclasses can override Form_Close to change what closing does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App_SignUtility
{
    /// <summary>
    /// 无边框窗体基类：标题栏（标题、最小化、最大化、关闭）和内容区
    /// </summary>
    public partial class FormBase : Form
    {
        /// <summary>
        /// Mouse position, relative to the pressed control, at the last button press; dragging
        /// measures movement from it.
        /// </summary>
        private Point dragStart;

        public FormBase()
        {
            InitializeComponent();
            buttonMin.Click += (s, e) => WindowState = FormWindowState.Minimized;
            buttonMax.Click += (s, e) => WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
            // Goes through the virtual method, so a subclass override runs instead of a plain
            // Close.
            buttonClose.Click += (s, e) => Form_Close(s, e);
            panelHeader.MouseDown += Header_MouseDown;
            panelHeader.MouseMove += Header_MouseMove;
            labelTitle.MouseDown += Header_MouseDown;
            labelTitle.MouseMove += Header_MouseMove;
        }

        /// <summary>
        /// 设置窗体标题和样式
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="canMaximize">可最大化、最小化</param>
        /// <param name="windowState">初始窗口状态</param>
        public void SetFormType(string title, bool canMaximize = false, FormWindowState windowState = FormWindowState.Normal)
        {
            labelTitle.Text = title;
            buttonMin.Visible = canMaximize;
            buttonMax.Visible = canMaximize;
            MaximizeBox = canMaximize;
            WindowState = windowState;
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        protected virtual void Form_Close(object sender, EventArgs e)
        {
            Close();
        }

        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            dragStart = e.Location;
        }

        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && WindowState == FormWindowState.Normal)
            {
                // Shifts the window by the mouse's offset from the press point: a press at (10,5)
                // and a move to (30,8) moves it 20 right and 3 down. Moves while maximised or
                // minimised are ignored.
                Location = new Point(Location.X + e.X - dragStart.X, Location.Y + e.Y - dragStart.Y);
            }
        }
    }
}
