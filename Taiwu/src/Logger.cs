/*
 * Writes timestamped lines to one log file per session, which type initialization opens and Reset
 * reopens. Every write method shares the static writer, so Save must be the last call: it closes
 * the writer and, when ActorName is set, renames the file with that name as a prefix.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Concurrent;

namespace Taiwu
{
    public static class Logger
    {
        public static string ActorName { get; set; }
        /// <summary>
        /// AutoFlush sends each line to disk at once; after Save closes the writer, writes throw
        /// until Reset opens a new one.
        /// </summary>
        private static StreamWriter writer { get; set; }
        public static string FileName { get; private set; }
        private static PerformanceCounter Performance { get; set; }

        static Logger()
        {
            // Reset runs first so the writer exists before the counter can fail and be logged.
            Reset();
            try
            {
                // If this fails, Performance stays null and WritePerformance writes nothing.
                Performance = new PerformanceCounter("Process", "Working Set - Private", "TaiwuZD");
            }
            catch (Exception e)
            {
                WriteException(e);
            }
        }

        public static void Reset()
        {
            DirectoryInfo logDir = new DirectoryInfo("log");
            logDir.Create();
            // Second-resolution name; the new StreamWriter overwrites any file of the same name.
            FileName = DateTime.Now.ToString("yyyyMMdd_HHmmss");
            writer = new StreamWriter(string.Format("log\\{0}.txt", FileName));
            writer.AutoFlush = true;
            writer.WriteLine($"Version:{ZDVer.Ver}");
        }

        public static void Save()
        {
            writer.Close();
            // File.Move throws if the target name already exists.
            if (!string.IsNullOrWhiteSpace(ActorName))
                File.Move(string.Format("log\\{0}.txt", FileName), string.Format("log\\{0}_{1}.txt", ActorName, FileName));
        }

        public static void Write(string Msg)
        {
            writer.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}] {Msg}");
        }

        public static void Write(string Caller, string Msg,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = -1)
        {
            writer.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}] [Func={Caller}] Msg:{Msg}");
        }

        public static void Write(string Caller, Exception e,
            [System.Runtime.CompilerServices.CallerFilePath] string file = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = -1)
        {
            // Walking to the innermost exception logs the root cause rather than its wrappers.
            Exception e2 = e;
            while (e2.InnerException != null) e2 = e2.InnerException;
            writer.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}] [Func={Caller}] {e2.GetType().Name}:{e2.Message}");
        }

        public static void WriteException(Exception e,
            [System.Runtime.CompilerServices.CallerMemberName] string Caller = "")
        {
            Exception e2 = e;
            while (e2.InnerException != null) e2 = e2.InnerException;
            writer.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}] [Func={Caller}] {e2.GetType().Name}:{e2.Message}");
        }

        public static void WritePerformance(string info = null)
        {
            // NextValue gives bytes; dividing by 1048576 gives MB, so 52428800 prints as 50MB.
            if (Performance != null)
                writer.WriteLine($"[{DateTime.Now:HH:mm:ss.fff}]{((info == null) ? string.Empty : info)} Memory:{Performance.NextValue() / 1048576f:#,#.##}MB");
        }

        public static void WriteSperator()
        {
            writer.WriteLine("\n=========================================================================================================\n");
        }
    }
}
