/*
 * Keeps the ribbon buttons in step with the login state and with whether the designs pane is open.
 * SetActiveUser stores the user name and then calls Update. Update writes the stored name into the
 * legend entry, then relabels and enables the buttons depending on whether the authentication
 * service holds login data. AvailableDesignsWindowOpen is static and is set by the pane visibility
 * handler before it calls Update. The RibbonManager passed in must already have created its
 * buttons, because every update dereferences them.
 */
using System.Windows;
using Autodesk.Revit.UI;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Plugins.Infrastructure;
using Revit.Plugin.RevitUtils;

namespace Revit.Plugin
{
    public class PluginStateController
    {
        private readonly RibbonManager _ribbonManager;
        public static bool PluginCommandInProgress;
        /// <summary>
        /// While this is true, an authenticated user gets the login and designs buttons disabled,
        /// so neither can be used while the pane is shown.
        /// </summary>
        public static bool AvailableDesignsWindowOpen { get; set; } = false;
        /// <summary>
        /// Null until SetActiveUser runs; Update passes it to the ribbon unchanged.
        /// </summary>
        private string _currentUser;

        public PluginStateController(RibbonManager ribbonManager) {
            _ribbonManager = ribbonManager;
        }

        private RibbonManager GetRibbonManager() { 
            return _ribbonManager;
        }

        private string GetCurrentUser() {
            return _currentUser;
        }

        private void SetCurrentUserInternal(string userName) { 
            _currentUser = userName;
        }

       private ILocalizationService GetLocalizationService() {
            ILocalizationService localizationService = IoC.Get<ILocalizationService>();
            return localizationService;
        }

        public void SetActiveUser(string userName) {
            SetCurrentUserInternal(userName);
            Update();
        }

        public void Update()
        {
            UpdateRibbonState();
            UpdateButtonsState();
        }

        /// <summary>
        /// Updates the RibbonPanel state with new data
        /// </summary>
        private void UpdateRibbonState()
        {
            GetRibbonManager().SetCurrentUser(GetCurrentUser());
        }

        private void UpdateButtonsState()
        {
            // The authentication service is resolved on every call, so the result follows the
            // current login data rather than a cached flag.
            if (IoC.Get<IAuthenticationService>().IsAuthenticationDataSet())
            {
                GetRibbonManager().LoginButton.ItemText = GetLocalizationService().GetLocalizedString(PluginLanguageConstants.LogoutLanguageConstant);
                GetRibbonManager().LoginButton.Enabled = !AvailableDesignsWindowOpen;
                GetRibbonManager().DisplayAvailableDesignsButton.Enabled = !AvailableDesignsWindowOpen;
                // Database updates depend only on login, not on whether the pane is open.
                GetRibbonManager().UpdateDatabaseButton.Enabled = true;
            }
            else
            {
                // The login button is enabled again here, also after the designs window disabled
                // it, so a logged-out user can always log back in.
                GetRibbonManager().LoginButton.ItemText = GetLocalizationService().GetLocalizedString(PluginLanguageConstants.LoginLanguageConstant);
                GetRibbonManager().LoginButton.Enabled = true;
                GetRibbonManager().DisplayAvailableDesignsButton.Enabled = false;
                GetRibbonManager().UpdateDatabaseButton.Enabled = false;
            }
        }
    }
}
