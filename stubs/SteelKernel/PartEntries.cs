// Stand-in for the steel kernel's parts: plates (their outline), features and their owners, patterns.
using System;
using System.Collections.Generic;

internal static unsafe partial class ObjectsApiEntry
{
    /// <summary>A new object of the given kind, in no database yet.</summary>
    public static ASObjectsAPI.FilerObject* NewFilerObject(int kind)
    {
        return (ASObjectsAPI.FilerObject*)NativeHeap.New(new KernelObject { Kind = kind });
    }

    /// <summary>The feature belongs to the part from now on, and goes to the part's database.</summary>
    public static void AddFeature(void* part, void* feature)
    {
        KernelObject p = Kernel.Obj(part), f = NativeHeap.Cell<KernelObject>(feature);
        if (f == null || p == f) return;
        f.Owner = (IntPtr)part;
        if (!p.Items.Contains((IntPtr)feature)) p.Items.Add((IntPtr)feature);
        if (p.Database != null && f.Database == null)
        {
            f.Handle = KernelObject.NextHandle();
            f.Database = p.Database;
            p.Database.Objects[f.Handle] = new IntPtrBox { Pointer = (IntPtr)feature };
            Notify(DatabasePointer(p.Database), (ASObjectsAPI.FilerObject*)feature, (w, d, fo) => w.objectAppended(d, fo));
        }
    }

    public static void* Owner(void* feature)
    {
        KernelObject f = NativeHeap.Cell<KernelObject>(feature);
        return f == null ? null : (void*)f.Owner;
    }

    /// <summary>
    /// The pattern (a bolt pattern, a weld) joins the objects: each of them drives it from now on.
    /// </summary>
    public static void Connect(void* pattern, void* part)
    {
        KernelObject p = Kernel.Obj(pattern), o = NativeHeap.Cell<KernelObject>(part);
        if (o != null && o.Handle != 0 && !p.Drivers.Contains(o.Handle)) p.Drivers.Add(o.Handle);
    }

    /// <summary>The thickness of the plates the pattern joins (those of its drivers that have one).</summary>
    public static double JoinedThickness(void* pattern)
    {
        KernelObject p = Kernel.Obj(pattern);
        IntPtrBox box;
        double sum = 0;
        foreach (long handle in p.Drivers)
            if (p.Database != null && p.Database.Objects.TryGetValue(handle, out box))
                sum += Kernel.R(Kernel.Get((void*)box.Pointer, "Thickness"), 0.0);
        return sum;
    }

    /// <summary>The means (bolt and weld patterns) of a connection.</summary>
    public static List<IntPtr> Means(void* connection)
    {
        return Kernel.R<List<IntPtr>>(Kernel.Get(connection, "Means"), null) ?? new List<IntPtr>();
    }

    /// <summary>The pattern's or hole feature's arranger; made on first use (rectangular, one element).</summary>
    public static ArrangerCell ArrangerOf(void* p)
    {
        KernelObject o = Kernel.Obj(p);
        if (o.Arranger == IntPtr.Zero)
            o.Arranger = (IntPtr)NativeHeap.New(new ArrangerCell { Type = 2 });
        ArrangerCell c = NativeHeap.Cell<ArrangerCell>((void*)o.Arranger);
        c.Owner = (IntPtr)p;
        return c;
    }

    public static ASObjectsAPI.Arranger* GetArranger(void* p)
    {
        ArrangerOf(p);
        return (ASObjectsAPI.Arranger*)Kernel.Obj(p).Arranger;
    }

    /// <summary>The object takes a copy of the arranger.</summary>
    public static void SetArranger(void* p, ASObjectsAPI.Arranger* arranger)
    {
        ArrangerCell a = NativeHeap.Cell<ArrangerCell>(arranger);
        if (a == null) return;
        Kernel.Obj(p).Arranger = (IntPtr)NativeHeap.New(a.Clone());
        ArrangerChanged(ArrangerOf(p));
    }

    // plates
    public static PolylineCell Contour(void* plate)
    {
        KernelObject o = Kernel.Obj(plate);
        return o.Contour ?? (o.Contour = new PolylineCell());
    }

    /// <summary>The plate's outline (with its arcs) in its own axes: x along its first edge, y across it.</summary>
    private static void Extents(void* plate, out double length, out double width)
    {
        PolylineCell c = Contour(plate);
        length = width = 0;
        double r;
        if (c.IsCircle(out r)) { length = width = 2 * r; return; }
        if (c.Points.Count < 2) return;
        double[] x = V.Unit(V.Sub(c.Points[1], c.Points[0])), y = V.Unit(V.Cross(c.Normal, x));
        double minX = double.MaxValue, maxX = double.MinValue, minY = double.MaxValue, maxY = double.MinValue;
        foreach (double[] p in c.Outline(16))
        {
            double[] d = V.Sub(p, c.Points[0]);
            minX = Math.Min(minX, V.Dot(d, x)); maxX = Math.Max(maxX, V.Dot(d, x));
            minY = Math.Min(minY, V.Dot(d, y)); maxY = Math.Max(maxY, V.Dot(d, y));
        }
        length = maxX - minX;
        width = maxY - minY;
    }

    public static double PlateLength(void* plate) { double l, w; Extents(plate, out l, out w); return l; }

    public static double PlateWidth(void* plate) { double l, w; Extents(plate, out l, out w); return w; }

    /// <summary>Makes the outline a length by width rectangle around the outline's centre.</summary>
    public static void PlateSetRectangle(void* plate, double length, double width)
    {
        PolylineCell c = Contour(plate);
        double[] center = new double[3];
        foreach (double[] p in c.Points) center = V.Add(center, V.Mul(p, 1.0 / c.Points.Count));
        double[] x = c.Points.Count >= 2 && !c.IsCircle(out _) ? V.Unit(V.Sub(c.Points[1], c.Points[0])) : V.Perp(c.Normal);
        double[] y = V.Unit(V.Cross(c.Normal, x));
        c.Points = new List<double[]>();
        foreach (int[] s in new[] { new[] { -1, -1 }, new[] { 1, -1 }, new[] { 1, 1 }, new[] { -1, 1 } })
            c.Points.Add(V.Add(center, V.Add(V.Mul(x, s[0] * length / 2), V.Mul(y, s[1] * width / 2))));
        c.Infos.Clear();
        c.Closed = true;
        c.ReinitializeValidity();
    }

    public static bool PlateIsRectangular(void* plate)
    {
        PolylineCell c = Contour(plate);
        if (c.Points.Count != 4) return false;
        for (int i = 0; i < 4; i++)
            if (Math.Abs(V.Dot(V.Unit(V.Sub(c.Points[(i + 1) % 4], c.Points[i])), V.Unit(V.Sub(c.Points[(i + 2) % 4], c.Points[(i + 1) % 4])))) > 1e-9) return false;
        return true;
    }
}

internal static unsafe partial class Plate_Methods
{
    /// <summary>A new plate with the polyline as its outline, of the model's default thickness (the steel database's).</summary>
    public static ASObjectsAPI.Plate* Static_Create(AstGeomPolyline3d* poly)
    {
        PolylineCell c = NativeHeap.Cell<PolylineCell>(poly);
        if (c == null) return null;
        ASObjectsAPI.FilerObject* plate = ObjectsApiEntry.NewFilerObject((int)ASObjectsAPI.FilerObject.eObjectType.kPlate);
        PolylineCell contour = (PolylineCell)c.Clone();
        contour.Closed = true;
        contour.ReinitializeNormal();
        contour.ReinitializeValidity();
        Kernel.Obj(plate).Contour = contour;
        Kernel.Set(plate, "Thickness", Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorSettings.Instance.GetDefaultDouble("PlateThickness"));
        return (ASObjectsAPI.Plate*)plate;
    }

    public static void SetLengthAndWidth(ASObjectsAPI.Plate* plate, double length, double width, int ignoreRaster)
    {
        ObjectsApiEntry.PlateSetRectangle(plate, length, width);
    }

    /// <summary>Moves each edge of the outline inwards by gap.</summary>
    public static bool ShrinkBy(ASObjectsAPI.Plate* plate, double gap)
    {
        void* poly = NativeHeap.New(ObjectsApiEntry.Contour(plate));
        int ok = mg.astgeomPolyline3d_expand((AstGeomPolyline3d*)poly, -gap);
        NativeHeap.Delete(poly);
        return ok != 0;
    }

    public static int SetBaseContourVertex(ASObjectsAPI.Plate* plate, int index, AstGeomPoint3d* pt)
    {
        PolylineCell c = ObjectsApiEntry.Contour(plate);
        if (index < 0 || index >= c.Points.Count) return 0;
        c.Points[index] = V.Read(pt);
        return 1;
    }
}

internal static unsafe partial class FootingIsolated_Property
{
    public static double PlateBase_Get_Length(ASObjectsAPI.PlateBase* p) { return ObjectsApiEntry.PlateLength(p); }

    public static double PlateBase_Get_Width(ASObjectsAPI.PlateBase* p) { return ObjectsApiEntry.PlateWidth(p); }

    public static void PlateBase_SetLength(ASObjectsAPI.PlateBase* p, double length, int fixSide) { ObjectsApiEntry.PlateSetRectangle(p, length, ObjectsApiEntry.PlateWidth(p)); }

    public static void PlateBase_SetWidth(ASObjectsAPI.PlateBase* p, double width, int fixSide) { ObjectsApiEntry.PlateSetRectangle(p, ObjectsApiEntry.PlateLength(p), width); }

    public static double PlateBase_Get_Radius(ASObjectsAPI.PlateBase* p) { double r; return ObjectsApiEntry.Contour(p).IsCircle(out r) ? r : 0; }

    public static void PlateBase_setRadius(ASObjectsAPI.PlateBase* p, double radius, int fixSide)
    {
        PolylineCell c = ObjectsApiEntry.Contour(p);
        double[] center = new double[3];
        foreach (double[] q in c.Points) center = V.Add(center, V.Mul(q, 1.0 / c.Points.Count));
        c.Points = new List<double[]> { center };
        c.Infos = new Dictionary<int, double[]> { { 0, new[] { 2, radius, center[0], center[1], center[2], c.Normal[0], c.Normal[1], c.Normal[2] } } };
        c.ReinitializeValidity();
    }

    public static double PlateBase_GetArea(ASObjectsAPI.PlateBase* p, int side) { return ObjectsApiEntry.Contour(p).Area; }

    public static double PlateBase_GetCircumference(ASObjectsAPI.PlateBase* p) { return ObjectsApiEntry.Contour(p).Length; }

    /// <summary>Steel: 7.85e-6 kg per cubic millimetre.</summary>
    public static double PlateBase_GetWeight(ASObjectsAPI.PlateBase* p, int kind)
    {
        return ObjectsApiEntry.Contour(p).Area * Kernel.R(Kernel.Get(p, "Thickness"), 0.0) * 7.85e-6;
    }

    public static bool PlateBase_IsRectangular(ASObjectsAPI.PlateBase* p) { return ObjectsApiEntry.PlateIsRectangular(p); }

    /// <summary>The outline takes the plane's normal; its points are moved onto the plane.</summary>
    public static void PlateBase_Set_DefinitionPlane(ASObjectsAPI.PlateBase* p, AstGeomPlane* plane)
    {
        void* poly = NativeHeap.New(ObjectsApiEntry.Contour(p));
        mg.astgeomPolyline3d_project((AstGeomPolyline3d*)poly, plane, (AstGeomVector3d*)((double*)plane + 3));
        NativeHeap.Cell<PolylineCell>(poly).Normal = V.Unit(V.Read((double*)plane + 3));
        NativeHeap.Delete(poly);
    }
}

internal static unsafe partial class ObjectsApiEntry
{
    /// <summary>
    /// Puts a pattern at its place: with two corners, a rectangular arranger of 2 by 2 elements
    /// spanning them; with a centre only, a circular arranger (for bolt and anchor patterns).
    /// </summary>
    public static void PlacePattern(void* p, AstGeomPoint3d* ptStart, AstGeomPoint3d* ptEnd, AstGeomVector3d* vx, AstGeomVector3d* vy)
    {
        KernelObject o = Kernel.Obj(p);
        double[] s = V.Read(ptStart), x = V.Unit(V.Read(vx)), y = V.Unit(V.Read(vy));
        double[] origin = s;
        if (ptEnd != null)
        {
            double[] d = V.Sub(V.Read(ptEnd), s);
            origin = V.Add(s, V.Mul(d, 0.5));
            ArrangerCell a = ArrangerOf(p);
            a.Type = 2; a.Nx = 2; a.Ny = 2;
            a.Dx = Math.Abs(V.Dot(d, x));
            a.Dy = Math.Abs(V.Dot(d, y));
        }
        else if (o.Kind != (int)ASObjectsAPI.FilerObject.eObjectType.kWeldLevel)
            ArrangerOf(p).Type = 1;
        Kernel.Set(p, "Origin", Kernel.Snap(V.Block(sizeof(AstGeomPoint3d), origin), sizeof(AstGeomPoint3d)));
        Kernel.Set(p, "XAxis", Kernel.Snap(V.Block(sizeof(AstGeomVector3d), x), sizeof(AstGeomVector3d)));
        Kernel.Set(p, "YAxis", Kernel.Snap(V.Block(sizeof(AstGeomVector3d), y), sizeof(AstGeomVector3d)));
    }

    /// <summary>A new object holding a copy of the values of the given one.</summary>
    public static void* CopyObject(void* p)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        KernelObject c = new KernelObject { Kind = o == null ? 0 : o.Kind };
        if (o != null)
            foreach (KeyValuePair<string, List<object[]>> kv in o.Values) c.Values[kv.Key] = new List<object[]>(kv.Value);
        return NativeHeap.New(c);
    }
}
