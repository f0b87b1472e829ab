/*
 * Holds a ModifyConnectionRangesServiceDataProxy for public callers;
 * IModifyConnectionRangesServerManagedWrapper gives an instance to a managed
 * IModifyConnectionRangesServer's ModifyConnectionRanges. IsValidObject reads the proxy's flag,
 * and the Dispose() chain through Dispose(true) and ReleaseUnmanagedResources(true) disposes the
 * proxy, while Destroy reaches the same release directly.
 */
namespace Autodesk.Revit.DB.Structure
{
    using Autodesk.Revit.Proxy.DB.Structure;
    using System;
    using System.Runtime.InteropServices;

    public class ModifyConnectionRangesServiceData : IDisposable
    {
        internal ModifyConnectionRangesServiceDataProxy m_proxy;

        internal ModifyConnectionRangesServiceData(object proxy)
        {
            // The as-cast leaves m_proxy null for any other argument type.
            this.m_proxy = proxy as ModifyConnectionRangesServiceDataProxy;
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
            // Because m_proxy is not reset, a second Dispose call disposes the same proxy a second
            // time.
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
                // Holds this wrapper reachable until the proxy property has been read.
                GC.KeepAlive(this);
                return isValidObject;
            }
        }

        internal ModifyConnectionRangesServiceDataProxy getProxy()
        {
            return this.m_proxy;
        }

        /// <summary>
        /// Returns the same field as getProxy.
        /// </summary>
        internal ModifyConnectionRangesServiceDataProxy getProxyAsModifyConnectionRangesServiceDataProxy()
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
                // With disposing false, nothing is released but the keep-alive.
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
