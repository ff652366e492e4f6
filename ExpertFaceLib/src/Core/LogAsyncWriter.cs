/*
 * Callers only add a formatted line to the queue, so logging never waits on the disk. One
 * background thread takes the lines in order and appends each one to that day's file.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;

namespace ExpertFaceLib.Core
{
    /// <summary>
    /// Writes log lines on a background thread to logs/ExpertFaceLib_yyyyMMdd.log beside the program.
    /// </summary>
    public class LogAsyncWriter
    {
        public static LogAsyncWriter Default { get; } = new LogAsyncWriter();

        private readonly BlockingCollection<string> lines = new BlockingCollection<string>();

        private LogAsyncWriter()
        {
            // Because the thread is a background thread, exit does not wait for it, and lines
            // still queued at that point are lost.
            new Thread(Write) { IsBackground = true, Name = "LogAsyncWriter" }.Start();
        }

        public void Info(string msg, string src) => Add("INFO", msg, src);

        public void Error(string msg, string src) => Add("ERROR", msg, src);

        public void Error(string format, string arg, string src) => Add("ERROR", string.Format(format, arg), src);

        public void Error(Exception ex, string src) => Add("ERROR", ex?.ToString(), src);

        private void Add(string level, string msg, string src)
        {
            // The timestamp is taken when the line is queued, not when it is written.
            lines.Add($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] [{src}] {msg}");
        }

        private void Write()
        {
            foreach (string line in lines.GetConsumingEnumerable())
            {
                try
                {
                    string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs");
                    Directory.CreateDirectory(dir);
                    // The date in the file name is taken at write time, so a line queued just
                    // before midnight can land in the next day's file.
                    File.AppendAllText(Path.Combine(dir, $"ExpertFaceLib_{DateTime.Now:yyyyMMdd}.log"), line + Environment.NewLine);
                }
                catch (Exception)
                {
                    // a log line that cannot be written is dropped
                }
            }
        }
    }
}
