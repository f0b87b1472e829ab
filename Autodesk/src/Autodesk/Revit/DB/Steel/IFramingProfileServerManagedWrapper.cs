/*
 * Wraps a managed IFramingProfileServer as an IFramingProfileServerBase, so a FramingProfileUpdate
 * call carrying a FramingProfileServiceDataProxy reaches the managed server with a
 * FramingProfileServiceData, and the server's bool comes back.
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.DB.ExternalService;
    using Autodesk.Revit.Proxy.DB.Steel;
    using System;
    using System.Runtime.InteropServices;

    internal class IFramingProfileServerManagedWrapper : IExternalServerManagedWrapper, IFramingProfileServerBase
    {
        internal IFramingProfileServerManagedWrapper(IFramingProfileServer managedInstance) : base(managedInstance)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool FramingProfileUpdate(FramingProfileServiceDataProxy data)
        {
            // Stays null unless Module1.jn fills it through the ref argument; the managed server
            // gets whatever value is there.
            FramingProfileServiceData serviceData = null;
            Module1.jn(data, ref serviceData);
            bool flag = this.getManagedIFramingProfileServer().FramingProfileUpdate(serviceData);
            GC.KeepAlive(this);
            return flag;
        }

        internal IFramingProfileServer getManagedIFramingProfileServer()
        {
            return (m_managedInstance as IFramingProfileServer);
        }
    }
}
