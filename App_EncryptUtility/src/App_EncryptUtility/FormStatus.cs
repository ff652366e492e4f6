/*
 * Shows a small borderless, grey, 200x50 status box that is centred on a given screen point and
 * owned by another form. Repeated calls move the box and change its text without opening it again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App_EncryptUtility
{
    /// <summary>
    /// 扫码窗口上方的状态提示
    /// </summary>
    public class FormStatus : Form
    {
        private readonly Form owner;
        /// <summary>
        /// The label fills the whole form, so the text stays centred in the 200x50 box.
        /// </summary>
        private readonly Label labelText = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, ForeColor = Color.White, Font = new Font("微软雅黑", 10.5F) };

        public FormStatus(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            // Manual start position is required, otherwise Windows would ignore the Location set
            // in ShowForm.
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.FromArgb(80, 80, 80);
            Size = new Size(200, 50);
            Controls.Add(labelText);
        }

        /// <summary>
        /// 以(x,y)为中心显示提示文字
        /// </summary>
        public void ShowForm(string text, int x, int y)
        {
            labelText.Text = text;
            // Centring works by offsetting half the size. For a point (500, 300), the box's corner
            // lands at (400, 275).
            Location = new Point(x - Width / 2, y - Height / 2);
            if (!Visible)
            {
                // The box is only shown when hidden, so later calls just update the text and
                // position. Showing it with an owner keeps it above that owner.
                Show(owner);
            }
        }
    }
}
