using System.Drawing;
using System.Windows.Forms;

namespace App_SignUtility
{
    /// <summary>
    /// 处理状态提示窗
    /// </summary>
    public partial class FormStatus : Form
    {
        private readonly Form _owner;

        public FormStatus(Form owner)
        {
            InitializeComponent();
            _owner = owner;
        }

        /// <summary>
        /// 以(x,y)为中心显示提示
        /// </summary>
        public void ShowForm(string text, int x, int y)
        {
            labelMsg.Text = text;
            Location = new Point(x - Width / 2, y - Height / 2);
            if (!Visible)
            {
                Show(_owner);
            }
        }

        /// <summary>
        /// 模态显示提示（在线程中调用，参数为提示文本），设置DialogResult后关闭
        /// </summary>
        public void ShowFormDialog(object text)
        {
            labelMsg.Text = text as string;
            DialogResult = DialogResult.None;
            Rectangle r = _owner.Bounds;
            Location = new Point(r.X + r.Width / 2 - Width / 2, r.Y + r.Height / 2 - Height / 2);
            ShowDialog();
        }
    }
}
