/*
 * Routes internal log lines to a sink that the host supplies through Init; until then, the static
 * constructor installs a sink that discards everything. AddLog and AddLogException read the
 * calling method's name from the stack frame one level up. They put that name in brackets in front
 * of the message, append CRLF, and hand the text to the current sink.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace alnedor.Business {
	public class LogInternal {
		public delegate void WriteLogMethod(string str);

		private static WriteLogMethod writeLogMethod;

		private static Queue<string> logque;

		static LogInternal() {
			if (writeLogMethod == null) {
				writeLogMethod = WriteLogEmpty;
			}
		}

		internal static void WriteLogEmpty(string log) {
			return;
		}

		/// <summary>
		/// A null method is ignored, so the current sink stays in place; a later Init replaces an
		/// earlier one.
		/// </summary>
		public static void Init(WriteLogMethod method) {
			if (method != null) {
				writeLogMethod = method;
			}
		}

		//代替原日志方法调用
		internal static void AddLog(string log) {
			string name = new StackTrace(true).GetFrame(1).GetMethod().Name;//获取调用方法名
			writeLogMethod($"[{name}]{log} \r\n");
		}

		internal static void AddLogException(Exception ex) {
			string name = new StackTrace(true).GetFrame(1).GetMethod().Name;//获取调用方法名
			writeLogMethod($"[{name}]{ex.ToString()} \r\n");
		}

		private static void InitLogQueue() {
			logque = new Queue<string>();
			writeLogMethod = LogqueEnqueue;
		}

		private static void LogqueEnqueue(string log) {
			if (logque.Count > 500) {
				logque.Clear();
			}

			string name = new StackTrace(true).GetFrame(1).GetMethod().Name;//获取调用方法名
			logque.Enqueue($"[{name}]{log} \r\n");
		}

		private static void LogquePrint(WriteLogMethod method = null) {
			if (method == null) {
				logque.Clear();
				return;
			}

			int count = logque.Count;
			method($"导出日志： {count} 条");
			for (int i = 1; i <= count; i++) {
				string log = logque.Dequeue();
				method($"{i} - {log}");
			}
		}
	}
}
