/*
 * Holds a native wrapper object behind ISteelModelCallback and releases it through the standard
 * dispose pattern. Calling Dispose() releases the wrapper and suppresses finalization. The
 * finalizer path leaves the wrapper untouched.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.ExceptionHelper;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Proxies;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB.Steel
{
    internal partial class ISteelModelCallbackProxy : ISteelModelCallback, IDisposable
    {
        private ISteelModelCallbackNativeWrapper m_proxy;
        internal ISteelModelCallbackProxy(object pNativeWrapper)
        {
            // The as cast leaves m_proxy null when the object is not an
            // ISteelModelCallbackNativeWrapper.
            m_proxy = pNativeWrapper as Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackNativeWrapper;
        }

        ~ISteelModelCallbackProxy()
        {
            Dispose(false);
        }
        protected virtual void ReleaseUnmanagedResources(bool disposing)
        {
            // Only an explicit Dispose releases m_proxy. From the finalizer, the wrapper may
            // already have been finalized, so it is not touched.
            if (disposing)
            {
                m_proxy?.Dispose();
            }

            GC.KeepAlive(this);
        }

        internal ISteelModelCallbackNativeWrapper getProxy()
        {
            return m_proxy;
        }
        internal ISteelModelCallbackNativeWrapper getProxyAsISteelModelCallbackBase()
        {
            return m_proxy;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                ReleaseUnmanagedResources(false);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
