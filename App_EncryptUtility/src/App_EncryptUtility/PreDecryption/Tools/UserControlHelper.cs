/*
 * Replaces the page shown in a panel, moving the work onto the form's UI thread when needed.
 */
using System.Windows.Forms;

namespace App_EncryptUtility.PreDecryption.Tools
{
    public static class UserControlHelper
    {
        /// <summary>
        /// 在窗体的面板中显示页面，替换原页面（可在非界面线程调用）
        /// </summary>
        public static void ShowPage(Form form, Panel panel, UserControl page)
        {
            if (form.IsDisposed)
            {
                return;
            }
            // From another thread, the method calls itself again through Invoke, which blocks
            // until the UI thread has run it.
            if (form.InvokeRequired)
            {
                form.Invoke(new MethodInvoker(() => ShowPage(form, panel, page)));
                return;
            }
            // The old controls are copied first because Clear empties the collection without
            // disposing them; they are disposed only after the new page is in place.
            Control[] olds = new Control[panel.Controls.Count];
            panel.Controls.CopyTo(olds, 0);
            panel.SuspendLayout();
            panel.Controls.Clear();
            page.Dock = DockStyle.Fill;
            panel.Controls.Add(page);
            panel.ResumeLayout();
            foreach (Control old in olds)
            {
                old.Dispose();
            }
        }
    }
}
