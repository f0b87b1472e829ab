/*
 * Maps typeof(IHoleDefinitionServer) to a creator that wraps such objects in
 * IHoleDefinitionServerManagedWrapper. create() constructs it, the private constructor performs
 * the MapOfManagedWrapperCreators.add registration, and the static field keeps the newest
 * instance.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.Proxy.DB.Structure;

    internal class IHoleDefinitionServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        private static IHoleDefinitionServerInterfaceWrapperCreator s_managedWrapperCreator;

        static IHoleDefinitionServerInterfaceWrapperCreator()
        {
        }

        private IHoleDefinitionServerInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(IHoleDefinitionServer), this);
        }

        public static void create()
        {
            s_managedWrapperCreator = new IHoleDefinitionServerInterfaceWrapperCreator();
        }

        /// <summary>
        /// Returns a new wrapper on each call; null input and objects of other types yield null.
        /// </summary>
        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            IHoleDefinitionServer server = interfaceObject as IHoleDefinitionServer;
            if (server != null)
            {
                return new IHoleDefinitionServerManagedWrapper(server);
            }
            return null;
        }
    }
}
