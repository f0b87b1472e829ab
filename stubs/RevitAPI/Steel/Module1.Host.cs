// Stand-in for the host module's native half that the managed code in Autodesk calls: start-up state, and the conversions between proxies and public objects that the wrappers name.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Proxy.DB;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB.Structure;

internal enum __scrt_native_startup_state
{
    uninitialized,
    initializing,
    initialized
}

internal partial class Module1
{
    internal static bool ep;
    internal static bool es;
    internal static bool ev;
    internal static int eq;
    internal unsafe static delegate*<void>* fh;
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;
    private static readonly object s_lock = new object();

    /// <summary>The module's global lock object.</summary>
    internal static object lw() => s_lock;

    /// <summary>Runs the per-process exit list: nothing is registered in the managed host.</summary>
    internal static void lj() { }

    internal unsafe static void mm(AString* value) { }

    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;
    internal static bool en;
    internal unsafe static delegate*<void>* fl;
    internal static ulong fi;

    /// <summary>The managed host starts no native code: no per-process or per-domain start-up is pending.</summary>
    internal static bool ko() => false;
    internal static bool kp() => false;
    internal static void ks() { }
    internal unsafe static void lg(CrtImplementationDetails.LanguageSupport* t) { }
    internal static void lv(object value) { }
    internal static void lx() { }
    internal static void fs() { }
    internal static void _exit_callback() { }
    internal static void _app_exit_callback() { }
    internal unsafe static int _atexit_m(delegate*<void> function) => 0;

    internal static void toManagedDocument(DocumentProxy p, ref Document d) => ToPublic(p, ref d);
    internal static void ConvertDocument(DocumentProxy p, ref Document d) => ToPublic(p, ref d);
    internal static void jl(DocumentProxy p, ref Document d) => ToPublic(p, ref d);
    internal static void toManagedElementId(ElementIdProxy p, ref ElementId id) => ToPublic(p, ref id);
    internal static void toManagedXYZ(XYZProxy p, ref XYZ xyz) => ToPublic(p, ref xyz);
    internal static void toManagedReference(ReferenceProxy p, ref Reference r) => ToPublic(p, ref r);
    internal static void jn(FramingProfileServiceDataProxy p, ref FramingProfileServiceData d) => ToPublic(p, ref d);
    internal static void jo(HoleDefinitionServiceDataProxy p, ref HoleDefinitionServiceData d) => ToPublic(p, ref d);
    internal static void jp(ModifyConnectionParametersServiceDataProxy p, ref ModifyConnectionParametersServiceData d) => ToPublic(p, ref d);
    internal static void jq(ModifyConnectionRangesServiceDataProxy p, ref ModifyConnectionRangesServiceData d) => ToPublic(p, ref d);

    internal static void toManagedElementIds(IList<ElementIdProxy> p, ref IList<ElementId> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);
    internal static void toManagedElementIds(ISet<ElementIdProxy> p, ref ISet<ElementId> l, _api_publictype_tag_iset t) => ToPublic(p, ref l, t);
    internal static void toManagedGuidList(IList<Guid> p, ref IList<Guid> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);
    internal static void ConvertGuidList(IList<Guid> p, ref IList<Guid> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);
    internal static void toManagedGuidMap(IDictionary<Guid, Guid> p, ref IDictionary<Guid, Guid> d, _api_publictype_tag_idictionary t) => ToPublic(p, ref d, t);
    internal static void toManagedIdGuidMap(IDictionary<ElementIdProxy, Guid> p, ref IDictionary<ElementId, Guid> d, _api_publictype_tag_idictionary t) => ToPublic(p, ref d, t);
    internal static void toManagedIdMap(IDictionary<ElementIdProxy, ElementIdProxy> p, ref IDictionary<ElementId, ElementId> d, _api_publictype_tag_idictionary t) => ToPublic(p, ref d, t);
    internal static void toManagedReferenceList(IList<ReferenceProxy> p, ref IList<Reference> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);
    internal static void toManagedCurveLoopList(IList<CurveLoopProxy> p, ref IList<CurveLoop> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);
    internal static void toManagedXYZList(IList<XYZProxy> p, ref IList<XYZ> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);
    internal static void toManagedGeometryHistoryList(IList<SteelElementGeometryHistoryDataProxy> p, ref IList<SteelElementGeometryHistoryData> l, _api_publictype_tag_ilist t) => ToPublic(p, ref l, t);

    internal static void toNativeElementIds(IList<ElementId> l, ref IList<ElementIdProxy> p, _api_publictype_tag_ilist t) => ToProxy(l, ref p, t);
    internal static void toNativeElementIds(ISet<ElementId> l, ref ISet<ElementIdProxy> p, _api_publictype_tag_iset t) => ToProxy(l, ref p, t);
    internal static void toNativeIntList(IList<int> l, ref IList<int> p, _api_publictype_tag_ilist t) => ToProxy(l, ref p, t);
    internal static void ConvertIntList(IList<int> l, ref IList<int> p, _api_publictype_tag_ilist t) => ToProxy(l, ref p, t);
    internal static void ConvertStringList(IList<string> l, ref IList<string> p, _api_publictype_tag_ilist t) => ToProxy(l, ref p, t);
    internal static void toNativeIdGuidMap(IDictionary<ElementId, Guid> d, ref IDictionary<ElementIdProxy, Guid> p, _api_publictype_tag_idictionary t) => ToProxy(d, ref p, t);
    internal static void toNativePlaneList(IList<Plane> l, ref IList<PlaneProxy> p, _api_publictype_tag_ilist t) => ToProxy(l, ref p, t);
    internal static void toNativeVoidIntervalList(IList<SteelBeamVoidInterval> l, ref IList<SteelBeamVoidIntervalProxy> p, _api_publictype_tag_ilist t) => ToProxy(l, ref p, t);
    internal static void toNativeISteelElement(ISteelElement e, ref ISteelElementBase p) => ToProxy(e, ref p);

    /// <summary>The host's record of a void interval: the public object made around it holds the bounds.</summary>
    internal static SteelBeamVoidIntervalProxy CreateSteelBeamVoidIntervalProxy(double axialMin, double axialMax, double transYMin, double transYMax, double transZMin, double transZMax)
        => new SteelBeamVoidIntervalProxy { Bounds = new[] { axialMin, axialMax, transYMin, transYMax, transZMin, transZMax } };

    internal static SteelBeamVoidIntervalProxy CreateSteelBeamVoidIntervalProxy(SteelBeamVoidInterval other)
        => new SteelBeamVoidIntervalProxy { Bounds = (double[])other.getProxy().Bounds.Clone() };

    internal static SteelProxyElementProxy CreateSteelProxyElementProxy() => new SteelProxyElementProxy();
}

/// <summary>
/// Conversions the host's wrappers use for arguments and results: a proxy to its public object,
/// a public value (or list) to its proxy form.
/// </summary>
internal static class ProxyConversions
{
    internal static void ConvertManagedProxyForManaged(this ElementIdProxy p, ref ElementId v) => Module1.ToPublic(p, ref v);
    internal static void ConvertManagedProxyForManaged(this XYZProxy p, ref XYZ v) => Module1.ToPublic(p, ref v);
    internal static void ConvertManagedProxyForManaged(this TransformProxy p, ref Transform v) => Module1.ToPublic(p, ref v);
    internal static void ConvertManagedProxyForManaged(this ParameterValueProxy p, ref ParameterValue v) => Module1.ToPublic(p, ref v);
    internal static void ConvertManagedProxyForManaged(this SteelElementGeometryDataProxy p, ref SteelElementGeometryData v) => Module1.ToPublic(p, ref v);
    internal static void ConvertManagedProxyForManaged(this IList<Guid> l, out _api_publictype_tag_ilist t, ref IList<Guid> p) { t = default(_api_publictype_tag_ilist); Module1.ToProxy(l, ref p, t); }
    internal static void ConvertManagedProxyForManaged(this IList<int> l, out _api_publictype_tag_ilist t, ref IList<int> p) { t = default(_api_publictype_tag_ilist); Module1.ToProxy(l, ref p, t); }
    internal static void ConvertManagedProxyForManaged(this IList<ElementId> l, out _api_publictype_tag_ilist t, ref IList<ElementIdProxy> p) { t = default(_api_publictype_tag_ilist); Module1.ToProxy(l, ref p, t); }
    internal static void ConvertManagedProxyForManaged(this IDictionary<Guid, XYZ> d, out _api_publictype_tag_idictionary t, ref IDictionary<Guid, XYZProxy> p) { t = default(_api_publictype_tag_idictionary); Module1.ToProxy(d, ref p, t); }
}
