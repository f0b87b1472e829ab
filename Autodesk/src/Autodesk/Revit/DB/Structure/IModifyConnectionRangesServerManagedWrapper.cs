/*
 * Bridges a managed IModifyConnectionRangesServer to IModifyConnectionRangesServerBase.
 * ModifyConnectionRanges passes the incoming proxy and a ref variable to Module1.jq, forwards that
 * variable to the managed server, and returns the server's bool as a one-byte value.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.DB.ExternalService;
    using Autodesk.Revit.Proxy.DB.Structure;
    using System;
    using System.Runtime.InteropServices;

    internal class IModifyConnectionRangesServerManagedWrapper : IExternalServerManagedWrapper, IModifyConnectionRangesServerBase
    {
        internal IModifyConnectionRangesServerManagedWrapper(IModifyConnectionRangesServer managedInstance) : base(managedInstance)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ModifyConnectionRanges(ModifyConnectionRangesServiceDataProxy data)
        {
            ModifyConnectionRangesServiceData serviceData = null;
            Module1.jq(data, ref serviceData);
            bool flag = this.getManagedIModifyConnectionRangesServer().ModifyConnectionRanges(serviceData);
            GC.KeepAlive(this);
            return flag;
        }

        internal IModifyConnectionRangesServer getManagedIModifyConnectionRangesServer()
        {
            // An as-cast, so this returns null when the held instance is not an
            // IModifyConnectionRangesServer.
            return (m_managedInstance as IModifyConnectionRangesServer);
        }
    }
}
