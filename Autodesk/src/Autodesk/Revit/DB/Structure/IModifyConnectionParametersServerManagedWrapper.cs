/*
 * Adapts a managed IModifyConnectionParametersServer to IModifyConnectionParametersServerBase:
 * ModifyConnectionParameters takes the proxy data, hands a ModifyConnectionParametersServiceData
 * to the managed server and returns the server's bool.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.DB.ExternalService;
    using Autodesk.Revit.Proxy.DB.Structure;
    using System;
    using System.Runtime.InteropServices;

    internal class IModifyConnectionParametersServerManagedWrapper : IExternalServerManagedWrapper, IModifyConnectionParametersServerBase
    {
        internal IModifyConnectionParametersServerManagedWrapper(IModifyConnectionParametersServer managedInstance) : base(managedInstance)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool ModifyConnectionParameters(ModifyConnectionParametersServiceDataProxy data)
        {
            // Begins null; Module1.jp receives data and this variable by reference, and the
            // managed server gets the variable's value afterwards.
            ModifyConnectionParametersServiceData serviceData = null;
            Module1.jp(data, ref serviceData);
            bool flag = this.getManagedIModifyConnectionParametersServer().ModifyConnectionParameters(serviceData);
            // Keeps this wrapper reachable until the managed call has returned.
            GC.KeepAlive(this);
            return flag;
        }

        internal IModifyConnectionParametersServer getManagedIModifyConnectionParametersServer()
        {
            return (m_managedInstance as IModifyConnectionParametersServer);
        }
    }
}
