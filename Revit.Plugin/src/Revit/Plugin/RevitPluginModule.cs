/*
 * Ninject bindings for the plugin. The Serilog logger passed in is bound as a constant.
 * Notification, authentication and localization services are singletons, so every resolution
 * shares one login state and one translation set.
 */
using Ninject.Modules;
using Plugins.Common.Interfaces;
using Plugins.Common.Interfaces.Services;
using Plugins.Infrastructure.Localization;
using Plugins.Infrastructure.Services;
using Serilog;

namespace Revit.Plugin
{
    public class RevitPluginModule : NinjectModule
    {
        private readonly ILogger _serilogLogger;

        public RevitPluginModule(ILogger logger)
        {
            _serilogLogger = logger;
        }

        public override void Load()
        {
            Bind<ILogger>().ToConstant(_serilogLogger);

            Bind<INotificationService>().To<NotificationService>().InSingletonScope();
            Bind<IAuthenticationService>().To<AuthenticationService>().InSingletonScope();
            Bind<ILocalizationService>().To<LocalizationService>().InSingletonScope();
            // Transient bindings produce a new instance on each resolution; these types hold no
            // state that needs sharing.
            Bind<IHttpProviderService>().To<HttpProviderService>().InTransientScope();
            Bind<ILoginService>().To<LoginService>().InTransientScope();
            Bind<ITranslationsParser>().To<TranslationParser>().InTransientScope();
        }
    }
}
