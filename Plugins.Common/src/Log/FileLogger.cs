using System;
using System.IO;

namespace Plugins.Common.Log
{
    /// <summary>
    /// Represents a filelogger for logging error and warning messages.
    /// </summary>
    public class FileLogger : LogBase
    {
        /// <summary>
        /// The default log file is %AppData%\Elteza\PEPlugin.log. The static Log overload without
        /// a path always writes here.
        /// </summary>
        static string filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elteza", "PEPlugin.log");

        /// <summary>
        /// Create an instance of the FileLogger class.
        /// </summary>
        public FileLogger()
        {
            InitializeLogger();
        }

        /// <summary>
        /// Create an instance of the FileLogger class.
        /// </summary>
        public FileLogger(string filePath)
        {
            InitializeLogger(filePath);
        }

        /// <summary>
        /// Initialize the logger.
        /// </summary>
        public override void InitializeLogger()
        {
            // CreateDirectory already succeeds when the folder exists, so the check only skips a
            // call. File.AppendText in Log needs the folder to exist.
            if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elteza")))
            {
                Directory.CreateDirectory((Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elteza")));
            }

            if (!File.Exists(filePath))
            {
                // Dispose releases the handle at once, so later AppendText calls are not blocked
                // by an open stream.
                File.Create(filePath).Dispose();
            }
        }

        /// <summary>
        /// Initialize the logger.
        /// </summary>
        public void InitializeLogger(string filePath)
        {
            // Only the default Elteza folder is created here. A custom filePath whose own folder
            // does not exist makes File.Create throw.
            if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elteza")))
            {
                Directory.CreateDirectory((Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Elteza")));
            }

            if (!File.Exists(filePath))
            {
                File.Create(filePath).Dispose();
            }
        }

        /// <summary>
        /// Log error/warning messages.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        /// <param name="logState">Warning/Error</param>
        public static void Log(string message, LogState logState)
        {
            // A new writer is opened and disposed for every message, so no handle stays open
            // between calls. Concurrent calls can still collide on the file.
            using (StreamWriter writer = File.AppendText(filePath))
            {
                // DateTime.Now is local time in the current culture's format, so timestamps differ
                // between machines.
                writer.WriteLine($"{DateTime.Now} {logState} : {message}");
                writer.Close();
            }
        }

        /// <summary>
        /// Log error/warning messages.
        /// </summary>
        /// <param name="message">Message to be logged.</param>
        /// <param name="logState">Warning/Error</param>
        public static void Log(string message, LogState logState, string filePath)
        {
            using (StreamWriter writer = File.AppendText(filePath))
            {
                writer.WriteLine($"{DateTime.Now} {logState} : {message}");
                writer.Close();
            }
        }
    }
}
