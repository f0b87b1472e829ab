// Stand-in for the host's internal proxy layer: each proxy stands for a public API object (or for the host's own state), and the maps that turn one into the other.
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.Revit.Proxy;

/// <summary>Marks the proxy side of an interface the host calls into.</summary>
internal interface ProxyInterfaceBase
{
}

internal delegate object PublicAPICreator(object proxy);

/// <summary>Public type of each proxy type, as the module registers them.</summary>
internal static class PublicAPITypeMap
{
    internal static readonly Dictionary<Type, Type> PublicTypes = new Dictionary<Type, Type>();

    internal static void registerPublicTypeMap(Type publicType, Type proxyType)
    {
        PublicTypes[proxyType] = publicType;
    }
}

/// <summary>
/// How to get the public object of a proxy: the one it already stands for, else a new object
/// of the registered public type made around the proxy.
/// </summary>
internal static class PublicAPIRuntimeMap
{
    internal static PublicAPICreator getPublicAPICreator(object proxy)
    {
        ProxyObject proxyObject = proxy as ProxyObject;
        if (proxyObject != null && proxyObject.Public != null)
            return p => ((ProxyObject)p).Public;
        Type publicType;
        if (proxy != null && PublicAPITypeMap.PublicTypes.TryGetValue(proxy.GetType(), out publicType))
        {
            return p =>
            {
                object created = Activator.CreateInstance(publicType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
                    null, new object[] { p }, null);
                if (p is ProxyObject po)
                    po.Public = created;
                return created;
            };
        }
        return null;
    }
}

/// <summary>Makes the proxy-side wrapper of a public interface implementation.</summary>
internal interface InterfaceManagedWrapperCreator
{
    ProxyInterfaceBase createManagedWrapper(object interfaceObject);
}

internal static class MapOfManagedWrapperCreators
{
    private static readonly Dictionary<Type, InterfaceManagedWrapperCreator> Creators = new Dictionary<Type, InterfaceManagedWrapperCreator>();

    internal static void add(Type interfaceType, InterfaceManagedWrapperCreator creator)
    {
        Creators[interfaceType] = creator;
    }

    internal static ProxyInterfaceBase createManagedWrapper(object interfaceObject, Type interfaceType)
    {
        InterfaceManagedWrapperCreator creator;
        return Creators.TryGetValue(interfaceType, out creator) ? creator.createManagedWrapper(interfaceObject) : null;
    }
}


namespace Autodesk.Revit.Proxy
{
    /// <summary>
    /// A proxy of the host: it stands for one public object, which it can hand back.
    /// </summary>
    internal class ProxyObject : IDisposable
    {
        internal ProxyObject() { }
        internal ProxyObject(object publicObject) { Public = publicObject; }

        /// <summary>The public object this proxy stands for, once there is one.</summary>
        internal object Public { get; set; }

        public bool IsValidObject { get; private set; } = true;

        public void Dispose() { IsValidObject = false; }
    }

}

namespace Autodesk.Revit.Proxies
{
}

namespace Autodesk.Revit.Proxy.DB
{
    internal class ElementIdProxy : ProxyObject { internal ElementIdProxy(object o) : base(o) { } }
    internal class DocumentProxy : ProxyObject { internal DocumentProxy(object o) : base(o) { } }
    internal class XYZProxy : ProxyObject { internal XYZProxy(object o) : base(o) { } }
    internal class ReferenceProxy : ProxyObject { internal ReferenceProxy(object o) : base(o) { } }
    internal class GeometryObjectProxy : ProxyObject { internal GeometryObjectProxy(object o) : base(o) { } }
    internal class SolidProxy : GeometryObjectProxy { internal SolidProxy(object o) : base(o) { } }
    internal class PlaneProxy : ProxyObject { internal PlaneProxy(object o) : base(o) { } }
    internal class CurveLoopProxy : ProxyObject { internal CurveLoopProxy(object o) : base(o) { } }
    internal class TransformProxy : ProxyObject { internal TransformProxy(object o) : base(o) { } }
    internal class ParameterValueProxy : ProxyObject { internal ParameterValueProxy(object o) : base(o) { } }
    internal class FailureMessageProxy : ProxyObject { internal FailureMessageProxy(object o) : base(o) { } }

    /// <summary>A transaction status as the host passes it.</summary>
    internal struct TransactionStatusProxy
    {
        private readonly Autodesk.Revit.DB.TransactionStatus _value;
        private TransactionStatusProxy(Autodesk.Revit.DB.TransactionStatus value) { _value = value; }
        public static implicit operator Autodesk.Revit.DB.TransactionStatus(TransactionStatusProxy p) => p._value;
        public static implicit operator TransactionStatusProxy(Autodesk.Revit.DB.TransactionStatus v) => new TransactionStatusProxy(v);
    }
}

namespace Autodesk.Revit.Proxy.DB.Structure
{
    internal class StructuralConnectionHandlerProxy : ProxyObject { internal StructuralConnectionHandlerProxy(object o) : base(o) { } }
    internal class ConnectionInputPointProxy : ProxyObject { internal ConnectionInputPointProxy(object o) : base(o) { } }
    internal class HoleDefinitionServiceDataProxy : ProxyObject { internal HoleDefinitionServiceDataProxy() { } }
    internal class ModifyConnectionParametersServiceDataProxy : ProxyObject { internal ModifyConnectionParametersServiceDataProxy() { } }
    internal class ModifyConnectionRangesServiceDataProxy : ProxyObject { internal ModifyConnectionRangesServiceDataProxy() { } }

    internal interface IHoleDefinitionServerBase : ProxyInterfaceBase { }
    internal interface IModifyConnectionParametersServerBase : ProxyInterfaceBase { }
    internal interface IModifyConnectionRangesServerBase : ProxyInterfaceBase { }
}

namespace Autodesk.Revit.Proxy.DB.Steel
{
    internal partial class SteelElementGeometryHistoryDataProxy : ProxyObject { }
    internal class SteelBeamVoidIntervalProxy : ProxyObject
    {
        /// <summary>Axial min/max, transverse Y min/max, transverse Z min/max.</summary>
        internal double[] Bounds = new double[6];
    }
    internal class SteelModelManagerProxy : ProxyObject { }
    internal class SteelModelInfoProxy : ProxyObject { }
    internal partial class SteelElementTempGeometryContainerProxy : ProxyObject { }
    internal class SteelModelSaveBackupProxy : ProxyObject { }
    internal class SteelProxyElementProxy : ProxyObject { }
    internal partial class SteelElementGeometryDataProxy : ProxyObject { }
    internal class FramingProfileServiceDataProxy : ProxyObject { }
    internal class FITManagerProxy : ProxyObject { }
    internal class AsyncWarningsProxy : ProxyObject { }
    internal class ExtRevitDwgHostProxy : ProxyObject { }
    internal class SteelConnectionUtilProxy : ProxyObject { }
    internal class SteelMarksUtilsProxy : ProxyObject { }
    internal class StructuralCmdUtilProxy : ProxyObject { }
    internal class StructuralConnectionBaseUtilProxy : ProxyObject { }

    internal struct GeomObjectTypeProxy
    {
        private readonly Autodesk.Revit.DB.Steel.GeomObjectType _value;
        private GeomObjectTypeProxy(Autodesk.Revit.DB.Steel.GeomObjectType value) { _value = value; }
        public static implicit operator Autodesk.Revit.DB.Steel.GeomObjectType(GeomObjectTypeProxy p) => p._value;
        public static implicit operator GeomObjectTypeProxy(Autodesk.Revit.DB.Steel.GeomObjectType v) => new GeomObjectTypeProxy(v);
    }

    internal struct SteelElementParamTypeProxy
    {
        private readonly Autodesk.Revit.DB.Steel.SteelElementParamType _value;
        private SteelElementParamTypeProxy(Autodesk.Revit.DB.Steel.SteelElementParamType value) { _value = value; }
        public static implicit operator Autodesk.Revit.DB.Steel.SteelElementParamType(SteelElementParamTypeProxy p) => p._value;
        public static implicit operator SteelElementParamTypeProxy(Autodesk.Revit.DB.Steel.SteelElementParamType v) => new SteelElementParamTypeProxy(v);
    }

    internal interface ISteelElementBase : ProxyInterfaceBase { }
    internal interface ISteelModelCallbackBase : ProxyInterfaceBase { }
    internal interface ISteelModelLibraryBase : ProxyInterfaceBase { }
    internal interface IFITRunnerBase : ProxyInterfaceBase { }
    internal interface IFramingProfileServerBase : ProxyInterfaceBase { }

    /// <summary>The host's side of an interface implemented outside the add-in: it takes the public calls.</summary>
    internal interface ISteelElementNativeWrapper : ISteelElementBase, Autodesk.Revit.DB.Steel.ISteelElement, IDisposable { }
    internal interface ISteelModelCallbackNativeWrapper : ISteelModelCallbackBase, Autodesk.Revit.DB.Steel.ISteelModelCallback, IDisposable { }
    internal interface ISteelModelLibraryNativeWrapper : ISteelModelLibraryBase, Autodesk.Revit.DB.Steel.ISteelModelLibrary, IDisposable { }
    internal interface IFITRunnerNativeWrapper : IFITRunnerBase, Autodesk.Revit.DB.Steel.IFITRunner, IDisposable { }
}

namespace Autodesk.Revit.Proxy.UI
{
    internal class ModelessUIManagerProxy : ProxyObject { }

    internal interface IModelessUIBase : ProxyInterfaceBase { }
    internal interface IModelessUINativeWrapper : IModelessUIBase, Autodesk.Revit.UI.IModelessUI, IDisposable { }
}

namespace Autodesk.Revit.DB.ExternalService
{
    /// <summary>A server the host's external services call.</summary>
    public interface IExternalServer
    {
        /// <summary>
        /// This stub's IExternalServer declares no GetServiceId, unlike the Revit API's
        /// IExternalServer, which also asks each server for the id of the external service it
        /// belongs to.
        /// </summary>
        Guid GetServerId();
        string GetName();
        string GetVendorId();
        string GetDescription();
    }

    /// <summary>The host's wrapper around an external server.</summary>
    internal class IExternalServerManagedWrapper : ProxyInterfaceBase
    {
        protected IExternalServer m_managedInstance;

        internal IExternalServerManagedWrapper(IExternalServer managedInstance)
        {
            m_managedInstance = managedInstance;
        }
    }
}

namespace Autodesk.Revit.DB.ExceptionHelper
{
}

namespace Autodesk.Revit.Attributes
{
}
