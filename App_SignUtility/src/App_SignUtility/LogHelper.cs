/*
 * A thin static wrapper that sends messages and exceptions to one log4net logger named after this
 * class.
 */
using System;
using log4net;

namespace App_SignUtility
{
    /// <summary>
    /// 日志（log4net）
    /// </summary>
    public static class LogHelper
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(LogHelper));

        /// <summary>写日志，同时作为LogInternal的输出</summary>
        public static void LogMessage(string str)
        {
            log.Info(str);
        }

        public static void LogException(Exception ex)
        {
            // Logs at Error level, with the message as the text and the full exception attached.
            log.Error(ex.Message, ex);
        }
    }
}
