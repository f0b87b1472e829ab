/*
 * Adapts a managed IFITRunner to IFITRunnerBase, forwarding Execute to it with the Document that
 * Module1.jl leaves in its ref argument.
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.Proxy.DB;
    using Autodesk.Revit.Proxy.DB.Steel;
    using System;

    internal class IFITRunnerManagedWrapper : IFITRunnerBase
    {
        protected IFITRunner m_managedInstance;

        internal IFITRunnerManagedWrapper(IFITRunner managedInstance)
        {
            this.m_managedInstance = managedInstance;
        }

        public virtual void Execute(DocumentProxy doc, string cmdName, string @params)
        {
            // Starts null and receives its value only through Module1.jl's ref parameter; cmdName
            // and params pass through unchanged.
            Document document = null;
            Module1.jl(doc, ref document);
            this.m_managedInstance.Execute(document, cmdName, @params);
            GC.KeepAlive(this);
        }

        internal IFITRunner getManagedIFITRunner()
        {
            return this.m_managedInstance;
        }
    }
}
