/*
 * Runs an authorization-code login inside the embedded LoginBrowser and reports the outcome
 * through LoginStateChanged. Setup reads the settings, builds a login URL carrying a freshly
 * generated State value and navigates to it. LoginBrowser_Navigated then watches each page the
 * browser reaches. The callback URL triggers the token exchange, which stores the result in
 * AuthenticationService and raises LoggedIn; a submit URL reports LoggingIn; the logout URL
 * reports LoggedOut and reloads the login page. Failures go through LoginControlErrorOccurred,
 * which the control also handles itself; TryAgain_Click restarts from Setup.
 */
using Plugins.Common;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Plugins.Common.Models;
using Plugins.Controls.Enums;
using Plugins.Controls.Events;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace Plugins.Controls.Controls
{
    /// <summary>
    /// Interaction logic for LoginControl.xaml
    /// </summary>
    public partial class LoginControl : UserControl, INotifyPropertyChanged
    {
        private bool errorOccurred;
        private LoginState loginState;
        private string authenticationUrl;
        private string authorize;
        private string tokenBaseUrl;
        private string logout;
        private string clientId;
        private string redirectUrl;
        /// <summary>
        /// Holds the state value sent in the most recent login URL, which the callback must echo
        /// back. Every CreateLoginUrl call replaces it, so a callback answering an earlier URL
        /// fails the comparison.
        /// </summary>
        private string state;

        public LoginControl(IAuthenticationService authenticationService, ILoginService loginService, ILocalizationService localizationService)
        {
            InitializeComponent();

            AuthenticationService = authenticationService;
            LoginService = loginService;
            LocalizationService = localizationService;

            // The control subscribes to its own error event so that every raised error sets
            // ErrorOccurred and drops to LoggedOut, whatever other subscribers do. The state check
            // avoids raising LoginStateChanged again when already logged out.
            LoginControlErrorOccurred += (o, e) =>
            {
                ErrorOccurred = true;

                if (LoginState != LoginState.LoggedOut)
                {
                    ChangeLoginState(LoginState.LoggedOut);
                }
            };

            // Runs here so the browser starts loading the login page as soon as the control is
            // built.
            Setup();
        }

        public event EventHandler<LoginStateChangedEventArgs> LoginStateChanged;

        public event EventHandler<LoginControlErrorOccurredEventArgs> LoginControlErrorOccurred;

        /// <summary>
        /// Starts with an empty delegate, so invoking it needs no subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        /// <summary>
        /// Gets a value indicating whether an error occurred in the login control.
        /// </summary>
        public bool ErrorOccurred
        {
            get => errorOccurred;

            private set
            {
                // Change notification is raised only for a real change; the string-backed
                // properties below follow the same pattern with ordinal comparison.
                if (errorOccurred == value)
                {
                    return;
                }

                errorOccurred = value;
                OnPropertyChanged(PropertyChangedArgs.ErrorOccurred);
            }
        }

        /// <summary>
        /// Gets the error text.
        /// </summary>
        public string ErrorText => LocalizationService.GetLocalizedString("Elteza.Plugins.Controls.LoginControl.Error.TryAgain.Content");

        /// <summary>
        /// Gets the try again button text.
        /// </summary>
        public string TryAgainButtonText => LocalizationService.GetLocalizedString("Elteza.Plugins.Common.TryAgain");

        private IAuthenticationService AuthenticationService { get; }
        private ILoginService LoginService { get; }
        private ILocalizationService LocalizationService { get; }

        private LoginState LoginState
        {
            get => loginState;

            set
            {
                if (loginState == value)
                {
                    return;
                }

                loginState = value;
                OnPropertyChanged(PropertyChangedArgs.LoginState);
            }
        }

        private string AuthenticationUrl
        {
            get => authenticationUrl;

            set
            {
                if (string.Equals(authenticationUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                authenticationUrl = value;
                OnPropertyChanged(PropertyChangedArgs.AuthenticationUrl);
            }
        }

        private string Authorize
        {
            get => authorize;

            set
            {
                if (string.Equals(authorize, value, StringComparison.Ordinal))
                {
                    return;
                }

                authorize = value;
                OnPropertyChanged(PropertyChangedArgs.Authorize);
            }
        }

        private string TokenBaseUrl
        {
            get => tokenBaseUrl;

            set
            {
                if (string.Equals(tokenBaseUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                tokenBaseUrl = value;
                OnPropertyChanged(PropertyChangedArgs.TokenBaseUrl);
            }
        }

        private string Logout
        {
            get => logout;

            set
            {
                if (string.Equals(logout, value, StringComparison.Ordinal))
                {
                    return;
                }

                logout = value;
                OnPropertyChanged(PropertyChangedArgs.Logout);
            }
        }

        private string ClientId
        {
            get => clientId;

            set
            {
                if (string.Equals(clientId, value, StringComparison.Ordinal))
                {
                    return;
                }

                clientId = value;
                OnPropertyChanged(PropertyChangedArgs.ClientId);
            }
        }

        private string RedirectUrl
        {
            get => redirectUrl;

            set
            {
                if (string.Equals(redirectUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                redirectUrl = value;
                OnPropertyChanged(PropertyChangedArgs.RedirectUrl);
            }
        }

        private string State
        {
            get => state;

            set
            {
                if (string.Equals(state, value, StringComparison.Ordinal))
                {
                    return;
                }

                state = value;
                OnPropertyChanged(PropertyChangedArgs.State);
            }
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Must be async void to serve as an event handler. ConfigureAwait(true) keeps the
        /// continuation on the UI thread, which HandleLoginCompletedAsync needs because it
        /// navigates LoginBrowser afterwards. Navigations with no Uri are ignored.
        /// </summary>
        private async void LoginBrowser_Navigated(object sender, NavigationEventArgs e)
        {
            if (e.Uri == null)
            {
                return;
            }

            var uriString = e.Uri.OriginalString;
            if (uriString.StartsWith($"{RedirectUrl}/oauth_callback"))
            {
                await HandleLoginCompletedAsync(e.Uri.Query).ConfigureAwait(true);
            }
            else if (uriString.EndsWith("/login/submit"))
            {
                ChangeLoginState(LoginState.LoggingIn);
            }
            else if (uriString.StartsWith($"{RedirectUrl}/logout"))
            {
                HandleLogout();
            }
        }

        /// <summary>
        /// Retrying re-reads all settings and generates a new state value through Setup.
        /// </summary>
        private void TryAgain_Click(object sender, RoutedEventArgs e)
        {
            Setup();
        }

        private void Setup()
        {
            try
            {
                // Cleared first, so a retry hides the error view. If the settings are incomplete,
                // nothing navigates and nothing is raised or logged.
                ErrorOccurred = false;

                if (InitializeRequiredParameters())
                {
                    var uri = new Uri(CreateLoginUrl());

                    LoginBrowser.Navigate(uri);
                }
            }
            catch (Exception e)
            {
                // The logged method name comes from the top frame of the exception's own stack
                // trace, i.e. where it was thrown.
                var stackTrace = new StackTrace(e);
                var stackFrame = stackTrace.GetFrame(0);
                FileLogger.Log($"Login client could not be navigated. {e.Message} in method {stackFrame.GetMethod().Name} on line {stackFrame.GetFileLineNumber()}", LogBase.LogState.Error);
            }
        }

        /// <summary>
        /// Settings are re-read on every call, so a retry picks up changed values. TokenBaseUrl
        /// must be assigned after AuthenticationUrl, because CreateTokenBaseUrl concatenates the
        /// value just stored.
        /// </summary>
        private bool InitializeRequiredParameters()
        {
            AuthenticationUrl = ApplicationSettings.AuthenticationUrl;
            Authorize = ApplicationSettings.Authorize;
            RedirectUrl = ApplicationSettings.RedirectUrl;
            ClientId = ApplicationSettings.ClientId;
            Logout = ApplicationSettings.Logout;
            TokenBaseUrl = CreateTokenBaseUrl();

            if (string.IsNullOrEmpty(AuthenticationUrl) ||
                string.IsNullOrEmpty(Authorize) ||
                string.IsNullOrEmpty(RedirectUrl) ||
                string.IsNullOrEmpty(ClientId) ||
                string.IsNullOrEmpty(Logout) ||
                string.IsNullOrEmpty(TokenBaseUrl))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses the callback query, checks the state and code, exchanges the code for token data,
        /// stores it and reports LoggedIn. Any exception, including one from the login service,
        /// becomes a FailedGettingAccessToken error. The finally block blanks the browser on every
        /// path, including the early returns.
        /// </summary>
        private async Task HandleLoginCompletedAsync(string queryString)
        {
            try
            {
                var query = System.Web.HttpUtility.ParseQueryString(queryString);

                var returnedState = query.Get("state");
                // The comparison ignores case: if "aB3x9" was sent, "AB3X9" passes but "zzzzz"
                // raises AuthenticationStateMismatch. Through the constructor's handler, that
                // error sets ErrorOccurred and changes the state to LoggedOut.
                if (!string.Equals(State, returnedState, StringComparison.InvariantCultureIgnoreCase))
                {
                    LoginControlErrorOccurred?.Invoke(this, new LoginControlErrorOccurredEventArgs(LoginControlError.AuthenticationStateMismatch, "Authentication states do not match."));
                    return;
                }

                var authenticationCode = query.Get("code");
                if (string.IsNullOrEmpty(authenticationCode))
                {
                    LoginControlErrorOccurred?.Invoke(this, new LoginControlErrorOccurredEventArgs(LoginControlError.MissingAuthenticationCode, "Missing authentication code."));
                    return;
                }

                var accessTokenUrl = CreateAccessTokenUrl(authenticationCode);
                var authenticationData = await LoginService.GetAccessTokenAsync(accessTokenUrl).ConfigureAwait(true);

                // Stored before the state change, so LoginStateChanged handlers reacting to
                // LoggedIn can already read the new data.
                AuthenticationService.Data = authenticationData;

                ChangeLoginState(LoginState.LoggedIn);
            }
            catch (Exception e)
            {
                LoginControlErrorOccurred?.Invoke(this, new LoginControlErrorOccurredEventArgs(LoginControlError.FailedGettingAccessToken, e.Message));
            }
            finally
            {
                LoginBrowser.Navigate("about:blank");
            }
        }

        /// <summary>
        /// Reports LoggedOut only if not already in that state. It then points the browser at a new
        /// login URL, which also replaces State.
        /// </summary>
        private void HandleLogout()
        {
            if (LoginState != LoginState.LoggedOut)
            {
                ChangeLoginState(LoginState.LoggedOut);
            }

            var loginUrl = CreateLoginUrl();
            LoginBrowser.Source = new Uri(loginUrl);
        }

        /// <summary>
        /// The property setter suppresses duplicate PropertyChanged notifications, but
        /// LoginStateChanged is raised on every call. Callers therefore check the current state
        /// first when a repeat must be avoided.
        /// </summary>
        private void ChangeLoginState(LoginState newState)
        {
            LoginState = newState;
            LoginStateChanged?.Invoke(this, new LoginStateChangedEventArgs(LoginState));
        }

        private string CreateLoginUrl()
        {
            // A new state value for every login URL; the previous one is discarded here.
            State = GenerateState();
            var formattedUrl = string.Format(
                CultureInfo.InvariantCulture,
                "{0}{1}?client_id={2}&redirect_uri={3}/oauth_callback&response_type=code&scope=HC.Request.AllScopes&state={4}&lang=en-US",
                AuthenticationUrl,
                Authorize,
                ClientId,
                RedirectUrl,
                State);

            // In the designer the browser gets a blank page instead. State has still been
            // regenerated at this point.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                formattedUrl = "about:blank";
            }

            return formattedUrl;
        }

        private string CreateTokenBaseUrl()
        {
            var tokens = ApplicationSettings.Tokens;

            if (string.IsNullOrEmpty(tokens))
            {
                return null;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", AuthenticationUrl, tokens);
        }

        /// <summary>
        /// Appends the query to TokenBaseUrl; with code "abc" this gives TokenBaseUrl +
        /// "?grant_type=authorization_code&amp;code=abc&amp;client_id=…". The redirect_uri is built
        /// the same way as in CreateLoginUrl.
        /// </summary>
        private string CreateAccessTokenUrl(string code)
        {
            var formattedValue = string.Format(
                CultureInfo.InvariantCulture,
                "?grant_type=authorization_code&code={0}&client_id={1}&redirect_uri={2}/oauth_callback",
                code,
                ClientId,
                RedirectUrl);

            return TokenBaseUrl + formattedValue;
        }

        /// <summary>
        /// Builds a 5-character state string from 62 letters and digits, using a cryptographic
        /// random source.
        /// </summary>
        private string GenerateState()
        {
            const string AllowedCharacters = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            // limit = 256 - (256 % 62) = 256 - 8 = 248. Bytes 248 to 255 are drawn again, so each
            // character matches exactly 4 of the 248 accepted byte values and all characters are
            // equally likely.
            var limit = 256 - (256 % AllowedCharacters.Length);
            var buffer = new byte[1];
            var result = string.Empty;
            using (var random = RandomNumberGenerator.Create())
            {
                for (var i = 0; i < 5; i++)
                {
                    do
                    {
                        random.GetBytes(buffer);
                    }
                    while (buffer[0] >= limit);

                    // For example, byte 70 gives 70 % 62 = 8, which is 'I'.
                    result += AllowedCharacters[buffer[0] % AllowedCharacters.Length];
                }
            }

            return result;
        }
    }
}
