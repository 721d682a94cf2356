using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Targets.Wrappers;

namespace SOLRELIO
{
    /// <summary>
    /// Logger for the DPI UI
    /// </summary>
    public static class Log
    {
        private static readonly Logger _Log = LogManager.GetLogger("DPI");

        static Log()
        {
            LoggingConfiguration config = new LoggingConfiguration();

            // Configure logger
            FileTarget fileTarget = new FileTarget();
            config.AddTarget("file", fileTarget);

            fileTarget.FileName = "${specialfolder:folder=LocalApplicationData}/ProcessViz Tool/Logs/Application.log";

            // Configure archive logger
            fileTarget.ArchiveFileName = "${specialfolder:folder=LocalApplicationData}/ProcessViz Tool/Logs/Application.{#####}.log";
            fileTarget.ArchiveAboveSize = 1024 * 250;
            fileTarget.MaxArchiveFiles = 20;
            fileTarget.ArchiveNumbering = ArchiveNumberingMode.Rolling;
            fileTarget.ConcurrentWrites = true;
            fileTarget.Layout = "${longdate} ${level} ${message}";

            // Configure async target
            AsyncTargetWrapper asyncTargetWrapper = new AsyncTargetWrapper(fileTarget);
            config.AddTarget("file", asyncTargetWrapper);

            LoggingRule rule = new LoggingRule("*", LogLevel.Debug, asyncTargetWrapper);
            config.LoggingRules.Add(rule);
            LogManager.Configuration = config;
        }

        /// <summary>
        /// Writes a message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void Info(string message)
        {
            _Log.Info(" : " + message);
        }

        /// <summary>
        /// Writes a message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="exception">An exception to be written</param>
        public static void Info(string message, System.Exception exception)
        {
            _Log.Info(" : " + message, exception);
        }

        /// <summary>
        /// Adds the entering sentence to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void EnterBlockMessage(string message)
        {
            _Log.Info("Entering : " + message);
        }

        /// <summary>
        /// Adds the leaving sentence to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void LeaveBlockMessage(string message)
        {
            _Log.Info("Leaving : " + message);
        }

        /// <summary>
        /// Adds the error sentence to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void WriteErrorMessage(string message)
        {
            _Log.Info("Error : " + message);
        }

        /// <summary>
        /// Adds the Exception sentence to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void WriteExceptionMessage(string message)
        {
            _Log.Info("Exception : " + message);
        }

        /// <summary>
        /// Writes a message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void WriteMessage(string message)
        {
            _Log.Info(" : " + message);
        }

        /// <summary>
        /// Writes a message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void Debug(string message)
        {
            _Log.Debug(" : " + message);
        }

        /// <summary>
        /// Writes a message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="exception">An exception to be written</param>
        public static void Debug(string message, System.Exception exception)
        {
            _Log.Debug(" : " + message, exception);
        }

        /// <summary>
        /// Writes a error message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void Error(string message)
        {
            _Log.Error(" : " + message);
        }

        /// <summary>
        /// Writes a error message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="exception">An exception to be written</param>
        public static void Error(string message, System.Exception exception)
        {
            _Log.Error(" : " + message, exception);
        }

        /// <summary>
        /// Writes a fatal message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        public static void Fatal(string message)
        {
            _Log.Fatal(" : " + message);
        }

        /// <summary>
        /// Writes a fatal message to the log
        /// </summary>
        /// <param name="message">The message to log</param>
        /// <param name="exception">An exception to be written</param>
        public static void Fatal(string message, System.Exception exception)
        {
            _Log.Fatal(" : " + message, exception);
        }
    }
}
