namespace Revit.Plugin
{
    /// <summary>
    /// The add-in's fixed strings: the designs pane, file locations beside the DLL, log messages and
    /// the translation keys of the ribbon.
    /// </summary>
    public static class PluginLanguageConstants
    {
        public const string DockablePaneGUIDConstant = "6f1c2a4e-5b7d-4e8a-9c3f-2d1b0a9e8f71";
        public const string DockablePaneTitleConstant = "Available designs";
        public const string PanelAlreadyRegisteredConstant = "The designs pane is already registered.";
        public const string DockablePaneNotRegisteredConstant = "The designs pane is not registered.";

        /// <summary>Appended to the DLL's full path: the Serilog settings file beside the DLL.</summary>
        public const string AppconfigJsonConstant = ".serilog.config";
        /// <summary>Appended to the DLL's folder.</summary>
        public const string TransalationsPathConstant = "/Translations";
        /// <summary>The host's process name, without ".exe".</summary>
        public const string RevitLanguageConstant = "Revit";
        public const string DLL = ".dll";
        public const string DllLanguageConstant = ".dll";

        public const string UnexpectedErrorConstant = "FAILED!!! Message: {0}, Method: {1}, program line number: {2}";
        public const string UnableToRegisterPanelErrorConstant = "Unable to register the designs pane. Message: {0}, Method: {1}, program line number: {2}";
        public const string RibbonPanelCreationErrorConstant = "Unable to create the ribbon. Message: {0}, Method: {1}, program line number: {2}";
        public const string ApplicationTerminatingConstant = " The application is terminating.";
        public const string UnexpectedUnhandledExceptionConstant = "An unexpected unhandled exception occurred.";
        public const string CannotLoadAssemblyConstant = "Cannot load assembly ";
        public const string UsingPathConstant = " using path ";
        public const string EnsurePackageExistConstant = ". Make sure the file is installed with the add-in.";
        public const string LoadedAssemblyConstant = "Loaded assembly ";
        public const string FromConstant = " from ";

        public const string TabNameLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Tab";
        public const string AddinLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Panel.Addin";
        public const string LegendLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Panel.Legend";
        public const string LoginLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Button.Login";
        public const string LogoutLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Button.Logout";
        public const string AvailableDesignsLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Button.AvailableDesigns";
        public const string UpdateDatabaseLanguageConstant = "Elteza.Plugins.Revit.Ribbon.Button.UpdateDatabase";
        public const string AppLanguageConstant = "Elteza.Plugins.Revit.Label.App";
        public const string UserNameLanguageConstant = "Elteza.Plugins.Revit.Label.Username";
        public const string ProfisEngineeringLanguageConstant = "Elteza.Plugins.Revit.Label.Website";
        /// <summary>Format of the version label: the app's name, then the assembly version.</summary>
        public const string VersionInfoLanguageConstant = "{0} {1}";
        public const string EmptyString = "";
        public const string ProfisEngineeringLinkConstant = Constants.ProfisEngineeringUrl;
        public const string VersionLanguageConstant = Constants.Labels.Version;
        public const string UserInformationLanguageConstant = Constants.Labels.UserName;
        public const string WebsiteLanguageConstant = Constants.Labels.Website;
        /// <summary>The anchor pattern mappings, beside the DLL.</summary>
        public const string PatternMappingsFileConstant = "PatternMappings.json";
        public const string DesignFileFilterConstant = "Design files (*.xml)|*.xml|All files (*.*)|*.*";
        public const string SelectTaskDialogMainContentLanguageConstant = "Select a structural column, framing or foundation";
    }
}
