/*
 * Shows a small topmost status window centred on a point or on the owner. Its handle is created on
 * a private STA thread that runs its own message loop, so the window keeps repainting while the
 * owner's thread is busy. Later changes reach it through Invoke. Each showing gets a sequence
 * number, and text sent afterwards is applied only while that same showing is current and still
 * shows the waiting text.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using alnedor.Business;

namespace App_SignUtility
{
    /// <summary>
    /// 处理状态提示窗
    /// </summary>
    public partial class FormStatus : Form
    {
        private const string WaitText = "正在处理...";
        private readonly Form _owner;
        private Thread _statusThread;
        /// <summary>
        /// Counts showings; each read of ShowFormDialog takes the next value, so a number is never
        /// reused.
        /// </summary>
        private int _count;
        private int _shown; // 当前提示的序号，0为未显示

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
            // A form measuring 220 by 70 centred on (500, 300) lands at (390, 265).
            Location = new Point(x - Width / 2, y - Height / 2);
            if (!Visible)
            {
                Show(_owner);
            }
        }

        /// <summary>
        /// 提示的线程入口：new Thread(formStatus.ShowFormDialog).Start(提示文本)，设置DialogResult后关闭。
        /// 取入口时提示窗即在它自己的线程上显示（调用线程忙于请求时也能刷新），所以之后的Invoke和DialogResult
        /// 总在它显示之后到达；子线程只送来提示文本，提示已改或已关闭时不再使用。
        /// </summary>
        public ParameterizedThreadStart ShowFormDialog
        {
            get
            {
                // The thread and the handle are made on the first read only, and the Invoke below
                // needs that handle to exist.
                if (_statusThread == null)
                {
                    StartStatusThread();
                }
                Rectangle r = _owner.Bounds;
                int n = 0;
                Invoke(new MethodInvoker(() =>
                {
                    labelMsg.Text = WaitText;
                    Location = new Point(r.X + r.Width / 2 - Width / 2, r.Y + r.Height / 2 - Height / 2);
                    // For example, the first showing gets n = 1. If DialogResult resets _shown to
                    // 0 before the text arrives, 0 != 1 and the text is dropped.
                    n = _shown = ++_count;
                    Show();
                }));
                return text =>
                {
                    try
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            if (_shown == n && labelMsg.Text == WaitText)
                            {
                                labelMsg.Text = text as string;
                            }
                        }));
                    }
                    catch (InvalidOperationException)
                    {
                        // 主窗体已关闭
                    }
                };
            }
        }

        /// <summary>
        /// 设置后关闭提示
        /// </summary>
        public new DialogResult DialogResult
        {
            get { return base.DialogResult; }
            set
            {
                InvokeHelper.Invoke(this, new MethodInvoker(() =>
                {
                    base.DialogResult = value;
                    // Zero matches no sequence number, so text still queued for this showing is
                    // ignored.
                    _shown = 0;
                    if (Visible)
                    {
                        Hide();
                    }
                }));
            }
        }

        /// <summary>
        /// 提示窗的句柄建在自己的线程上，该线程随主窗体结束
        /// </summary>
        private void StartStatusThread()
        {
            var ready = new ManualResetEvent(false);
            var context = new ApplicationContext();
            _statusThread = new Thread(() =>
            {
                CreateHandle();
                ready.Set();
                Application.Run(context);
                Dispose();
            });
            // Marked as a background thread so its loop never keeps the process alive.
            _statusThread.IsBackground = true;
            _statusThread.SetApartmentState(ApartmentState.STA);
            _statusThread.Start();
            // Waits until CreateHandle has run on the new thread; without it, Invoke from the
            // caller would have no handle to marshal to.
            ready.WaitOne();
            _owner.Disposed += (s, e) => BeginInvoke(new MethodInvoker(() =>
            {
                context.MainForm = this; // 结束消息发往本窗体，即本线程
                context.ExitThread();
            }));
        }
    }
}
