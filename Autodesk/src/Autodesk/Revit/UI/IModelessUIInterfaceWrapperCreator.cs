/*
 * Registers a creator for typeof(IModelessUI) that wraps matching objects in
 * IModelessUIManagedWrapper; create() constructs and registers it and keeps it in a static field.
 */
namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.Proxy.UI;

    internal class IModelessUIInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        /// <summary>
        /// Replaced on each create() call.
        /// </summary>
        private static IModelessUIInterfaceWrapperCreator s_managedWrapperCreator;

        static IModelessUIInterfaceWrapperCreator()
        {
        }

        private IModelessUIInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(IModelessUI), this);
        }

        public static void create()
        {
            s_managedWrapperCreator = new IModelessUIInterfaceWrapperCreator();
        }

        /// <summary>
        /// Returns null when the argument is null or does not implement IModelessUI.
        /// </summary>
        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            IModelessUI iu = interfaceObject as IModelessUI;
            if (iu != null)
            {
                return new IModelessUIManagedWrapper(iu);
            }
            return null;
        }
    }
}
