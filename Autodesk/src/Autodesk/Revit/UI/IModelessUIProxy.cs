/*
 * Wraps an IModelessUINativeWrapper as a disposable IModelessUI. The internal constructor stores
 * the native wrapper, both getters return it, and Dispose() runs Dispose(true), whose
 * ReleaseUnmanagedResources(true) disposes the native wrapper before finalization is suppressed;
 * the disposing-false path only keeps the object alive.
 */
namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.Proxy.UI;
    using System;
    using System.Runtime.InteropServices;

    internal partial class IModelessUIProxy : IModelessUI, IDisposable
    {
        private IModelessUINativeWrapper m_proxy;

        internal IModelessUIProxy(object pNativeWrapper)
        {
            // Any argument that is not an IModelessUINativeWrapper leaves m_proxy null, which
            // ReleaseUnmanagedResources allows for.
            this.m_proxy = pNativeWrapper as IModelessUINativeWrapper;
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
            // Dispose leaves m_proxy set, so calling it twice disposes the native wrapper twice.
            if (disposing && (this.m_proxy != null))
            {
                this.m_proxy.Dispose();
            }
            GC.KeepAlive(this);
        }

        internal IModelessUINativeWrapper getProxy()
        {
            return this.m_proxy;
        }

        internal IModelessUINativeWrapper getProxyAsIModelessUIBase()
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
                // The native wrapper is not disposed on this path.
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
