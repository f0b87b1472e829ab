/*
 * Wraps a SteelElementGeometryDataProxy and exposes its validity. The proxy is released only
 * through Dispose(). The finalizer runs the same path with disposing false, which leaves the proxy
 * alone. Both getters return the same proxy field.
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
    public partial class SteelElementGeometryData : IDisposable
    {
        internal SteelElementGeometryDataProxy m_proxy;
        internal SteelElementGeometryData(object proxy)
        {
            // The as cast gives null when the object is not a SteelElementGeometryDataProxy.
            m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryDataProxy;
        }

        ~SteelElementGeometryData()
        {
            Dispose(false);
        }
        protected virtual void ReleaseUnmanagedResources(bool disposing)
        {
            if (disposing)
            {
                m_proxy?.Dispose();
            }

            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            get
            {
                // Reads straight from the proxy, so this throws NullReferenceException if the
                // constructor received an object of another type.
                bool _lRetVal = m_proxy.IsValidObject;
                GC.KeepAlive(this);
                return _lRetVal;
            }
        }

        internal SteelElementGeometryDataProxy getProxy()
        {
            return m_proxy;
        }
        internal SteelElementGeometryDataProxy getProxyAsSteelElementGeometryDataProxy()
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
