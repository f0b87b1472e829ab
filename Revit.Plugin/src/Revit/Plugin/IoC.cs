using Ninject;
using Serilog;

namespace Revit.Plugin
{
    /// <summary>
    /// The add-in's container, built once at start-up on the bindings of <see cref="RevitPluginModule"/>.
    /// </summary>
    public static class IoC
    {
        private static IKernel _kernel;

        public static void Initialize(ILogger logger)
        {
            _kernel = new StandardKernel(new RevitPluginModule(logger));
        }

        public static T Get<T>()
        {
            return _kernel.Get<T>();
        }
    }
}
