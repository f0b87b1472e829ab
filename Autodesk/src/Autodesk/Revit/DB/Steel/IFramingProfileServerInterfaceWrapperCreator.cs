/*
 * Lets objects implementing IFramingProfileServer be wrapped as
 * IFramingProfileServerManagedWrapper: create() builds the creator, its private constructor adds
 * it to MapOfManagedWrapperCreators for typeof(IFramingProfileServer), and the static field holds
 * it.
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.Proxy.DB.Steel;

    internal class IFramingProfileServerInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        private static IFramingProfileServerInterfaceWrapperCreator s_managedWrapperCreator;

        /// <summary>
        /// An explicit static constructor, though empty, keeps the type from being marked
        /// beforefieldinit.
        /// </summary>
        static IFramingProfileServerInterfaceWrapperCreator()
        {
        }

        private IFramingProfileServerInterfaceWrapperCreator()
        {
            MapOfManagedWrapperCreators.add(typeof(IFramingProfileServer), this);
        }

        public static void create()
        {
            s_managedWrapperCreator = new IFramingProfileServerInterfaceWrapperCreator();
        }

        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            IFramingProfileServer server = interfaceObject as IFramingProfileServer;
            if (server != null)
            {
                return new IFramingProfileServerManagedWrapper(server);
            }
            // Reached for null or non-IFramingProfileServer input.
            return null;
        }
    }
}
