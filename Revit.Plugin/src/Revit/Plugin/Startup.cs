/*
 * Revit external application that sets up the plugin. The constructor starts the file logger.
 * OnStartup then builds a Serilog logger and initializes IoC with it, loads translations for the
 * Revit UI language, installs process-wide exception and assembly-resolve handlers, registers the
 * designs pane, hooks host events, records the Revit version and starts PluginBootstrap. After
 * that it creates the anchor catalog for that version and language. The order matters: services
 * are resolved from IoC right after it is initialized, and localization must be ready before any
 * labels are requested. OnShutdown starts a logout when the host process is reported as turned
 * off.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Events;
using Plugins.Common.Interfaces;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Plugins.Common.Utility;
using Plugins.Infrastructure;
using Plugins.Infrastructure.Localization;
using Plugins.Infrastructure.Services;
using Revit.Plugin.Register;
using Revit.Plugin.RevitUtils;
using Serilog;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Autodesk.Revit.ApplicationServices;
using Revit.Plugin.Extensions;

namespace Revit.Plugin
{
    public class Startup : IExternalApplication
    {
        private UIControlledApplication _controlledApp;
        private UIControlledApplication ControlledApp {
            get { return _controlledApp; }
            set { _controlledApp = value; }
        }
        /// <summary>
        /// Recomputed on each access from the location of this assembly; used to find translations
        /// and dependency DLLs next to the plugin.
        /// </summary>
        private string _assemblyDirectory => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        public Startup() {
            try
            {
                // Failures are caught so the host can still create the application; the error goes
                // through the static FileLogger.Log.
                new FileLogger();
             } catch (Exception ex)
            {
                StackFrame frame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.UnexpectedErrorConstant, ex.Message, frame.GetMethod().Name, frame.GetFileLineNumber()),
                    Plugins.Common.Log.LogBase.LogState.Error);
            }
        }

        public Result OnStartup(UIControlledApplication application) {
            // Must be set before InitializeApp, because translation loading and the version parse
            // read the host application from this property.
            ControlledApp = application;
            InitializeApp(application);

            // The catalog is a static assigned after all other initialization; it receives the
            // Revit version string and the culture name of the Revit UI language.
            BaseplateAnchorBuilder.catalog = new AnchorManager(application.ControlledApplication.VersionNumber,
                                           application.ControlledApplication.Language.ToCultureInfo().TextInfo.CultureName.ToString());

            return Result.Succeeded;
        }

        /// <summary>
        /// Performs logout if app is turned off.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application) {
            if (ProcessUtils.IsAppTurnedOff(PluginLanguageConstants.RevitLanguageConstant)) {
                // LogoutAsync is not awaited, so OnShutdown returns at once; a null token is
                // passed when no authentication data is set.
                IoC.Get<ILoginService>().LogoutAsync(IoC.Get<IAuthenticationService>().Data?.AccessToken);
            }

            return Result.Succeeded;
        }

        private void InitializeApp(UIControlledApplication application)
        {
            ILogger logger = InitializeLogger();

            // Every later IoC.Get depends on this call, including those in InitializeTranslations.
            IoC.Initialize(logger);

            InitializeTranslations();
            InitializeState(logger);
            DockableRegister.RegisterDockablePane(application);

            // Each view activation hides the designs pane, which in turn raises the visibility
            // event that refreshes the ribbon.
            application.ViewActivated += OnViewTypeActivated;
            application.DockableFrameVisibilityChanged += DockableRegister.OnPaneVisibilityChanged;
            // The host version string is parsed as an integer; a non-numeric value would throw
            // FormatException here and stop the rest of startup.
            RevitVersionState.RevitVersion = int.Parse(ControlledApp.ControlledApplication.VersionNumber);
            PluginBootstrap.Initialize(ControlledApp);
        }

        private void OnViewTypeActivated(object sender, ViewActivatedEventArgs e)
        {
            DockableRegister.HidePane();
        }

        private ILogger InitializeLogger()
        {
            // The config file name is the full DLL path plus a constant suffix, so the file must
            // sit beside the DLL and share its name as a prefix.
            var configPath = Assembly.GetExecutingAssembly().Location + PluginLanguageConstants.AppconfigJsonConstant;

            ILogger logger = new Serilog.LoggerConfiguration()
                .ReadFrom.AppSettings(filePath: configPath)
                .CreateLogger();
            
            return logger;
        }

        private void InitializeState(ILogger logger)
        {
            // These handlers stay attached for the life of the process and capture this logger.
            AppDomain.CurrentDomain.UnhandledException += (s, e) => { LogUnhandledException(e, logger); };            
            TaskScheduler.UnobservedTaskException += (s, e) => { LogUnobservedTaskException(e, logger); };            
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) => { return AssemblyResolver(e, logger); };
        }

        private void LogUnobservedTaskException(UnobservedTaskExceptionEventArgs e, ILogger logger)
        {
            logger.Error(e.Exception, e.Exception.Message);
            // Marking the exception as observed stops the runtime from treating it as unobserved
            // once it has been logged.
            e.SetObserved();
        }

        private void LogUnhandledException(UnhandledExceptionEventArgs args, ILogger logger)
        {
            var exception = args.ExceptionObject as Exception;
            // When the process is terminating, a terminating notice is appended to the message; a
            // non-Exception object gets a generic message and a null exception.
            var terminatingStr = args.IsTerminating ? PluginLanguageConstants.ApplicationTerminatingConstant : string.Empty;
            var message = exception?.Message ?? PluginLanguageConstants.UnexpectedUnhandledExceptionConstant;

            logger.Error(exception, message + terminatingStr);
        }

        private Assembly AssemblyResolver(ResolveEventArgs args, ILogger logger)
        {
            // Name keeps only the simple assembly name, without version, culture or key.
            var assemblyName = new AssemblyName(args.Name).Name;
            if (string.Equals(Path.GetExtension(assemblyName), PluginLanguageConstants.DllLanguageConstant,
                System.StringComparison.InvariantCultureIgnoreCase))
            {
                // if it's an assembly name with dll extension
                return null;
            }

            // Only the plugin's own folder is searched; for example, a request for "Foo" checks
            // the plugin directory for Foo with the DLL suffix appended.
            var assemblyPath = Path.Combine(_assemblyDirectory, assemblyName + PluginLanguageConstants.DLL);

            if (!File.Exists(assemblyPath))
            {
                logger.Error(PluginLanguageConstants.CannotLoadAssemblyConstant + args.Name + PluginLanguageConstants.UsingPathConstant + assemblyPath +
                    PluginLanguageConstants.EnsurePackageExistConstant);
                return null;
            }

            // LoadFrom loads the file from the path, and returning it lets the runtime complete
            // the failed resolution with this assembly.
            var assembly = Assembly.LoadFrom(assemblyPath);
            logger.Information(PluginLanguageConstants.LoadedAssemblyConstant + args.Name + PluginLanguageConstants.FromConstant + assemblyPath);
            return assembly;
        }
        
        private void InitializeTranslations()
        {
            try
            {
                // Plain concatenation, so the path constant must begin with a directory separator.
                var translationsPath = _assemblyDirectory + PluginLanguageConstants.TransalationsPathConstant;
                ITranslationsParser translationsParser = IoC.Get<ITranslationsParser>();
                var languageTranslations = translationsParser.Parse(translationsPath);

                ILocalizationService localizationService = IoC.Get<ILocalizationService>();
                // The Revit UI language selects the translation set. Any failure here is logged,
                // and startup continues without stopping.
                localizationService.Initialize(languageTranslations, ControlledApp.ControlledApplication.Language.ToCultureInfo());
            }
            catch (Exception ex)
            {
                StackFrame frame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.UnexpectedErrorConstant, ex.Message, frame.GetMethod().Name, frame.GetFileLineNumber()),
                    Plugins.Common.Log.LogBase.LogState.Error);
            }
        }
    }
}
