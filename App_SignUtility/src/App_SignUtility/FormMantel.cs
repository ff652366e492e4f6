/*
 * A borderless, 40%-opaque black form placed at the given screen bounds, with no taskbar entry,
 * that dims whatever lies behind it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App_SignUtility
{
    /// <summary>
    /// 遮罩：覆盖在主窗体上，衬托其上弹出的对话框
    /// </summary>
    public partial class FormMantel : Form
    {
        public FormMantel(int x, int y, int width, int height)
        {
            InitializeComponent();
            Bounds = new Rectangle(x, y, width, height);
        }
    }
}
