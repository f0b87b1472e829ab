// Stand-in for the steel kernel's polyline entry points (mg): real polygon geometry.
using System;
using System.Collections.Generic;

internal static unsafe class mg
{
    private static PolylineCell L(void* p) { return NativeHeap.Cell<PolylineCell>(p) ?? new PolylineCell(); }

    public static AstGeomPolyline3d* astgeomPolyline3d_create() { return (AstGeomPolyline3d*)NativeHeap.New(new PolylineCell()); }

    public static void astgeomPolyline3d_delete(AstGeomPolyline3d* p) { NativeHeap.Delete(p); }

    public static void* astgeomList_create() { return NativeHeap.New(new ListCell()); }

    public static void astgeomPolyline3d_setVertices(AstGeomPolyline3d* p, void* list)
    {
        PolylineCell c = L(p);
        c.Points.Clear();
        for (int i = 0; i < NativeMethods.astGeomListLength(list); i++)
            c.Points.Add(V.Read(NativeMethods.astGeomListAt(list, i)));
        NativeMethods.astGeomListDelete(list);
    }

    public static void astgeomPolyline3d_assign(AstGeomPolyline3d* dst, AstGeomPolyline3d* src)
    {
        PolylineCell s = NativeHeap.Cell<PolylineCell>(src), d = NativeHeap.Cell<PolylineCell>(dst);
        if (s == null || d == null || s == d) return;
        PolylineCell c = (PolylineCell)s.Clone();
        d.Points = c.Points; d.Infos = c.Infos; d.Closed = c.Closed; d.Normal = c.Normal; d.Validity = c.Validity;
    }

    public static AstGeomCurve3d* astgeomPolyline3d_getCurveAt(AstGeomPolyline3d* p, int index)
    {
        PolylineCell c = L(p);
        if (index < 0 || index >= c.Segments) return null;
        return (AstGeomCurve3d*)NativeHeap.New(new CurveCell { Kind = "LineSeg3d", P = (double[])c.Points[index].Clone(), Q = (double[])c.Points[(index + 1) % c.Points.Count].Clone() });
    }

    public static void astgeomPolyline3d_createFrom2(AstGeomPolyline3d* p, AstGeomPoint3d* a, AstGeomPoint3d* b, AstGeomVertexInfo* info)
    {
        PolylineCell c = L(p);
        c.Points = new List<double[]> { V.Read(a), V.Read(b) };
        c.Infos = new Dictionary<int, double[]> { { 0, Info(info) } };
        c.Closed = false;
    }

    private static double[] Info(void* p)
    {
        double[] v = new double[8];
        for (int i = 0; i < 8; i++) v[i] = ((double*)p)[i];
        return v;
    }

    public static void astgeomPolyline3d_reset(AstGeomPolyline3d* p)
    {
        PolylineCell c = L(p);
        c.Points.Clear(); c.Infos.Clear(); c.Closed = false; c.Validity = 0;
    }

    public static void astgeomPolyline3d_transformBy(AstGeomPolyline3d* p, AstGeomMatrix3d* m)
    {
        ObjectsApiEntry.TransformPolyline(L(p), (double*)m);
    }

    /// <summary>Moves each vertex along the direction onto the plane.</summary>
    public static void astgeomPolyline3d_project(AstGeomPolyline3d* p, AstGeomPlane* plane, AstGeomVector3d* dir)
    {
        double[] o = V.Read(plane), n = V.Read((double*)plane + 3), d = V.Read(dir);
        if (V.Len(d) == 0) d = n;
        double dn = V.Dot(d, n);
        if (Math.Abs(dn) < 1e-12) return;
        PolylineCell c = L(p);
        for (int i = 0; i < c.Points.Count; i++)
            c.Points[i] = V.Sub(c.Points[i], V.Mul(d, V.Dot(V.Sub(c.Points[i], o), n) / dn));
        c.Normal = V.Dot(c.Normal, n) < 0 ? V.Mul(V.Unit(n), -1) : V.Unit(n);
    }

    /// <summary>Projects onto the plane at right angles to it.</summary>
    public static void astgeomPolyline3d_arcProject(AstGeomPolyline3d* p, AstGeomPlane* plane, AstGeomPoint3d* center, AstGeomVector3d* normal, AstGeomPoint3d* hint, AstGeomTol* tol)
    {
        astgeomPolyline3d_project(p, plane, (AstGeomVector3d*)((double*)plane + 3));
    }

    public static void astgeomPolyline3d_reverse(AstGeomPolyline3d* p)
    {
        PolylineCell c = L(p);
        c.Points.Reverse();
        c.Normal = V.Mul(c.Normal, -1);
    }

    public static void astgeomPolyline3d_reinitialize(AstGeomPolyline3d* p, int changeVertexAllowed, int unused)
    {
        if (changeVertexAllowed != 0) astgeomPolyline3d_ensureContinuity(p, 1e-8);
        L(p).ReinitializeNormal();
        L(p).ReinitializeValidity();
    }

    public static void astgeomPolyline3d_removeLast(AstGeomPolyline3d* p, bool reinit)
    {
        PolylineCell c = L(p);
        if (c.Points.Count > 0) { c.Infos.Remove(c.Points.Count - 1); c.Points.RemoveAt(c.Points.Count - 1); }
        if (reinit) astgeomPolyline3d_reinitialize(p, 0, 0);
    }

    public static int astgeomPolyline3d_setVertexAt(AstGeomPolyline3d* p, int index, AstGeomPoint3d* pt)
    {
        PolylineCell c = L(p);
        if (index < 0 || index > c.Points.Count) return 0;
        if (index == c.Points.Count) c.Points.Add(V.Read(pt)); else c.Points[index] = V.Read(pt);
        return 1;
    }

    public static int astgeomPolyline3d_setVertexInfoAt(AstGeomPolyline3d* p, int index, AstGeomVertexInfo* info)
    {
        PolylineCell c = L(p);
        if (index < 0 || index >= Math.Max(1, c.Points.Count)) return 0;
        c.Infos[index] = Info(info);
        return 1;
    }

    /// <summary>Offsets every edge outwards by gap (inwards for a negative gap) and joins the offset edges.</summary>
    public static int astgeomPolyline3d_expand(AstGeomPolyline3d* p, double gap)
    {
        PolylineCell c = L(p);
        double r;
        if (c.IsCircle(out r)) { c.Infos[0][1] = r + gap; return 1; }
        int n = c.Points.Count;
        if (n < 3) return 0;
        double[] normal = V.Unit(c.NewellNormal());
        List<double[]> moved = new List<double[]>();
        for (int i = 0; i < n; i++)
        {
            double[] prev = c.Points[(i + n - 1) % n], cur = c.Points[i], next = c.Points[(i + 1) % n];
            double[] o1 = V.Unit(V.Cross(V.Sub(cur, prev), normal)), o2 = V.Unit(V.Cross(V.Sub(next, cur), normal));
            double[] bis = V.Add(o1, o2);
            double cos = V.Dot(V.Unit(bis), o1);
            moved.Add(V.Add(cur, V.Mul(V.Unit(bis), gap / (cos == 0 ? 1 : cos))));
        }
        c.Points = moved;
        return 1;
    }

    public static int astgeomPolyline3d_makeCCW2(AstGeomPolyline3d* p, AstGeomVector3d* desired, bool unused)
    {
        PolylineCell c = L(p);
        if (V.Dot(c.NewellNormal(), V.Read(desired)) < 0)
        {
            c.Points.Reverse();
            c.Normal = V.Unit(V.Read(desired));
            return 1;
        }
        return 0;
    }

    public static bool astgeomPolyline3d_isEqualTo(AstGeomPolyline3d* p, AstGeomPolyline3d* other, AstGeomTol* tol)
    {
        PolylineCell a = L(p), b = L(other);
        double eq = ((double*)tol)[0];
        if (a.Points.Count != b.Points.Count || a.Closed != b.Closed) return false;
        for (int i = 0; i < a.Points.Count; i++)
            if (V.Len(V.Sub(a.Points[i], b.Points[i])) > eq) return false;
        return true;
    }

    public static double astgeomPolyline3d_distanceTo(AstGeomPolyline3d* p, AstGeomPoint3d* pt)
    {
        PolylineCell c = L(p);
        double[] q = V.Read(pt);
        double r;
        if (c.IsCircle(out r)) return Math.Abs(V.Len(V.Sub(q, c.Points[0])) - r);
        if (c.Points.Count == 1) return V.Len(V.Sub(q, c.Points[0]));
        double best = double.MaxValue;
        for (int i = 0; i < c.Segments; i++) best = Math.Min(best, V.SegDist(q, c.Points[i], c.Points[(i + 1) % c.Points.Count]));
        return best;
    }

    public static void astgeomPolyline3d_reinitializeValidity(AstGeomPolyline3d* p) { L(p).ReinitializeValidity(); }

    public static void astgeomPolyline3d_reinitializeNormal(AstGeomPolyline3d* p) { L(p).ReinitializeNormal(); }

    /// <summary>Drops each vertex that lies within tol of the one before it.</summary>
    public static void astgeomPolyline3d_ensureContinuity(AstGeomPolyline3d* p, double tol)
    {
        PolylineCell c = L(p);
        for (int i = c.Points.Count - 1; i > 0; i--)
            if (V.Len(V.Sub(c.Points[i], c.Points[i - 1])) <= tol) c.Points.RemoveAt(i);
        if (c.Closed && c.Points.Count > 1 && V.Len(V.Sub(c.Points[0], c.Points[c.Points.Count - 1])) <= tol) c.Points.RemoveAt(c.Points.Count - 1);
    }

    public static bool astgeomPolyline3d_isClosed(AstGeomPolyline3d* p) { return L(p).Closed; }

    public static void astgeomPolyline3d_setClosed(AstGeomPolyline3d* p, bool closed) { L(p).Closed = closed; }

    public static bool astgeomPolyline3d_isValid(AstGeomPolyline3d* p) { return (L(p).Validity & 0x3) == 0x3; }

    /// <summary>True for a convex outline: every corner turns the same way.</summary>
    public static bool astgeomPolyline3d_isConvave(AstGeomPolyline3d* p) { return L(p).IsConvex(); }

    public static double astgeomPolyline3d_area(AstGeomPolyline3d* p) { return L(p).Area; }

    public static double astgeomPolyline3d_length(AstGeomPolyline3d* p) { return L(p).Length; }

    public static AstGeomVector3d* astgeomPolyline3d_getNormal(AstGeomPolyline3d* p) { return (AstGeomVector3d*)V.Block(sizeof(AstGeomVector3d), L(p).Normal); }

    public static void astgeomPolyline3d_setNormal(AstGeomPolyline3d* p, AstGeomVector3d* n) { L(p).Normal = V.Unit(V.Read(n)); }

    public static void astgeomPolyline3d_setValidity(AstGeomPolyline3d* p, AstGeomPolyline3d.eValidity v) { L(p).Validity = (int)v; }

    public static AstGeomPolyline3d.eValidity astgeomPolyline3d_getValidity(AstGeomPolyline3d* p) { return (AstGeomPolyline3d.eValidity)L(p).Validity; }

    public static int astgeomPolyline3d_getVertexCount(AstGeomPolyline3d* p) { return L(p).Points.Count; }

    public static void* astgeomPolyline3d_getVertices(AstGeomPolyline3d* p)
    {
        void* list = astgeomList_create();
        foreach (double[] pt in L(p).Points)
            NativeHeap.Cell<ListCell>(list).Blocks.Add((IntPtr)V.Block(sizeof(AstGeomPoint3d), pt));
        return list;
    }

    public static void* astgeomPolyline3d_getVertexInfo(AstGeomPolyline3d* p)
    {
        void* list = astgeomList_create();
        PolylineCell c = L(p);
        for (int i = 0; i < c.Points.Count; i++)
        {
            double[] info;
            double* b = (double*)NativeHeap.AllocBlock(sizeof(AstGeomVertexInfo));
            if (c.Infos.TryGetValue(i, out info))
                for (int k = 0; k < 8; k++) b[k] = info[k];
            NativeHeap.Cell<ListCell>(list).Blocks.Add((IntPtr)b);
        }
        return list;
    }

    /// <summary>The centroid of the enclosed area (the centre of a circle).</summary>
    public static AstGeomPoint3d* astgeomPolyline3d_gravityCenter(AstGeomPolyline3d* p)
    {
        PolylineCell c = L(p);
        double[] center = new double[3];
        double r;
        if (c.Points.Count == 0) return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), center);
        if (c.IsCircle(out r) || c.Points.Count < 3) return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), c.Points[0]);
        double[] n = V.Unit(c.NewellNormal());
        double total = 0;
        for (int i = 1; i + 1 < c.Points.Count; i++)
        {
            double[] a = c.Points[0], b = c.Points[i], d = c.Points[i + 1];
            double area = V.Dot(V.Cross(V.Sub(b, a), V.Sub(d, a)), n) / 2;
            center = V.Add(center, V.Mul(V.Add(V.Add(a, b), d), area / 3));
            total += area;
        }
        return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), total == 0 ? c.Points[0] : V.Mul(center, 1 / total));
    }

    /// <summary>The points where an edge of one polyline meets an edge of the other.</summary>
    public static void* astgeomPolyline3d_intersectWith(AstGeomPolyline3d* p, AstGeomPolyline3d* other)
    {
        PolylineCell a = L(p), b = L(other);
        void* list = astgeomList_create();
        List<double[]> found = new List<double[]>();
        for (int i = 0; i < a.Segments; i++)
            for (int j = 0; j < b.Segments; j++)
            {
                double[] q = SegmentCrossing(a.Points[i], a.Points[(i + 1) % a.Points.Count], b.Points[j], b.Points[(j + 1) % b.Points.Count]);
                if (q != null && !found.Exists(f => V.Len(V.Sub(f, q)) < 1e-9)) found.Add(q);
            }
        foreach (double[] q in found)
            NativeHeap.Cell<ListCell>(list).Blocks.Add((IntPtr)V.Block(sizeof(AstGeomPoint3d), q));
        return list;
    }

    /// <summary>Where segments a-b and c-d meet (their closest points within 1e-9), or null.</summary>
    private static double[] SegmentCrossing(double[] a, double[] b, double[] c, double[] d)
    {
        double[] u = V.Sub(b, a), v = V.Sub(d, c), w = V.Sub(a, c);
        double uu = V.Dot(u, u), uv = V.Dot(u, v), vv = V.Dot(v, v), uw = V.Dot(u, w), vw = V.Dot(v, w);
        double den = uu * vv - uv * uv;
        if (Math.Abs(den) < 1e-18) return null;
        double s = (uv * vw - vv * uw) / den, t = (uu * vw - uv * uw) / den;
        if (s < -1e-12 || s > 1 + 1e-12 || t < -1e-12 || t > 1 + 1e-12) return null;
        double[] p = V.Add(a, V.Mul(u, s)), q = V.Add(c, V.Mul(v, t));
        return V.Len(V.Sub(p, q)) < 1e-9 ? p : null;
    }

    /// <summary>Whether the point lies inside the closed polyline (in its plane).</summary>
    private static bool Inside(PolylineCell c, double[] pt)
    {
        double r;
        if (c.IsCircle(out r)) return V.Len(V.Sub(pt, c.Points[0])) < r;
        double[] n = V.Unit(c.NewellNormal()), x = V.Perp(n), y = V.Cross(n, x);
        double px = V.Dot(pt, x), py = V.Dot(pt, y);
        bool inside = false;
        for (int i = 0, j = c.Points.Count - 1; i < c.Points.Count; j = i++)
        {
            double xi = V.Dot(c.Points[i], x), yi = V.Dot(c.Points[i], y), xj = V.Dot(c.Points[j], x), yj = V.Dot(c.Points[j], y);
            if ((yi > py) != (yj > py) && px < (xj - xi) * (py - yi) / (yj - yi) + xi) inside = !inside;
        }
        return inside;
    }

    public static bool astgeomPolyline3d_isDisjointInside(AstGeomPolyline3d* p, AstGeomPolyline3d* other)
    {
        PolylineCell b = L(other);
        void* crossings = astgeomPolyline3d_intersectWith(p, other);
        int count = NativeMethods.astGeomListLength(crossings);
        NativeMethods.astGeomListDelete(crossings);
        if (b.Points.Count == 0 || count > 0) return false;
        return b.Points.TrueForAll(q => Inside(L(p), q));
    }
}
