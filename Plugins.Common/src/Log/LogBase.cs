using System;

namespace Plugins.Common.Log
{
    /// <summary>
    /// Base class for logging.
    /// </summary>
    public abstract class LogBase
    {
        /// <summary>
        /// Enum containing state of log message.
        /// </summary>
        public enum LogState
        {
            /// <summary>
            /// Members take the implicit values Error = 0 and Warning = 1. The log line prints the
            /// member name, not the number.
            /// </summary>
            Error,
            Warning
        }

        /// <summary>
        /// Create an instance of the LogBase class.
        /// </summary>
        protected LogBase()
        {
        }

        /// <summary>
        /// Initialize the logger.
        /// </summary>
        public abstract void InitializeLogger();
    }
}
