/*
 * Appends timestamped lines to a per-day log file under the assembly directory, and any failure is
 * swallowed so logging never throws to the caller.
 */
using System;
using System.IO;

namespace App_EncryptUtility
{
    /// <summary>
    /// 日志写入程序目录下Log\yyyyMMdd.log
    /// </summary>
    public class LogHelper
    {
        /// <summary>
        /// A single process-wide lock serialises appends from different threads.
        /// </summary>
        private static readonly object locker = new object();

        public static void LogMessage(string msg)
        {
            try
            {
                lock (locker)
                {
                    // The path is built by plain concatenation, so assemblyDir must end with a
                    // separator. Creating a directory that already exists does nothing.
                    Directory.CreateDirectory(GlobalParams.assemblyDir + "Log\\");
                    File.AppendAllText(GlobalParams.assemblyDir + "Log\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", DateTime.Now.ToString("HH:mm:ss.fff ") + msg + "\r\n");
                }
            }
            catch
            {
            }
        }

        public static void LogException(Exception ex)
        {
            LogMessage(ex.ToString());
        }
    }
}
