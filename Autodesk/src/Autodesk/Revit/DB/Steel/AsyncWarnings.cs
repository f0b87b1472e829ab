/*
 * Gives public code a disposable handle on an AsyncWarningsProxy, which the internal constructor
 * stores and IsValidObject reads. Dispose() runs Dispose(true), which has
 * ReleaseUnmanagedResources(true) dispose the proxy and then suppresses finalization; the
 * disposing-false path leaves the proxy alone.
 */
namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.Proxy.DB.Steel;
    using System;
    using System.Runtime.InteropServices;

    public class AsyncWarnings : IDisposable
    {
        /// <summary>
        /// Assigned with an as-cast, so it is null whenever the constructor receives anything other
        /// than an AsyncWarningsProxy.
        /// </summary>
        internal AsyncWarningsProxy m_proxy;

        internal AsyncWarnings(object proxy)
        {
            this.m_proxy = proxy as AsyncWarningsProxy;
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
            // The proxy is disposed only on the disposing path, and m_proxy is not cleared
            // afterwards, so each later Dispose call reaches m_proxy.Dispose again.
            if (disposing && (this.m_proxy != null))
            {
                this.m_proxy.Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool isValidObject = this.m_proxy.IsValidObject;
                // Keeps this wrapper reachable until the proxy read above has returned.
                GC.KeepAlive(this);
                return isValidObject;
            }
        }

        internal AsyncWarningsProxy getProxy()
        {
            return this.m_proxy;
        }

        internal AsyncWarningsProxy getProxyAsAsyncWarningsProxy()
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
