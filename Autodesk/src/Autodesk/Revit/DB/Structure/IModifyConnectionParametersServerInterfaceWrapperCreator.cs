/*
 * Registers a creator for typeof(IModifyConnectionParametersServer) that wraps matching objects in
 * IModifyConnectionParametersServerManagedWrapper. Registration happens in the private
 * constructor, which only create() calls, and the static field keeps the instance most recently
 * built.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.Proxy.DB.Structure;

    internal class IModifyConnectionParametersServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        private static IModifyConnectionParametersServerInterfaceWrapperCreator s_managedWrapperCreator;

        /// <summary>
        /// Being explicit, this empty static constructor keeps beforefieldinit off the type.
        /// </summary>
        static IModifyConnectionParametersServerInterfaceWrapperCreator()
        {
        }

        private IModifyConnectionParametersServerInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(IModifyConnectionParametersServer), this);
        }

        public static void create()
        {
            s_managedWrapperCreator = new IModifyConnectionParametersServerInterfaceWrapperCreator();
        }

        /// <summary>
        /// A null or non-matching argument gives null rather than a wrapper.
        /// </summary>
        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            IModifyConnectionParametersServer server = interfaceObject as IModifyConnectionParametersServer;
            if (server != null)
            {
                return new IModifyConnectionParametersServerManagedWrapper(server);
            }
            return null;
        }
    }
}
