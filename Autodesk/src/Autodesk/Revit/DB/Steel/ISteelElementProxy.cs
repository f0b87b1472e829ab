/*
 * Puts an ISteelElementNativeWrapper behind an ISteelElement that can be disposed. The internal
 * constructor stores the native wrapper, getProxy and getProxyAsISteelElementBase hand that same
 * object back, and Dispose() releases it via Dispose(true) and ReleaseUnmanagedResources(true).
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.Proxy.DB.Steel;
    using System;
    using System.Runtime.InteropServices;

    internal partial class ISteelElementProxy : ISteelElement, IDisposable
    {
        private ISteelElementNativeWrapper m_proxy;

        internal ISteelElementProxy(object pNativeWrapper)
        {
            // Null when the argument is not an ISteelElementNativeWrapper, because of the as-cast.
            this.m_proxy = pNativeWrapper as ISteelElementNativeWrapper;
        }

        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            this.ReleaseUnmanagedResources(false);
        }

        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // m_proxy is left set after disposal, so a repeated Dispose disposes the native
            // wrapper again.
            if (disposing && (this.m_proxy != null))
            {
                this.m_proxy.Dispose();
            }
            GC.KeepAlive(this);
        }

        internal ISteelElementNativeWrapper getProxy()
        {
            return this.m_proxy;
        }

        internal ISteelElementNativeWrapper getProxyAsISteelElementBase()
        {
            return this.m_proxy;
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                // No native release happens here; only the keep-alive in ReleaseUnmanagedResources
                // runs.
                this.ReleaseUnmanagedResources(false);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
