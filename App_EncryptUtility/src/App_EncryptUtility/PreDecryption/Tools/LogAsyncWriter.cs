/*
 * A single shared logger. Info and Error only format a line with a millisecond timestamp and a
 * level and add it to a blocking queue. One background thread takes the lines in order and appends
 * them to a daily file under LogDir, so callers never wait on disk I/O.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace App_EncryptUtility.PreDecryption.Tools
{
    /// <summary>
    /// 异步日志：调用方只入队，后台线程写入日志文件
    /// </summary>
    public class LogAsyncWriter
    {
        public static LogAsyncWriter Default { get; } = new LogAsyncWriter();

        /// <summary>日志目录，由NLogConfigHelper设置</summary>
        internal string LogDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        private readonly BlockingCollection<string> queue = new BlockingCollection<string>();

        private LogAsyncWriter()
        {
            // As a background thread it does not keep the process alive, so lines still queued at
            // exit can be lost.
            new Thread(Write) { IsBackground = true, Name = "LogAsyncWriter" }.Start();
        }

        public void Info(string msg, string src) => queue.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} INFO [{src}] {msg}");

        public void Error(Exception ex, string src) => queue.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} ERROR [{src}] {ex}");

        private void Write()
        {
            foreach (var line in queue.GetConsumingEnumerable())
            {
                try
                {
                    // LogDir is read again for every line, so a change made by NLogConfigHelper
                    // applies from the next line written.
                    Directory.CreateDirectory(LogDir);
                    // The date in the file name is taken at write time, not from the line's own
                    // timestamp.
                    File.AppendAllText(Path.Combine(LogDir, $"PreDecryption_{DateTime.Now:yyyyMMdd}.log"), line + Environment.NewLine);
                }
                catch (Exception) { }
            }
        }
    }
}
