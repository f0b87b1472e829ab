/*
 * Adapts a managed IModelessUI to IModelessUIBase, forwarding SelectionChanged and AccessGranted
 * to it with no arguments and keeping the wrapper alive until each forwarded call returns.
 */
namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.Proxy.UI;
    using System;

    internal class IModelessUIManagedWrapper : IModelessUIBase
    {
        protected IModelessUI m_managedInstance;

        /// <summary>
        /// Stored as given; both forwarding methods call through it.
        /// </summary>
        internal IModelessUIManagedWrapper(IModelessUI managedInstance)
        {
            this.m_managedInstance = managedInstance;
        }

        public virtual void SelectionChanged()
        {
            this.m_managedInstance.SelectionChanged();
            GC.KeepAlive(this);
        }

        public virtual void AccessGranted()
        {
            this.m_managedInstance.AccessGranted();
            GC.KeepAlive(this);
        }

        internal IModelessUI getManagedIModelessUI()
        {
            return this.m_managedInstance;
        }
    }
}
