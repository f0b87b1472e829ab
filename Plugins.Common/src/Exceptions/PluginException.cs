using System;

namespace Plugins.Common.Exceptions
{
    /// <summary>
    /// Represents an error raised by a plugin.
    /// </summary>
    public class PluginException : Exception
    {
        /// <summary>
        /// Create an instance of the PluginException class.
        /// </summary>
        /// <param name="message">Message of the error.</param>
        public PluginException(string message) : base(message)
        {
        }
    }
}
