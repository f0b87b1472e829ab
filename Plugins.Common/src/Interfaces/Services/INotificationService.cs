using System;
using System.Threading.Tasks;
using Plugins.Common.Enums;
using Plugins.Common.Events;

namespace Plugins.Common.Interfaces.Services
{
    /// <summary>
    /// Encapsulates capabilities related to connecting to an information notification server (currently profis information).
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// This event happens when a new profis engineer model has been received.
        /// </summary>
        event EventHandler<NewDocumentModelEventArgs> NewProfisEngineerFileEvent;

        /// <summary>
        /// Gets the state of the client connection.
        /// </summary>
        NotificationConnectionState State { get; }

        /// <summary>
        /// Initiates a connection with the notification server.
        /// </summary>
        Task InitializeConnection();

        /// <summary>
        /// Closes the connection with the notification server.
        /// </summary>
        Task CloseConnection();
    }
}
