using System;
using System.IO;

namespace BriveriaWin32API
{
    /// <summary>
    /// The suite's log writer. init names the log file (name + ".log" in the folder given);
    /// enable/disable switch levels by bit (error 1, info 2, trace 4; -1 is all of them).
    /// Nothing is written before init, after close, or for a level that is not enabled.
    /// </summary>
    public static class Logger
    {
        private const int LOG_ERROR = 1;
        private const int LOG_INFO = 2;
        private const int LOG_TRACE = 4;

        private static readonly object sync = new object();
        private static StreamWriter writer;
        private static int levels;

        public static void init(string name, string dir)
        {
            lock (sync)
            {
                close();
                try
                {
                    Directory.CreateDirectory(dir);
                    writer = new StreamWriter(Path.Combine(dir, name + ".log"), true) { AutoFlush = true };
                }
                catch (Exception)
                {
                    writer = null;
                }
            }
        }

        public static void enable(int level)
        {
            lock (sync) { levels |= level; }
        }

        public static void disable(int level)
        {
            lock (sync) { levels &= ~level; }
        }

        public static void close()
        {
            lock (sync)
            {
                writer?.Dispose();
                writer = null;
            }
        }

        public static void log_info(string msg, string cls, string method)
        {
            write(LOG_INFO, "INFO", msg, cls, method);
        }

        public static void log_trace(string msg, string cls, string method)
        {
            write(LOG_TRACE, "TRACE", msg, cls, method);
        }

        public static void log_error(string msg, string cls, string method)
        {
            write(LOG_ERROR, "ERROR", msg, cls, method);
        }

        private static void write(int level, string tag, string msg, string cls, string method)
        {
            lock (sync)
            {
                if (writer == null || (levels & level) == 0)
                    return;
                writer.WriteLine("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}.{3}: {4}", DateTime.Now, tag, cls, method, msg);
            }
        }
    }
}
