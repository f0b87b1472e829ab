using Plugins.Common.Models;

namespace AstorBase.Model
{
    /// <summary>
    /// The anchor-database updater's session: the host's UI language and version and the
    /// signed-in user, beside the installed versions and languages found on the machine.
    /// </summary>
    class UpdaterSession : UpdaterModel
    {
        public UpdaterSession()
        {
        }

        public UpdaterSession(string uiLanguage)
        {
            UILanguage = uiLanguage;
        }

        public UpdaterSession(string uiLanguage, string revitVersion, AuthenticationData authenticationData) : this(uiLanguage)
        {
            RevitVersion = revitVersion;
            AuthenticationData = authenticationData;
            UserName = authenticationData?.Username ?? string.Empty;
        }

        public string UILanguage { get; set; }
        public string RevitVersion { get; set; }
        public AuthenticationData AuthenticationData { get; set; }
    }
}
