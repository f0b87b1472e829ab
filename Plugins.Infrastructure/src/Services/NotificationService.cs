/*
 * Keeps one SignalR hub connection over which the server pushes new-document notifications, and
 * raises NewProfisEngineerFileEvent for those of the ProfisEngineer type. InitializeConnection
 * builds the connection, sets its timeouts, registers the message handler, starts it and
 * subscribes the current user. CloseConnection stops it and drops the reference, so State reports
 * Closed. Connection is the only state the members share, and it is replaced on each build.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Http.Connections.Client;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugins.Common;
using Plugins.Common.Enums;
using Plugins.Common.Events;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models;
using Serilog;

namespace Plugins.Infrastructure.Services
{
    /// <inheritdoc />
    public class NotificationService : INotificationService
    {
        /// <inheritdoc />
        public event EventHandler<NewDocumentModelEventArgs> NewProfisEngineerFileEvent;
        
        /// <inheritdoc />
        public NotificationConnectionState State
        {
            get
            {
                // No connection (none yet, or the last one closed) reports as Closed, which is what
                // the designs screen and pane wait for before they connect. Any other state than
                // Connected, including connecting and reconnecting, reports as Disconnected.
                if (Connection is null)
                {
                    return NotificationConnectionState.Closed;
                }

                if (Connection.State == HubConnectionState.Connected)
                {
                    return NotificationConnectionState.Connected;
                }

                return NotificationConnectionState.Disconnected;
            }
        }

        private HubConnection Connection { get; set; }

        private IAuthenticationService AuthenticationService { get; }

        private ILogger Logger { get; }

        /// <summary>
        /// Creates an instance of <see cref="NotificationService"/>.
        /// </summary>
        /// <param name="authenticationService"></param>
        /// <param name="logger"></param>
        public NotificationService(IAuthenticationService authenticationService, ILogger logger)
        {
            AuthenticationService = authenticationService;
            Logger = logger;
        }

        /// <inheritdoc />
        public async Task InitializeConnection()
        {
            BuildConnection();

            // BuildConnection leaves Connection untouched when the access token is missing outside
            // local development, so a first call logs and stops here.
            if (Connection is null)
            {
                Logger.Error("Cannot connect to signalR notifications. Hub connection is null.");
                return;
            }

            // Settings left null fall back to a 15 second handshake timeout, a 60 second server
            // timeout and a 30 second keep-alive interval.
            Connection.HandshakeTimeout = ApplicationSettings.WebSocketHandshakeTimeout ?? TimeSpan.FromSeconds(15);
            Connection.ServerTimeout = ApplicationSettings.WebSocketConnectionTimeout ?? TimeSpan.FromSeconds(60);
            Connection.KeepAliveInterval = ApplicationSettings.WebSocketKeepAliveInterval ?? TimeSpan.FromSeconds(30);

            // Handlers are attached before StartAsync so that messages sent right after the
            // connection opens are handled.
            RegisterHubConnectionHandlers();

            await Connection.StartAsync();
            // This runs only after StartAsync succeeds, and sends the user id and the
            // ProfisEngineer type to the hub's SubscribeUser method; it reads
            // AuthenticationService.Data directly, so Data has to be set by then.
            await Connection.InvokeAsync("SubscribeUser", AuthenticationService.Data.UserId, DocumentIntegrationType.ProfisEngineer);
        }

        /// <inheritdoc />
        public async Task CloseConnection()
        {
            // Only a Connected hub is stopped; a connecting, reconnecting or disconnected one is
            // left alone and keeps its reference.
            if (Connection is null || State == NotificationConnectionState.Disconnected)
            {
                return;
            }

            // Dropped as it stops: Closed again, so that the pane connects anew after the next login.
            var connection = Connection;
            Connection = null;
            await connection.StopAsync();
        }

        private void BuildConnection()
        {
            // hubs/subscribe is appended directly to the base URL, with no separator added.
            var hubUrl = $"{ApplicationSettings.IntegrationServicesServerWebSocketUrl}hubs/subscribe";

            if (!ApplicationSettings.IsLocalDevelopment)
            {
                var authenticationData = AuthenticationService?.Data;

                if (authenticationData?.AccessToken == null)
                {
                    Logger.Error("Cannot connect to signalR. Access token information is null.");
                    return;
                }

                // Outside local development the token travels in the query string as well as
                // through AccessTokenProvider below.
                hubUrl += $"?access_token={authenticationData.AccessToken}";
            }

            // AccessTokenProvider reads AuthenticationService.Data each time it is called, so it
            // returns the token current at that moment rather than the one at build time; only the
            // WebSockets transport is allowed.
            var options = new HttpConnectionOptions
            {
                AccessTokenProvider = () => Task.FromResult(AuthenticationService?.Data?.AccessToken),
                Transports = HttpTransportType.WebSockets
            };

            Connection = new HubConnectionBuilder()
                            .WithUrl(hubUrl, o =>
                            {
                                o.AccessTokenProvider = options.AccessTokenProvider;
                                o.Transports = options.Transports;
                            })
                            .Build();
        }

        private void RegisterHubConnectionHandlers()
        {
            Connection.On<string>("newDocumentNotification",
                (documentJson) =>
                {
                    // Each message carries the document as a JSON string; documents of other
                    // integration types are ignored, and subscribers run inside the SignalR
                    // callback.
                    var documentModel = JsonConvert.DeserializeObject<DocumentModel>(documentJson);

                    if (documentModel.IntegrationType == DocumentIntegrationType.ProfisEngineer)
                    {
                        NewProfisEngineerFileEvent?.Invoke(this, new NewDocumentModelEventArgs(documentModel));
                    }
                });
        }
    }
}
