/*
 * Extension-method forms of InvokeHelper.InvokeEvent and LogInternal.AddLog, so they can be called
 * on a control or a string, for example log.AddLog().
 */
using System;
using System.Windows.Forms;
using alnedor.Business;

namespace alnedor.Http
{
    /// <summary>
    /// InvokeHelper和LogInternal的扩展方法写法
    /// </summary>
    public static class HttpExtension
    {
        public static object InvokeEvent(this Control control, EventHandler method, object sender, EventArgs e)
        {
            return InvokeHelper.InvokeEvent(control, method, sender, e);
        }

        public static void AddLog(this string log)
        {
            LogInternal.AddLog(log);
        }
    }
}
