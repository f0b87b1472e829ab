/*
 * Wraps native proxy objects for the steel and modeless UI APIs in managed classes that share one
 * disposal pattern. Each IDisposable wrapper keeps its proxy in m_proxy, set by an internal
 * constructor that casts an arbitrary object, or, for SteelBeamVoidInterval, by constructors that
 * ask Module1 to build one. Public Dispose calls Dispose(true), which calls
 * ReleaseUnmanagedResources(true) to dispose the proxy, while the false path does nothing beyond
 * GC.KeepAlive. ISteelModelLibraryManagedWrapper and its creator run the other way, letting native
 * code call an add-in's ISteelModelLibrary through converted arguments. SteelProxyElement instead
 * hands its proxy to the Element base.
 */
using Autodesk.Revit.Attributes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Managed handle over a native void-interval proxy; the proxy is released only on explicit
    /// disposal, never from the finalizer path.
    /// </summary>
    public class SteelBeamVoidInterval : IDisposable
    {
        /// <summary>
        /// Null when the internal constructor got an object of another type. Every member reads it
        /// directly, and nothing in this class clears it after disposal, so getProxy still returns
        /// the disposed proxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy m_proxy;
        /// <summary>
        /// A true argument releases the proxy and suppresses finalization; false comes from
        /// finalization and leaves the proxy alone, since it may already be collected.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                // If the proxy's Dispose throws here, the SuppressFinalize call below is skipped
                // and the exception reaches the caller of Dispose.
                this.ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                // With false, ReleaseUnmanagedResources skips the proxy entirely and only keeps
                // this object alive, so this branch releases nothing.
                this.ReleaseUnmanagedResources(false);
            }
        }

        /// <summary>
        /// Dispose(true) already suppresses finalization; the second call is harmless, and
        /// KeepAlive keeps this object reachable until release finishes.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// A proxy of any other type leaves m_proxy null, and IsValidObject would then throw a
        /// NullReferenceException.
        /// </summary>
        internal SteelBeamVoidInterval(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy; }
        /// <summary>
        /// Bounds are passed to native code unchecked here; any validation of min against max
        /// happens in Module1 or beyond.
        /// </summary>
        public SteelBeamVoidInterval(double axialMin, double axialMax, double transYMin, double transYMax, double transZMin, double transZMax)
        {
            // For example, arguments (0, 10, -1, 1, -2, 2) reach Module1 in the same order: the
            // axial pair, then transverse Y, then transverse Z, each as min then max.
            this.m_proxy = Module1.CreateSteelBeamVoidIntervalProxy(axialMin, axialMax, transYMin, transYMax, transZMin, transZMax);
            // Keeps the wrapper alive until the native proxy is stored, so it is not finalized
            // during construction.
            GC.KeepAlive(this);
        }
        public SteelBeamVoidInterval(SteelBeamVoidInterval other)
        {
            // Builds a new native proxy from other, so the two wrappers own separate proxies and
            // can be disposed independently.
            this.m_proxy = Module1.CreateSteelBeamVoidIntervalProxy(other);
            GC.KeepAlive(this);
        }
        /// <summary>
        /// Releases the proxy like Dispose(true) but calls ReleaseUnmanagedResources directly, so
        /// an override of Dispose(bool) in a subclass does not run on this path.
        /// </summary>
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes false, so the proxy is not disposed here; only the GC.KeepAlive in
        /// ReleaseUnmanagedResources runs.
        /// </summary>
        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        /// <summary>
        /// The null check makes disposal tolerate a wrapper built from an unrelated object; calling
        /// it twice disposes the same proxy twice, so that proxy must accept repeated Dispose.
        /// </summary>
        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                // The field is copied to a local before the null check, so the check and the
                // Dispose call use the same reference.
                Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy steelBeamVoidIntervalProxy = this.m_proxy;
                if (steelBeamVoidIntervalProxy != null)
                    ((IDisposable)steelBeamVoidIntervalProxy).Dispose();
            }
            // Runs on both the disposing and non-disposing paths, keeping this wrapper reachable
            // until the release has returned.
            GC.KeepAlive(this);
        }

        /// <summary>
        /// After Dispose the field still refers to the disposed proxy, so the result then depends
        /// on how that proxy answers IsValidObject.
        /// </summary>
        public bool IsValidObject
        {
            // U1 marshals the bool as a single byte, matching the attribute on the bool parameters
            // of Dispose and ReleaseUnmanagedResources.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Reads validity from the native side; false means the underlying native object is
                // gone, and every other member should be treated as unusable.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                // The value is read from the proxy before KeepAlive and returned after it; the int
                // holds 1 for true and 0 for false.
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        /// <summary>
        /// Returns the field with no null or validity check; a wrapper built from an object of
        /// another type gives null.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy getProxy()
        { return this.m_proxy; }
        /// <summary>
        /// Returns exactly what getProxy returns, including null.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy getProxyAsSteelBeamVoidIntervalProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Same ownership rules as SteelBeamVoidInterval: the proxy is freed only on explicit disposal.
    /// </summary>
    public partial class SteelElementGeometryHistoryData : IDisposable
    {
        /// <summary>
        /// The internal constructor sets it by a cast that yields null for any object that is not a
        /// SteelElementGeometryHistoryDataProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy m_proxy;
        /// <summary>
        /// Same two branches as in SteelBeamVoidInterval: true disposes the proxy and suppresses
        /// finalization, false only runs the KeepAlive in ReleaseUnmanagedResources.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.ReleaseUnmanagedResources(false);
            }
        }

        /// <summary>
        /// Calling this a second time disposes the same proxy again, because m_proxy keeps its
        /// reference after the first call.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// The as cast means an unrelated or null argument leaves m_proxy null instead of throwing
        /// here; the failure surfaces at the first IsValidObject read.
        /// </summary>
        internal SteelElementGeometryHistoryData(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy; }
        /// <summary>
        /// Private release that bypasses Dispose(bool), so a subclass override of that method is
        /// not involved here.
        /// </summary>
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        /// <summary>
        /// Only the disposing path touches the proxy; a null proxy is skipped, so disposing a
        /// wrapper built from a mismatched object completes without error.
        /// </summary>
        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy dataProxy = this.m_proxy;
                if (dataProxy != null)
                    ((IDisposable)dataProxy).Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // No value is cached, so each read queries the proxy again.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        /// <summary>
        /// Returns the raw field; after Dispose this is the disposed proxy, not null.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy getProxy()
        { return this.m_proxy; }
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy getProxyAsSteelElementGeometryHistoryDataProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Managed view of a library implemented natively; disposing it releases the native wrapper it
    /// holds.
    /// </summary>
    internal partial class ISteelModelLibraryProxy : ISteelModelLibrary, IDisposable
    {
        /// <summary>
        /// Private, unlike the internal fields of the other wrappers, so other classes reach the
        /// native wrapper only through getProxy or getProxyAsISteelModelLibraryBase.
        /// </summary>
        private Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryNativeWrapper m_proxy;
        /// <summary>
        /// Any object that is not an ISteelModelLibraryNativeWrapper leaves m_proxy null, and
        /// disposal then releases nothing.
        /// </summary>
        internal ISteelModelLibraryProxy(object pNativeWrapper)
        { this.m_proxy = pNativeWrapper as Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryNativeWrapper; }
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        /// <summary>
        /// The explicit cast to IDisposable throws InvalidCastException if the held object does not
        /// implement IDisposable; the same cast is used by every wrapper in this file.
        /// </summary>
        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryNativeWrapper steelModelLibraryNativeWrapper = this.m_proxy;
                if (steelModelLibraryNativeWrapper != null)
                    ((IDisposable)steelModelLibraryNativeWrapper).Dispose();
            }
            GC.KeepAlive(this);
        }

        internal Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryNativeWrapper getProxy()
        { return this.m_proxy; }
        /// <summary>
        /// Returns the same ISteelModelLibraryNativeWrapper reference as getProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryNativeWrapper getProxyAsISteelModelLibraryBase()
        { return this.m_proxy; }

        /// <summary>
        /// Declared after the accessors but behaves as in the other wrappers: only a true argument
        /// releases the native wrapper.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.ReleaseUnmanagedResources(false);
            }
        }

        /// <summary>
        /// Calling this twice disposes the native wrapper twice, since m_proxy is never cleared.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Adapter in the other direction: native code calls these members, and each converts the
    /// native arguments, calls the add-in's ISteelModelLibrary, and converts the result back.
    /// </summary>
    internal class ISteelModelLibraryManagedWrapper :
        Autodesk.Revit.Proxy.DB.Steel.ISteelModelLibraryBase
    {
        /// <summary>
        /// Every call is forwarded to this instance; the creator below builds this wrapper only for
        /// a non-null ISteelModelLibrary.
        /// </summary>
        protected ISteelModelLibrary m_managedInstance;
        internal ISteelModelLibraryManagedWrapper(ISteelModelLibrary managedInstance)
        { this.m_managedInstance = managedInstance; }
        public virtual IList<string> GetKeys(
          Autodesk.Revit.Proxy.DB.Steel.SteelElementParamTypeProxy paramType,
          global::Autodesk.Revit.Proxy.DB.DocumentProxy doc,
          IList<Guid> arr)
        {
            // These outputs start null and are filled by the Module1 converters through ref
            // parameters.
            IList<string> strList = null;
            IList<Guid> guids1 = null;
            Document doc1 = null;
            // The document must be converted before the add-in call, because the add-in sees only
            // managed Document objects.
            Module1.ConvertDocument(doc, ref doc1);
            // Both tags are default values, passed to the converters with no fields set here.
            _api_publictype_tag_ilist resultListTag = default(_api_publictype_tag_ilist);
            _api_publictype_tag_ilist guidListTag = default(_api_publictype_tag_ilist);
            // The add-in receives guids1, not arr, so it works on the converted list.
            Module1.ConvertGuidList(arr, ref guids1, guidListTag);
            // paramType goes through unconverted, as the proxy enum type, while the document and
            // the GUID list are replaced by their converted forms.
            IList<string> paramValue = this.m_managedInstance.GetKeys(paramType, doc1, guids1);
            // The add-in's list is copied into a new list for the native side, so the add-in may
            // reuse its own list afterwards.
            Module1.ConvertStringList(paramValue, ref strList, resultListTag);
            // Called after the result conversion so the wrapper, and through it m_managedInstance,
            // stays reachable until the returned list is ready.
            GC.KeepAlive(this);
            return strList;
        }

        public virtual IList<int> GetIntKeys(
          Autodesk.Revit.Proxy.DB.Steel.SteelElementParamTypeProxy paramType,
          global::Autodesk.Revit.Proxy.DB.DocumentProxy doc,
          IList<Guid> arr)
        {
            IList<int> intList = null;
            IList<Guid> guids1 = null;
            Document doc1 = null;
            // Each call converts the document afresh; no Document is kept between calls.
            Module1.ConvertDocument(doc, ref doc1);
            _api_publictype_tag_ilist resultListTag = default(_api_publictype_tag_ilist);
            _api_publictype_tag_ilist guidListTag = default(_api_publictype_tag_ilist);
            Module1.ConvertGuidList(arr, ref guids1, guidListTag);
            IList<int> paramValue = this.m_managedInstance.GetIntKeys(paramType, doc1, guids1);
            // Mirrors GetKeys, but the keys are integers.
            Module1.ConvertIntList(paramValue, ref intList, resultListTag);
            GC.KeepAlive(this);
            return intList;
        }

        public virtual string GetParamDescription(
          Autodesk.Revit.Proxy.DB.Steel.SteelElementParamTypeProxy paramType,
          int key)
        {
            // Exceptions from the add-in are not caught here and propagate to the native caller.
            string paramDescription = this.m_managedInstance.GetParamDescription(paramType, key);
            // Nothing in this method touches this after the add-in call, so KeepAlive keeps the
            // wrapper reachable until the add-in has returned.
            GC.KeepAlive(this);
            return paramDescription;
        }
        /// <summary>
        /// Neither overload converts anything: paramType, key and the returned string pass through
        /// as they are.
        /// </summary>
        public virtual string GetParamDescription(
          Autodesk.Revit.Proxy.DB.Steel.SteelElementParamTypeProxy paramType,
          string key)
        {
            string paramDescription = this.m_managedInstance.GetParamDescription(paramType, key);
            GC.KeepAlive(this);
            return paramDescription;
        }

        /// <summary>
        /// Returns the exact object passed to the constructor, so callers can recover the add-in
        /// instance from a wrapper.
        /// </summary>
        internal ISteelModelLibrary getManagedISteelModelLibrary()
        { return this.m_managedInstance; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Same registration pattern as the callback creator, keyed by ISteelModelLibrary.
    /// </summary>
    internal class ISteelModelLibraryInterfaceWrapperCreator :
        InterfaceManagedWrapperCreator
    {
        /// <summary>
        /// Holds the instance made by create(); the field keeps the creator reachable, while
        /// registration happens in the private constructor.
        /// </summary>
        private static ISteelModelLibraryInterfaceWrapperCreator s_managedWrapperCreator;
        /// <summary>
        /// Each call builds a new creator, which registers itself again under
        /// typeof(ISteelModelLibrary) and replaces this static reference; how a repeated key is
        /// handled is up to MapOfManagedWrapperCreators.
        /// </summary>
        public static void create()
        { ISteelModelLibraryInterfaceWrapperCreator.s_managedWrapperCreator = new ISteelModelLibraryInterfaceWrapperCreator(); }

        /// <summary>
        /// An object that is not an ISteelModelLibrary, including null, yields null instead of an
        /// exception; a match gets a new wrapper on every call, so two calls for the same object
        /// give two wrappers.
        /// </summary>
        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            ISteelModelLibrary managedInstance = interfaceObject as ISteelModelLibrary;
            return managedInstance != null ? (ProxyInterfaceBase)new ISteelModelLibraryManagedWrapper(managedInstance) : null;
        }
        private ISteelModelLibraryInterfaceWrapperCreator()
        {
            // Registering under the interface type means lookups keyed on ISteelModelLibrary find
            // this creator.
            MapOfManagedWrapperCreators
              .add(typeof(ISteelModelLibrary), (InterfaceManagedWrapperCreator)this);
        }
    }
}
namespace Autodesk.Revit.UI
{
    /// <summary>
    /// Wrapper over the native modeless UI manager proxy, with the same disposal rules as the steel
    /// wrappers.
    /// </summary>
    public class ModelessUIManager : IDisposable
    {
        /// <summary>
        /// Internal, so other classes in the assembly can read or replace it directly.
        /// </summary>
        internal Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy m_proxy;
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
            {
                this.ReleaseUnmanagedResources(true);
                GC.SuppressFinalize(this);
            }
            else
            {
                this.ReleaseUnmanagedResources(false);
            }
        }

        /// <summary>
        /// Only Dispose(true) and Destroy release the proxy; a wrapper that is just dropped keeps
        /// its proxy undisposed.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            GC.KeepAlive(this);
        }

        /// <summary>
        /// This is the only constructor, so the class cannot create a native manager itself; it
        /// only wraps an existing proxy object.
        /// </summary>
        internal ModelessUIManager(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy; }
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        /// <summary>
        /// Same null-guarded release as the steel wrappers; the proxy is not cleared afterwards, so
        /// getProxy still returns it.
        /// </summary>
        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy uiManagerProxy = this.m_proxy;
                if (uiManagerProxy != null)
                    ((IDisposable)uiManagerProxy).Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // A null m_proxy throws NullReferenceException here; a disposed proxy still
                // answers for itself.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        internal Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy getProxy()
        { return this.m_proxy; }
        /// <summary>
        /// Returns the same reference as getProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.UI.ModelessUIManagerProxy getProxyAsModelessUIManagerProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Wraps native temporary geometry; disposing it releases the native container proxy.
    /// </summary>
    public partial class SteelElementTempGeometryContainer : IDisposable
    {
        /// <summary>
        /// Internal, so other classes in the assembly can read it directly as well as through
        /// getProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy m_proxy;
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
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

        /// <summary>
        /// Taking object rather than the proxy type means a type mismatch is silent: it leaves
        /// m_proxy null.
        /// </summary>
        internal SteelElementTempGeometryContainer(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy; }
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy geometryContainerProxy = this.m_proxy;
                // A null container proxy, from a mismatched constructor argument, makes disposal a
                // no-op apart from KeepAlive.
                if (geometryContainerProxy != null)
                    ((IDisposable)geometryContainerProxy).Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Read fresh on each access, so the result can change between calls once the proxy
                // becomes invalid.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        /// <summary>
        /// Returns the raw field, null included.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy getProxy()
        { return this.m_proxy; }
        internal Autodesk.Revit.Proxy.DB.Steel.SteelElementTempGeometryContainerProxy getProxyAsSteelElementTempGeometryContainerProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Handle for a native save backup; the native resources stay held until Dispose.
    /// </summary>
    public class SteelModelSaveBackup : IDisposable
    {
        /// <summary>
        /// The class has only the internal constructor, so only code with access to internal
        /// members can create a backup wrapper.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelSaveBackupProxy m_proxy;
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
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

        /// <summary>
        /// A mismatched argument leaves m_proxy null, and IsValidObject then throws
        /// NullReferenceException.
        /// </summary>
        internal SteelModelSaveBackup(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelModelSaveBackupProxy; }
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Passes false, so the backup proxy is not disposed on this path.
        /// </summary>
        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelModelSaveBackupProxy modelSaveBackupProxy = this.m_proxy;
                // The backup proxy is disposed only when disposing is true and the field is
                // non-null.
                if (modelSaveBackupProxy != null)
                    ((IDisposable)modelSaveBackupProxy).Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Delegates straight to the proxy; no state is kept in this wrapper.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelSaveBackupProxy getProxy()
        { return this.m_proxy; }
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelSaveBackupProxy getProxyAsSteelModelSaveBackupProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Handle for native model information, disposed like the other steel wrappers.
    /// </summary>
    public partial class SteelModelInfo : IDisposable
    {
        /// <summary>
        /// Null when the internal constructor received an object that is not a SteelModelInfoProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy m_proxy;
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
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

        /// <summary>
        /// The cast never throws, so construction succeeds for any argument, null included.
        /// </summary>
        internal SteelModelInfo(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy; }
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy modelInfoProxy = this.m_proxy;
                // Skipping a null proxy lets disposal complete for a wrapper whose constructor
                // argument did not match.
                if (modelInfoProxy != null)
                    ((IDisposable)modelInfoProxy).Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Dereferences m_proxy without a null check.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy getProxy()
        { return this.m_proxy; }
        /// <summary>
        /// Returns the same reference as getProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelInfoProxy getProxyAsSteelModelInfoProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    /// <summary>
    /// Handle for the native steel model manager; dispose it explicitly, because finalization does
    /// not release the proxy.
    /// </summary>
    public partial class SteelModelManager : IDisposable
    {
        /// <summary>
        /// Null when the internal constructor received an object that is not a
        /// SteelModelManagerProxy.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy m_proxy;
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            if (A_0)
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

        /// <summary>
        /// A mismatched argument is not reported here; it shows later as a null proxy.
        /// </summary>
        internal SteelModelManager(object proxy)
        { this.m_proxy = proxy as Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy; }
        private void Destroy()
        {
            this.ReleaseUnmanagedResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Non-disposing path: the manager proxy stays undisposed.
        /// </summary>
        private void FinalizeNative()
        { this.ReleaseUnmanagedResources(false); }

        protected virtual void ReleaseUnmanagedResources([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy modelManagerProxy = this.m_proxy;
                if (modelManagerProxy != null)
                    ((IDisposable)modelManagerProxy).Dispose();
            }
            GC.KeepAlive(this);
        }

        public bool IsValidObject
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // For a disposed wrapper this still queries the disposed proxy, since m_proxy is
                // not cleared.
                int num = (this.m_proxy.IsValidObject ? 1 : 0);
                GC.KeepAlive(this);
                return num != 0;
            }
        }

        /// <summary>
        /// Returns the raw field with no validity check.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy getProxy()
        { return this.m_proxy; }
        internal Autodesk.Revit.Proxy.DB.Steel.SteelModelManagerProxy getProxyAsSteelModelManagerProxy()
        { return this.m_proxy; }
    }
}
namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelProxyElement : Element
    {
        /// <summary>
        /// The cast yields null for a proxy of any other type, and that null is passed on to the
        /// Element base.
        /// </summary>
        internal SteelProxyElement(object proxy)
          : base((object)(proxy as Autodesk.Revit.Proxy.DB.Steel.SteelProxyElementProxy))
        {
        }
        /// <summary>
        /// Creates a new native proxy element through Module1 before the base constructor runs.
        /// </summary>
        public SteelProxyElement()
          : base((object)Module1.CreateSteelProxyElementProxy())
        {
        }
        /// <summary>
        /// Asks the Element base for its proxy and casts it; if the base holds a proxy of another
        /// type, or null from a mismatched constructor argument, this returns null.
        /// </summary>
        internal Autodesk.Revit.Proxy.DB.Steel.SteelProxyElementProxy getProxyAsSteelProxyElementProxy()
        { return this.getProxy() as Autodesk.Revit.Proxy.DB.Steel.SteelProxyElementProxy; }
    }
}
