/*
 * Exposes a managed IHoleDefinitionServer through IHoleDefinitionServerBase; HoleDefinition
 * receives a HoleDefinitionServiceDataProxy, hands a HoleDefinitionServiceData to the managed
 * server and returns its bool, marshalled as one byte.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.DB.ExternalService;
    using Autodesk.Revit.Proxy.DB.Structure;
    using System;
    using System.Runtime.InteropServices;

    internal class IHoleDefinitionServerManagedWrapper : IExternalServerManagedWrapper, IHoleDefinitionServerBase
    {
        internal IHoleDefinitionServerManagedWrapper(IHoleDefinitionServer managedInstance) : base(managedInstance)
        {
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HoleDefinition(HoleDefinitionServiceDataProxy data)
        {
            // Starts null and is filled, if at all, through Module1.jo's ref argument.
            HoleDefinitionServiceData serviceData = null;
            Module1.jo(data, ref serviceData);
            bool flag = this.getManagedIHoleDefinitionServer().HoleDefinition(serviceData);
            GC.KeepAlive(this);
            return flag;
        }

        internal IHoleDefinitionServer getManagedIHoleDefinitionServer()
        {
            // The as-cast gives null if the stored instance is not an IHoleDefinitionServer.
            return (m_managedInstance as IHoleDefinitionServer);
        }
    }
}
