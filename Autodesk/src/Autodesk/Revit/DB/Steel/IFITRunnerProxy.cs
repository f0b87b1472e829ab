/*
 * Presents an IFITRunnerNativeWrapper as an IFITRunner that can be disposed: the internal
 * constructor stores the wrapper, and disposal passes down to it. Dispose() goes through
 * Dispose(true) and ReleaseUnmanagedResources(true) to IFITRunnerNativeWrapper.Dispose, while the
 * disposing-false path leaves the wrapper untouched.
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.Proxy.DB;
    using Autodesk.Revit.Proxy.DB.Steel;
    using System;
    using System.Runtime.InteropServices;

    internal partial class IFITRunnerProxy : IFITRunner, IDisposable
    {
        private IFITRunnerNativeWrapper m_proxy;

        internal IFITRunnerProxy(object pNativeWrapper)
        {
            // An as-cast, so any other argument type leaves m_proxy null;
            // ReleaseUnmanagedResources checks for that before disposing.
            this.m_proxy = pNativeWrapper as IFITRunnerNativeWrapper;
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
            if (disposing && (this.m_proxy != null))
            {
                this.m_proxy.Dispose();
            }
            // Keeps this proxy reachable until the release work above has finished.
            GC.KeepAlive(this);
        }

        internal IFITRunnerNativeWrapper getProxy()
        {
            return this.m_proxy;
        }

        /// <summary>
        /// Returns the same native wrapper as getProxy.
        /// </summary>
        internal IFITRunnerNativeWrapper getProxyAsIFITRunnerBase()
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
