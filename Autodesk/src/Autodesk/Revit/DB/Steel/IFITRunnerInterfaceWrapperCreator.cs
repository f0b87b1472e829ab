/*
 * Registers, under typeof(IFITRunner), a creator that wraps managed IFITRunner objects in
 * IFITRunnerManagedWrapper; create() constructs the creator, whose constructor does the
 * registration, and parks it in a static field.
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.Proxy.DB.Steel;

    internal class IFITRunnerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        private static IFITRunnerInterfaceWrapperCreator s_managedWrapperCreator;

        static IFITRunnerInterfaceWrapperCreator()
        {
        }

        private IFITRunnerInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(IFITRunner), this);
        }

        public static void create()
        {
            s_managedWrapperCreator = new IFITRunnerInterfaceWrapperCreator();
        }

        /// <summary>
        /// Gives null for a null argument or any object not implementing IFITRunner.
        /// </summary>
        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            IFITRunner runner = interfaceObject as IFITRunner;
            if (runner != null)
            {
                return new IFITRunnerManagedWrapper(runner);
            }
            return null;
        }
    }
}
