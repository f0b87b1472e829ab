using System;
using System.Configuration;
using System.Reflection;

namespace Plugins.Common
{
    /// <summary>
    /// Encapsulates access to the application configuration.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// Gets or sets the plugin assembly location.
        /// </summary>
        public static string PluginAssemblyLocation { get; set; }

        /// <summary>
        /// Gets whether local development is enabled.
        /// </summary>
        public static bool IsLocalDevelopment => bool.TryParse(GetSetting("Elteza.Plugins.General.IsLocalDevelopment"), out bool value) ? value : false;

        /// <summary>
        /// Gets the URL to the integration services server.
        /// </summary>
        public static string IntegrationServiceServerUrl => GetSetting("Elteza.Plugins.Url.IntegrationServicesServer");

        /// <summary>
        /// Gets the URL to the integration services web socket.
        /// </summary>
        public static string IntegrationServicesServerWebSocketUrl => GetSetting("Elteza.Plugins.Url.IntegrationServicesServerWebSocket");

        /// <summary>
        /// Gets the URL to the authentication service.
        /// </summary>
        public static string AuthenticationUrl => GetSetting("Elteza.Plugins.Url.Authentication");

        /// <summary>
        /// Gets the 'authorize' endpoint.
        /// </summary>
        public static string Authorize => GetSetting("Elteza.Plugins.Login.Authorize");

        /// <summary>
        /// Gets the 'tokens' endpoint.
        /// </summary>
        public static string Tokens => GetSetting("Elteza.Plugins.Login.Tokens");

        /// <summary>
        /// Gets the 'logout' endpoint.
        /// </summary>
        public static string Logout => GetSetting("Elteza.Plugins.Login.Logout");

        /// <summary>
        /// Gets the client id.
        /// </summary>
        public static string ClientId => GetSetting("Elteza.Plugins.Login.ClientId");

        /// <summary>
        /// Gets redirect url.
        /// </summary>
        public static string RedirectUrl => GetSetting("Elteza.Plugins.Login.RedirectUrl");

        /// <summary>
        /// Gets the time span after which the client decides that the SignalR (WebSocket) server isn't going to send a handshake response.
        /// </summary>
        /// <returns>A timespan; or null if the configuration value is invalid.</returns>
        public static TimeSpan? WebSocketHandshakeTimeout => TimeSpan.TryParse(GetSetting("Elteza.Plugins.Websocket.Signalr.HandshakeTimeout"), out TimeSpan value) ? value : null as TimeSpan?;

        /// <summary>
        /// Gets the maximum amount of time that a SignalR connection can be inactive for before being considered lost.
        /// </summary>
        /// <returns>A timespan; or null if the configuration value is invalid.</returns>
        public static TimeSpan? WebSocketConnectionTimeout => TimeSpan.TryParse(GetSetting("Elteza.Plugins.Websocket.Signalr.ConnectionTimeout"), out TimeSpan value) ? value : null as TimeSpan?;

        /// <summary>
        /// Gets the maximum amount of time between sent messages.
        /// </summary>
        /// <returns>A timespan; or null if the configuration value is invalid.</returns>
        public static TimeSpan? WebSocketKeepAliveInterval => TimeSpan.TryParse(GetSetting("Elteza.Plugins.Websocket.Signalr.KeepAliveInterval"), out TimeSpan value) ? value : null as TimeSpan?;

        /// <summary>
        /// Every setting goes through this lookup, so the bool and TimeSpan properties above never
        /// see a null; a missing key throws here before TryParse runs, which means the null results
        /// those properties document come only from a present but unparsable value.
        /// </summary>
        private static string GetSetting(string key)
        {
            // The configuration file is reopened on every property read, so edits to the file are
            // picked up without a restart. PluginAssemblyLocation must be set before the first
            // read, because the file is resolved from that assembly path.
            var value = ConfigurationManager.OpenExeConfiguration(PluginAssemblyLocation).AppSettings.Settings?[key]?.Value;

            // An empty value counts as missing, so a key written with value="" fails the same way
            // as an absent key.
            if (string.IsNullOrEmpty(value))
            {
                // The exception names the key, so the log shows which entry in the add-in's
                // configuration file has to be added.
                throw new ArgumentException($"Missing required configuration value for key '{key}'.");
            }

            return value;
        }
    }
}
