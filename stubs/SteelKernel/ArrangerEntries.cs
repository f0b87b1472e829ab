// Stand-in for the steel kernel's arrangers (where the elements of a pattern go) and class filters.
using System;
using System.Collections.Generic;

/// <summary>
/// An arranger: its kind (Arranger.eArrangerType), the counts and spacings of a rectangular grid,
/// the extents of a bounded area, or the count and radius of a circle.
/// </summary>
internal sealed class ArrangerCell : ICloneable
{
    public int Type, Nx = 1, Ny = 1, Number, BoundedSide;
    /// <summary>The object whose arranger this is (none for an arranger of its own).</summary>
    public IntPtr Owner;
    public double Dx, Dy, Wx, Wy, Radius;
    public double[] Matrix = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

    public object Clone()
    {
        ArrangerCell c = (ArrangerCell)MemberwiseClone();
        c.Matrix = (double[])Matrix.Clone();
        return c;
    }

    /// <summary>
    /// A bounded arranger fills its area with as many rows and columns as the spacings allow (the
    /// count set, until a spacing is).
    /// </summary>
    public int Count(double extent, double spacing, int n)
    {
        if (Type != 3) return n;
        return spacing > 0 ? (int)Math.Floor(extent / spacing + 1e-9) + 1 : n;
    }

    /// <summary>A bounded arranger given a count spreads that many over its extent.</summary>
    public static double Spacing(ArrangerCell c, double extent, int n, double spacing)
    {
        return c.Type != 3 ? spacing : n > 1 ? extent / (n - 1) : 0;
    }

    public int NumberOfElements => Type == 1 ? Number : Count(Wx, Dx, Nx) * Count(Wy, Dy, Ny);
}

internal static unsafe partial class Module1
{
    private static ArrangerCell A(void* p) { return NativeHeap.Cell<ArrangerCell>(p) ?? new ArrangerCell(); }

    public static ASObjectsAPI.Arranger* dqj(ASObjectsAPI.Arranger* p) { return (ASObjectsAPI.Arranger*)NativeHeap.New(A(p).Clone()); }

    public static void dqi(ASObjectsAPI.Arranger* p, ASObjectsAPI.Arranger* src)
    {
        ArrangerCell c = A(p), s = (ArrangerCell)A(src).Clone();
        c.Type = s.Type; c.Nx = s.Nx; c.Ny = s.Ny; c.Number = s.Number; c.BoundedSide = s.BoundedSide;
        c.Dx = s.Dx; c.Dy = s.Dy; c.Wx = s.Wx; c.Wy = s.Wy; c.Radius = s.Radius; c.Matrix = s.Matrix;
        ObjectsApiEntry.ArrangerChanged(c);
    }

    public static int dqh(ASObjectsAPI.Arranger* p) { return A(p).Type; }

    /// <summary>Nonzero when both arrangers put their elements at the same places.</summary>
    public static int dqg(ASObjectsAPI.Arranger* p, ASObjectsAPI.Arranger* other)
    {
        ArrangerCell a = A(p), b = A(other);
        bool same = a.Type == b.Type && a.NumberOfElements == b.NumberOfElements && a.Nx == b.Nx && a.Ny == b.Ny
            && a.Dx == b.Dx && a.Dy == b.Dy && a.Radius == b.Radius;
        return same ? 1 : 0;
    }

    public static int dqb(ASObjectsAPI.Arranger* p) { return A(p).NumberOfElements; }

    public static void dqa(ASObjectsAPI.Arranger* p, int n)
    {
        ArrangerCell c = A(p);
        if (c.Type == 1) c.Number = n; else { c.Nx = n; c.Ny = 1; }
        ObjectsApiEntry.ArrangerChanged(c);
    }

    public static double dpz(ASObjectsAPI.Arranger* p) { ArrangerCell c = A(p); return c.Type == 3 ? c.Wx : (c.Nx - 1) * c.Dx; }

    public static void dpy(ASObjectsAPI.Arranger* p, double v) { ArrangerCell c = A(p); c.Wx = v; if (c.Type != 3 && c.Nx > 1) c.Dx = v / (c.Nx - 1); ObjectsApiEntry.ArrangerChanged(c); }

    public static double dpx(ASObjectsAPI.Arranger* p) { ArrangerCell c = A(p); return c.Type == 3 ? c.Wy : (c.Ny - 1) * c.Dy; }

    public static void dpw(ASObjectsAPI.Arranger* p, double v) { ArrangerCell c = A(p); c.Wy = v; if (c.Type != 3 && c.Ny > 1) c.Dy = v / (c.Ny - 1); ObjectsApiEntry.ArrangerChanged(c); }

    public static double dpv(ASObjectsAPI.Arranger* p) { return A(p).Dx; }

    public static void dpu(ASObjectsAPI.Arranger* p, double v) { A(p).Dx = v; ObjectsApiEntry.ArrangerChanged(A(p)); }

    public static double dpt(ASObjectsAPI.Arranger* p) { return A(p).Dy; }

    public static void dps(ASObjectsAPI.Arranger* p, double v) { A(p).Dy = v; ObjectsApiEntry.ArrangerChanged(A(p)); }

    public static int dpr(ASObjectsAPI.Arranger* p) { ArrangerCell c = A(p); return c.Count(c.Wx, c.Dx, c.Nx); }

    public static void dpq(ASObjectsAPI.Arranger* p, int n) { ArrangerCell c = A(p); c.Nx = n; c.Dx = ArrangerCell.Spacing(c, c.Wx, n, c.Dx); ObjectsApiEntry.ArrangerChanged(c); }

    public static int dpp(ASObjectsAPI.Arranger* p) { ArrangerCell c = A(p); return c.Count(c.Wy, c.Dy, c.Ny); }

    public static void dpo(ASObjectsAPI.Arranger* p, int n) { ArrangerCell c = A(p); c.Ny = n; c.Dy = ArrangerCell.Spacing(c, c.Wy, n, c.Dy); ObjectsApiEntry.ArrangerChanged(c); }

    public static int dpn(ASObjectsAPI.Arranger* p) { return A(p).BoundedSide; }

    public static void dpm(ASObjectsAPI.Arranger* p, ASObjectsAPI.Arranger.eBoundedSide side) { A(p).BoundedSide = (int)side; ObjectsApiEntry.ArrangerChanged(A(p)); }

    public static double dpl(ASObjectsAPI.Arranger* p) { return dpz(p); }

    public static void dpk(ASObjectsAPI.Arranger* p, double v, ASObjectsAPI.Arranger.eFixSide side) { dpy(p, v); }

    public static double dpj(ASObjectsAPI.Arranger* p) { return dpx(p); }

    public static void dpi(ASObjectsAPI.Arranger* p, double v, ASObjectsAPI.Arranger.eFixSide side) { dpw(p, v); }

    public static double dph(ASObjectsAPI.Arranger* p) { return A(p).Radius; }

    public static void dpg(ASObjectsAPI.Arranger* p, double r) { A(p).Radius = r; ObjectsApiEntry.ArrangerChanged(A(p)); }

    /// <summary>The angle of element i on a circle: the elements share the full turn evenly.</summary>
    public static double dpf(ASObjectsAPI.Arranger* p, int i)
    {
        ArrangerCell c = A(p);
        return c.Number > 0 ? 2 * Math.PI * i / c.Number : 0;
    }

    public static void dpc(ASObjectsAPI.Arranger* p, AstGeomMatrix2d* m)
    {
        for (int i = 0; i < 9; i++) A(p).Matrix[i] = ((double*)m)[i];
        ObjectsApiEntry.ArrangerChanged(A(p));
    }
}

internal static unsafe partial class ObjectsApiEntry
{
    public static ASObjectsAPI.Arranger* NewArranger(int type)
    {
        return (ASObjectsAPI.Arranger*)NativeHeap.New(new ArrangerCell { Type = type });
    }

    /// <summary>The managed arranger of the kernel arranger's kind.</summary>
    public static object WrapArranger(ASObjectsAPI.Arranger* p)
    {
        string name;
        switch (A(p).Type)
        {
            case 1: name = "Autodesk.AdvanceSteel.Arrangement.CircleArranger"; break;
            case 2: name = "Autodesk.AdvanceSteel.Arrangement.RectangularArranger"; break;
            case 3: name = "Autodesk.AdvanceSteel.Arrangement.BoundedRectArranger"; break;
            default: name = "Autodesk.AdvanceSteel.Arrangement.Arranger"; break;
        }
        // Reflection cannot pass a pointer to a constructor on every runtime, so a small method does.
        Type type = typeof(ObjectsApiEntry).Assembly.GetType(name);
        System.Reflection.ConstructorInfo ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
            null, new[] { typeof(ASObjectsAPI.Arranger*) }, null);
        System.Reflection.Emit.DynamicMethod method = new System.Reflection.Emit.DynamicMethod("New" + type.Name, typeof(object), new[] { typeof(IntPtr) }, typeof(ObjectsApiEntry).Module, true);
        System.Reflection.Emit.ILGenerator il = method.GetILGenerator();
        il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
        il.Emit(System.Reflection.Emit.OpCodes.Newobj, ctor);
        il.Emit(System.Reflection.Emit.OpCodes.Ret);
        return ((Func<IntPtr, object>)method.CreateDelegate(typeof(Func<IntPtr, object>)))((IntPtr)p);
    }

    private static ArrangerCell A(void* p) { return NativeHeap.Cell<ArrangerCell>(p) ?? new ArrangerCell(); }

    /// <summary>A changed arranger's object is told to its database's watchers as modified.</summary>
    internal static void ArrangerChanged(ArrangerCell c)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>((void*)c.Owner);
        if (o != null && o.Database != null && o.Arranger != IntPtr.Zero && NativeHeap.Cell<ArrangerCell>((void*)o.Arranger) == c)
            Notify(DatabasePointer(o.Database), (void*)c.Owner, (w, d, fo) => w.objectModified(d, fo));
    }

    /// <summary>
    /// The outline of a round hole of the stored diameter around the arranger's element nIndex
    /// (at the hole's centre without an arranger), as a circle.
    /// </summary>
    public static bool HolePolygon(ASObjectsAPI.Hole* hole, ASObjectsAPI.Arranger* arranger, int nIndex, AstGeomPolyline3d* poly)
    {
        double diameter = Kernel.R(Kernel.Get(hole, "Diameter"), 0.0);
        if (diameter <= 0) return false;
        double[] center = new double[3];
        ArrangerCell a = NativeHeap.Cell<ArrangerCell>(arranger);
        if (a != null)
        {
            if (nIndex < 0 || nIndex >= a.NumberOfElements) return false;
            if (a.Type == 1) { double t = Module1.dpf(arranger, nIndex); center = new[] { a.Radius * Math.Cos(t), a.Radius * Math.Sin(t), 0 }; }
            else { int nx = Math.Max(1, a.Count(a.Wx, a.Dx, a.Nx)); center = new[] { nIndex % nx * a.Dx, nIndex / nx * a.Dy, 0 }; }
        }
        PolylineCell c = NativeHeap.Cell<PolylineCell>(poly);
        c.Points = new List<double[]> { center };
        c.Infos = new Dictionary<int, double[]> { { 0, new double[] { 2, diameter / 2, center[0], center[1], center[2], 0, 0, 1 } } };
        c.ReinitializeValidity();
        return true;
    }

    // class filters
    private sealed class FilterCell
    {
        public bool AcceptAll;
        public readonly List<int> Accepted = new List<int>(), AcceptedBase = new List<int>(), Rejected = new List<int>(), RejectedBase = new List<int>();
    }

    public static ASObjectsAPI.ClassTypeFilter* CreateClassTypeFilter() { return (ASObjectsAPI.ClassTypeFilter*)NativeHeap.New(new FilterCell()); }

    /// <summary>
    /// The kernel's class of the objects that stand as host elements or subelements besides beams
    /// and plates (fastener patterns, connectors, welds, joints and features), by the kinds it holds.
    /// </summary>
    private static readonly Dictionary<int, int[]> objectClasses = new Dictionary<int, int[]>
    {
        { (int)ASObjectsAPI.FilerObject.eObjectType.kColumnObj, new[] { (int)ASObjectsAPI.FilerObject.eObjectType.kBoltPattern,
            (int)ASObjectsAPI.FilerObject.eObjectType.kConnector, (int)ASObjectsAPI.FilerObject.eObjectType.kWeldPattern,
            (int)ASObjectsAPI.FilerObject.eObjectType.kUserAutoConstructionObject, (int)ASObjectsAPI.FilerObject.eObjectType.kFeatureObject } },
    };

    /// <summary>The class of the objects of each kind made so far, which knows the kinds it is one of.</summary>
    internal static readonly Dictionary<int, Type> KindClasses = new Dictionary<int, Type>();

    /// <summary>Rejections win over acceptances; with AcceptAllFirst what is not rejected passes.</summary>
    public static bool ClassTypeFilterAccepts(ASObjectsAPI.ClassTypeFilter* p, Func<int, bool> isKindOfType, int type)
    {
        Func<int, bool> isKindOf = t => objectClasses.TryGetValue(t, out int[] kinds) ? Array.Exists(kinds, k => isKindOfType(k)) : isKindOfType(t);
        FilterCell f = NativeHeap.Cell<FilterCell>(p);
        if (f == null) return true;
        if (f.Rejected.Contains(type) || f.RejectedBase.Exists(t => isKindOf(t))) return false;
        return f.AcceptAll || f.Accepted.Contains(type) || f.AcceptedBase.Exists(t => isKindOf(t));
    }

    /// <summary>Whether the filter accepts objects of the kind, by the kinds their class is one of.</summary>
    public static bool ClassTypeFilterAccepts(ASObjectsAPI.ClassTypeFilter* p, int type)
    {
        Autodesk.AdvanceSteel.CADAccess.FilerObject sample = KindClasses.TryGetValue(type, out Type c)
            ? (Autodesk.AdvanceSteel.CADAccess.FilerObject)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(c) : null;
        return ClassTypeFilterAccepts(p, t => sample == null ? t == type : sample.IsKindOf((Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType)t), type);
    }

    internal static void FilterAdd(void* p, int list, int type)
    {
        FilterCell f = NativeHeap.Cell<FilterCell>(p);
        if (f == null) return;
        if (list < 0) { f.AcceptAll = list == -1; f.Accepted.Clear(); f.AcceptedBase.Clear(); f.Rejected.Clear(); f.RejectedBase.Clear(); if (list == -3) f.AcceptAll = false; return; }
        (list == 0 ? f.Accepted : list == 1 ? f.AcceptedBase : list == 2 ? f.Rejected : f.RejectedBase).Add(type);
    }
}

internal static unsafe partial class StorageManager_Property
{
    public static void ClassTypeFilter_AcceptAllFirst(ASObjectsAPI.ClassTypeFilter* p) { ObjectsApiEntry.FilterAdd(p, -1, 0); }

    public static void ClassTypeFilter_RejectAllFirst(ASObjectsAPI.ClassTypeFilter* p) { ObjectsApiEntry.FilterAdd(p, -2, 0); }

    public static void ClassTypeFilter_Reset(ASObjectsAPI.ClassTypeFilter* p) { ObjectsApiEntry.FilterAdd(p, -3, 0); }

    public static void ClassTypeFilter_AppendAcceptedClass(ASObjectsAPI.ClassTypeFilter* p, ASObjectsAPI.FilerObject.eObjectType t) { ObjectsApiEntry.FilterAdd(p, 0, (int)t); }

    public static void ClassTypeFilter_AppendAcceptedBaseClass(ASObjectsAPI.ClassTypeFilter* p, ASObjectsAPI.FilerObject.eObjectType t) { ObjectsApiEntry.FilterAdd(p, 1, (int)t); }

    public static void ClassTypeFilter_AppendRejectedClass(ASObjectsAPI.ClassTypeFilter* p, ASObjectsAPI.FilerObject.eObjectType t) { ObjectsApiEntry.FilterAdd(p, 2, (int)t); }

    public static void ClassTypeFilter_AppendRejectedBaseClass(ASObjectsAPI.ClassTypeFilter* p, ASObjectsAPI.FilerObject.eObjectType t) { ObjectsApiEntry.FilterAdd(p, 3, (int)t); }
}
