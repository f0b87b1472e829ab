/*
 * Builds the plugin's ribbon tab when constructed. A products panel holds the login,
 * available-designs and update-database buttons, and a legend panel holds three stacked, disabled
 * information entries. The three action buttons are exposed so PluginStateController can relabel
 * and enable them, and SetCurrentUser rewrites the username entry. Every label comes from the
 * localization service resolved through IoC, so that service should be initialized before
 * construction. Creation errors are logged and swallowed, which can leave the button properties
 * null.
 */
using Autodesk.Revit.UI;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Revit.Plugin.Commands;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace Revit.Plugin.RevitUtils
{
    /// <summary>
    /// Implements the RibbonManager
    /// Used to interact with UI
    /// </summary>
    public partial class RibbonManager
    {
        // ReSharper disable once PrivateFieldCanBeConvertedToLocalVariable
        private readonly UIControlledApplication _application;
        // ReSharper disable once IdentifierTypo  
        private readonly string _buttonAssemblypath = Assembly.GetExecutingAssembly().Location;
        /// <summary>
        /// The version of this assembly, shown in the legend's version entry.
        /// </summary>
        private readonly Version _currentVersion = typeof(RibbonManager).Assembly.GetName().Version;

        /// <summary>
        /// Construct once per session: a second CreateRibbonTab with the same name throws, and
        /// AddRibbonPanel logs this and leaves every panel uncreated.
        /// </summary>
        public RibbonManager(UIControlledApplication application) {
            _application = application;

            AddRibbonPanel();
        }

        /// <summary>
        /// Set in AddProductsPanel; null if ribbon creation failed before reaching it.
        /// </summary>
        public RibbonButton LoginButton { get; private set; }

        public RibbonButton DisplayAvailableDesignsButton { get; private set; }

        public RibbonButton UpdateDatabaseButton { get; private set; }
        private RibbonPanel _ribbonPanel { get; set; }
        private RibbonPanel _legendPanel { get; set; }
        private RibbonButton _usernameButton { get; set; }

        private ILocalizationService GetLocalizationService() {
            return IoC.Get<ILocalizationService>();
        }

        /// <summary>
        /// The name is localized again on each call, and panels find their tab through it, so it
        /// must return the same text that created the tab.
        /// </summary>
        private string GetTabName() {
            return GetLocalizationService().GetLocalizedString(PluginLanguageConstants.TabNameLanguageConstant);
        }

        /// <summary>
        /// Produces the localized prefix, a space, then the name; for example, a prefix "User:"
        /// with name "x" gives "User: x". A null name leaves the prefix and a trailing space.
        /// Throws if the legend panel was never created.
        /// </summary>
        public void SetCurrentUser(string username) {
            string usernameStr = GetLocalizationService().GetLocalizedString(PluginLanguageConstants.UserNameLanguageConstant);
            _usernameButton.ItemText = usernameStr + " " + username;
        }

        /// <summary>
        /// The tab must exist before the panels, because both panels are attached to it by name.
        /// </summary>
        private void AddRibbonPanel() {
            try
            {
                _application.CreateRibbonTab(GetTabName());

                AddProductsPanel();
                AddLegendPanel();
            }
            catch (Exception ex)
            {
                StackFrame stackFrame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.RibbonPanelCreationErrorConstant, ex.Message, stackFrame.GetMethod().Name, stackFrame.GetFileLineNumber()),
                    Plugins.Common.Log.LogBase.LogState.Error);
            }
        }

        private void AddProductsPanel()
        {
            _ribbonPanel = CreateRibbonPanel(GetLocalizationService().GetLocalizedString(PluginLanguageConstants.AddinLanguageConstant));
            Uri imageUri = RevitHelper.GetImageResourceUri("logout.png");

            // Each button is bound to a command class by its full type name, which Revit uses to
            // run the command on click.
            LoginButton = CreatePushButton(_ribbonPanel, GetLocalizationService().GetLocalizedString(PluginLanguageConstants.LoginLanguageConstant),
                typeof(LoginCommand).FullName, imageUri, null);

            imageUri = RevitHelper.GetImageResourceUri("list.png");
            DisplayAvailableDesignsButton = CreatePushButton(_ribbonPanel, GetLocalizationService().GetLocalizedString(PluginLanguageConstants.AvailableDesignsLanguageConstant),
                typeof(AvailableDesignsCommand).FullName, imageUri, null);
            // Starts disabled; PluginStateController enables it once authentication data is
            // present.
            DisplayAvailableDesignsButton.Enabled = false;

            imageUri = RevitHelper.GetImageResourceUri("download-cloud.png");
            UpdateDatabaseButton = CreatePushButton(_ribbonPanel, GetLocalizationService().GetLocalizedString(PluginLanguageConstants.UpdateDatabaseLanguageConstant),
                typeof(UpdateDatabaseCmd).FullName, imageUri, null);
            UpdateDatabaseButton.Enabled = false;
        }

        private void AddLegendPanel()
        {
            _legendPanel = CreateRibbonPanel(GetLocalizationService().GetLocalizedString(PluginLanguageConstants.LegendLanguageConstant));

            // The text combines the localized application name with the assembly version in the
            // version format constant.
            ButtonData pluginVersionData = CreateButtonData(PluginLanguageConstants.VersionLanguageConstant, 
                string.Format(PluginLanguageConstants.VersionInfoLanguageConstant, GetLocalizationService().GetLocalizedString(PluginLanguageConstants.AppLanguageConstant), _currentVersion));

            // The initial username text is only a placeholder; SetCurrentUser replaces it on every
            // state update.
            ButtonData usernameButtonData = CreateButtonData(PluginLanguageConstants.UserInformationLanguageConstant, GetLocalizationService().GetLocalizedString(PluginLanguageConstants.UserNameLanguageConstant) + PluginLanguageConstants.EmptyString);

            ButtonData websiteButtonData = CreateButtonData(PluginLanguageConstants.WebsiteLanguageConstant, 
                GetLocalizationService().GetLocalizedString(PluginLanguageConstants.ProfisEngineeringLanguageConstant) + PluginLanguageConstants.ProfisEngineeringLinkConstant);
          
            // The returned items follow the argument order, so the cast below depends on the
            // username entry being passed first.
            IList<RibbonItem> stackedButtons = _legendPanel.AddStackedItems(usernameButtonData, pluginVersionData, websiteButtonData);
            
            // Disabled so the entries act as read-only labels; they are bound to NullCommand in
            // any case.
            stackedButtons.ToList().ForEach(button => button.Enabled = false);

            _usernameButton = stackedButtons[0] as RibbonButton; // Represents the username button with dynamic username
        }

        #region Private helper methods
        private RibbonPanel CreateRibbonPanel(string ribbonPanelName) {
            return _application.CreateRibbonPanel(GetTabName(), ribbonPanelName);
        }

        private ButtonData CreateButtonData(string className, string buttonName) {
            // Only the second argument is used, as both the internal name and the visible text.
            // Revit needs unique names within a panel, so two entries with the same text would
            // clash.
            return new PushButtonData(buttonName, buttonName, _buttonAssemblypath, typeof(NullCommand).FullName);
        }

        #endregion
    }
}
