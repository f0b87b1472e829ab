/*
 * Makes IModifyConnectionRangesServer objects wrappable as
 * IModifyConnectionRangesServerManagedWrapper: create() builds the creator, its constructor
 * registers it for typeof(IModifyConnectionRangesServer), and the static field holds it. Calling
 * create() again builds and registers another instance.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.Proxy.DB.Structure;

    internal class IModifyConnectionRangesServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        /// <summary>
        /// Holds the instance from the latest create() call.
        /// </summary>
        private static IModifyConnectionRangesServerInterfaceWrapperCreator s_managedWrapperCreator;

        static IModifyConnectionRangesServerInterfaceWrapperCreator()
        {
        }

        private IModifyConnectionRangesServerInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(IModifyConnectionRangesServer), this);
        }

        public static void create()
        {
            s_managedWrapperCreator = new IModifyConnectionRangesServerInterfaceWrapperCreator();
        }

        /// <summary>
        /// Each match produces a fresh wrapper; anything else, null included, produces null.
        /// </summary>
        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            IModifyConnectionRangesServer server = interfaceObject as IModifyConnectionRangesServer;
            if (server != null)
            {
                return new IModifyConnectionRangesServerManagedWrapper(server);
            }
            return null;
        }
    }
}
