using Sunny.UI;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExpertFaceLib.Base
{
    /// <summary>
    /// Base of the library's borderless forms. A form drags itself when a handler calls
    /// ReleaseCapture and then sends WM_SYSCOMMAND with SC_MOVE|HTCAPTION (61458); the move follows
    /// the mouse until the left button is released.
    /// </summary>
    public partial class BaseForm : UIForm
    {
        protected const int WM_SYSCOMMAND = 0x0112;
        protected const int SC_MOVE_HTCAPTION = 0xF012;

        protected void ReleaseCapture()
        {
            Capture = false;
        }

        protected void SendMessage(IntPtr hWnd, int msg, int wParam, int lParam)
        {
            if (hWnd != Handle || msg != WM_SYSCOMMAND || wParam != SC_MOVE_HTCAPTION) return;
            Point start = Cursor.Position, origin = Location;
            var timer = new Timer { Interval = 15 };
            timer.Tick += (s, e) =>
            {
                if ((MouseButtons & MouseButtons.Left) == 0 || IsDisposed) { timer.Dispose(); return; }
                Location = new Point(origin.X + Cursor.Position.X - start.X, origin.Y + Cursor.Position.Y - start.Y);
            };
            timer.Start();
        }
    }
}
