/*
 * Marshals delegate calls onto the thread that owns a WinForms control, so worker and timer
 * threads can update the UI or raise control-bound events.
 */
using System;
using System.Windows.Forms;

namespace alnedor.Business {
	public class InvokeHelper {
		/// <summary>
		/// 使用方法，类似EventHandler.Invoke
		/// 传参：调用目标控件方法、方法体
		/// </summary>
		public static object Invoke(Control control, MethodInvoker method) {
			object result = null;
			// Control.Invoke blocks until the UI thread has run the delegate and passes back its
			// return value; the direct-call path returns null.
			if (control.InvokeRequired) {
				result = control.Invoke(method);
			} else {
				method();
			}

			return result;
		}


		/// <summary>
		/// 使用方法，类似EventHandler.Invoke
		/// 传参：调用目标事件控件方法、方法体
		/// </summary>
		public static object InvokeEvent(Control control, EventHandler method, object sender, EventArgs e = null) {
			object result = null;
			if (method != null) {
				if (e == null) {//因为事件方法中通常会使用e的属性属性，如果为null，会报错，为了方便使用，也可直接只传前3个参数
					e = new EventArgs();
				}

				if (control.InvokeRequired) {
					result = control.Invoke(method, new object[] { sender, e });
				} else {
					method(sender, e);
				}
			}

			return result;
		}
	}
}
