using System;
using System.IO;
using Windows.Storage;

namespace WELNEFEN.Global.Log
{
    public enum LoggerType
    {
        ALL,
        Console,
        DB,
        Debug,
        ERROR,
        Error,
        Exception,
        FATAL,
        Fatal,
        INFO,
        Info,
        Information,
        Log,
        RTCOMPONENT,
        TRACE,
        WARNING,
        Warning,
        Write
    }

    public enum LoggerSessionType
    {
        WELNEFEN,
        BackgroundTask,
        Chat,
        FILE,
        SYNCBACKGROUND,
        SessionKind_ConsolidatedSession,
        Sync
    }

    /// <summary>
    /// Writes one timestamped line a call to Logs/(session).log in the app's local folder.
    /// </summary>
    public sealed class Logger
    {
        /// <summary>
        /// Static, so every Logger in the process, whatever its session, appends one line at a
        /// time.
        /// </summary>
        private static readonly object fileLock = new object();
        private readonly LoggerSessionType _sessionType;

        public Logger(LoggerSessionType sessionType)
        {
            _sessionType = sessionType;
        }

        public void LogMessage(string message)
        {
            LogMessage(message, LoggerType.Info);
        }

        public void LogMessage(Exception exception)
        {
            // A null exception logs a line with an empty message.
            LogMessage(exception?.ToString(), LoggerType.Exception);
        }

        public void LogMessage(string message, LoggerType loggerType)
        {
            // Any failure to log is swallowed, so a log call never throws to its caller.
            try
            {
                string folder = Path.Combine(ApplicationData.Current.LocalFolder.Path, "Logs");
                // Millisecond local time, then the type in brackets, then the message.
                string line = DateTimeOffset.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + loggerType + "] " + message + Environment.NewLine;

                lock (fileLock)
                {
                    Directory.CreateDirectory(folder);
                    // The file is named after the session enum's name, such as Chat.log.
                    File.AppendAllText(Path.Combine(folder, _sessionType + ".log"), line);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
