// Stand-in for the steel kernel's geometry entry points (Module1, NativeMethods, mg): real geometry.
using System;
using System.Collections.Generic;

internal static unsafe partial class Module1
{
    private static CurveCell C(void* p, string kind)
    {
        CurveCell c = NativeHeap.Cell<CurveCell>(p);
        if (c == null) return new CurveCell();
        if (kind != null) c.Kind = kind;
        return c;
    }

    internal static void AssignCurve(void* dst, void* src)
    {
        Assign(dst, src);
    }

    private static void Assign(void* dst, void* src)
    {
        CurveCell s = NativeHeap.Cell<CurveCell>(src), d = NativeHeap.Cell<CurveCell>(dst);
        if (s == null || d == null) return;
        CurveCell copy = (CurveCell)s.Clone();
        d.Kind = copy.Kind; d.P = copy.P; d.Q = copy.Q; d.N = copy.N; d.Ref = copy.Ref;
        d.R = copy.R; d.R2 = copy.R2; d.A0 = copy.A0; d.A1 = copy.A1; d.Clockwise = copy.Clockwise; d.Curves = copy.Curves;
    }

    private static double[] P2(void* p) { return V.Read(p, 2); }

    private static void* B2(int size, double[] v) { return V.Block(size, v, 2); }

    // value blocks
    public static void jk(NativeHandle* a0) { }

    public static void js(NativeRecord* a0) { }

    public static void csn(AstGeomPoint3d* a0, AstGeomPoint3d* a1) { NativeHeap.Copy(a0, a1, sizeof(AstGeomPoint3d)); }

    public static void cst(AstGeomPoint3d* a0) { for (int i = 0; i < 3; i++) ((double*)a0)[i] = 0; }

    public static void csw(AstGeomVector3d* a0, AstGeomVector3d* a1) { NativeHeap.Copy(a0, a1, sizeof(AstGeomVector3d)); }

    public static void ctf(AstGeomVector3d* a0) { for (int i = 0; i < 3; i++) ((double*)a0)[i] = 0; }

    public static void ctn(AstGeomVector2d* a0, AstGeomVector2d* a1) { NativeHeap.Copy(a0, a1, sizeof(AstGeomVector2d)); }

    public static void ctm(AstGeomVector2d* a0) { ((double*)a0)[0] = ((double*)a0)[1] = 0; }

    public static void cws(AstGeomMatrix3d* a0, AstGeomMatrix3d* a1) { NativeHeap.Copy(a0, a1, sizeof(AstGeomMatrix3d)); }

    // Line3d
    public static void wp(AstGeomLine3d* a0, AstGeomPoint3d* a1, AstGeomPoint3d* a2)
    {
        CurveCell c = C(a0, "Line3d");
        c.P = V.Read(a1); c.Q = V.Unit(V.Sub(V.Read(a2), c.P));
    }

    public static void wp(AstGeomLine3d* a0, AstGeomPoint3d* a1, AstGeomVector3d* a2)
    {
        CurveCell c = C(a0, "Line3d");
        c.P = V.Read(a1); c.Q = V.Unit(V.Read(a2));
    }

    public static AstGeomPoint3d* wn(AstGeomLine3d* a0) { return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), C(a0, null).P); }

    public static AstGeomVector3d* wm(AstGeomLine3d* a0) { return (AstGeomVector3d*)V.Block(sizeof(AstGeomVector3d), C(a0, null).Q); }

    public static void wo(AstGeomLine3d* a0, AstGeomLine3d* a1) { Assign(a0, a1); }

    // Line2d
    public static void wk(AstGeomLine2d* a0, AstGeomPoint2d* a1, AstGeomPoint2d* a2)
    {
        CurveCell c = C(a0, "Line2d");
        c.P = P2(a1); c.Q = V.Unit(V.Sub(P2(a2), c.P));
    }

    public static void wk(AstGeomLine2d* a0, AstGeomPoint2d* a1, AstGeomVector2d* a2)
    {
        CurveCell c = C(a0, "Line2d");
        c.P = P2(a1); c.Q = V.Unit(P2(a2));
    }

    public static bool wj(AstGeomLine2d* a0, AstGeomLine2d* a1, AstGeomTol* a2)
    {
        CurveCell a = C(a0, null), b = C(a1, null);
        double[] tol = V.Read(a2, 2);
        return Math.Abs(V.Cross(a.Q, b.Q)[2]) <= tol[1] && Math.Abs(V.Cross(a.Q, V.Sub(b.P, a.P))[2]) <= tol[0];
    }

    public static AstGeomPoint2d* wh(AstGeomLine2d* a0) { return (AstGeomPoint2d*)B2(sizeof(AstGeomPoint2d), C(a0, null).P); }

    public static AstGeomVector2d* wg(AstGeomLine2d* a0) { return (AstGeomVector2d*)B2(sizeof(AstGeomVector2d), C(a0, null).Q); }

    public static void wi(AstGeomLine2d* a0, AstGeomLine2d* a1) { Assign(a0, a1); }

    // CircArc3d
    public static AstGeomPoint3d* pv(AstGeomCircArc3d* a0) { return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), C(a0, null).P); }

    public static double pu(AstGeomCircArc3d* a0) { return C(a0, null).R; }

    public static void ps(AstGeomCircArc3d* a0, double a1) { C(a0, "CircArc3d").R = a1; }

    public static AstGeomVector3d* pr(AstGeomCircArc3d* a0) { return (AstGeomVector3d*)V.Block(sizeof(AstGeomVector3d), C(a0, null).Ref); }

    public static void pq(AstGeomCircArc3d* a0, AstGeomVector3d* a1)
    {
        CurveCell c = C(a0, "CircArc3d");
        double[] v = V.Read(a1);
        c.Ref = V.Unit(V.Sub(v, V.Mul(c.N, V.Dot(v, c.N))));
    }

    public static AstGeomVector3d* po(AstGeomCircArc3d* a0) { return (AstGeomVector3d*)V.Block(sizeof(AstGeomVector3d), C(a0, null).N); }

    public static double pk(AstGeomCircArc3d* a0) { return C(a0, null).Included; }

    public static int pj(AstGeomCircArc3d* a0) { return ArcType(C(a0, null)); }

    public static void pi(AstGeomCircArc3d* a0, AstGeomPoint3d* a1, AstGeomVector3d* a2, double a3)
    {
        CurveCell c = C(a0, "CircArc3d");
        c.P = V.Read(a1); c.N = V.Unit(V.Read(a2)); c.R = a3; c.Ref = V.Perp(c.N);
        c.A0 = 0; c.A1 = 2 * Math.PI; c.Clockwise = false;
    }

    public static void ph(AstGeomCircArc3d* a0, AstGeomCircArc3d* a1) { Assign(a0, a1); }

    private static int ArcType(CurveCell c)
    {
        if (c.R <= 0) return 2;
        return Math.Abs(c.Included - 2 * Math.PI) < 1e-9 ? 0 : 1;
    }

    // CircArc2d
    private static void SetArc(CurveCell c, double[] center, double r, double a0, double a1, bool clockwise)
    {
        c.Kind = "CircArc2d"; c.P = center; c.R = r; c.A0 = a0; c.A1 = a1; c.Clockwise = clockwise;
    }

    /// <summary>
    /// From end points and a bulge (the tangent of a quarter of the included angle, positive
    /// counter-clockwise); with dBulgeFlag false the value is the arc's height over the chord.
    /// </summary>
    public static void oq(AstGeomCircArc2d* a0, AstGeomPoint2d* a1, AstGeomPoint2d* a2, double a3, bool a4)
    {
        double[] s = P2(a1), e = P2(a2), chord = V.Sub(e, s);
        double d = V.Len(chord);
        CurveCell c = C(a0, "CircArc2d");
        if (d == 0 || a3 == 0) { SetArc(c, s, 0, 0, 0, false); return; }
        double theta = a4 ? 4 * Math.Atan(Math.Abs(a3)) : 4 * Math.Atan(2 * Math.Abs(a3) / d);
        double r = d / (2 * Math.Sin(theta / 2));
        bool ccw = a3 > 0;
        double[] mid = V.Mul(V.Add(s, e), 0.5), left = new[] { -chord[1] / d, chord[0] / d, 0 };
        double[] center = V.Add(mid, V.Mul(left, (ccw ? 1 : -1) * r * Math.Cos(theta / 2)));
        SetArc(c, center, r, Math.Atan2(s[1] - center[1], s[0] - center[0]), Math.Atan2(e[1] - center[1], e[0] - center[0]), !ccw);
    }

    /// <summary>Through three points: the circumscribed circle, from the first point over the second to the third.</summary>
    public static void oq(AstGeomCircArc2d* a0, AstGeomPoint2d* a1, AstGeomPoint2d* a2, AstGeomPoint2d* a3)
    {
        double[] p = P2(a1), q = P2(a2), t = P2(a3);
        CurveCell c = C(a0, "CircArc2d");
        double det = 2 * ((q[0] - p[0]) * (t[1] - p[1]) - (q[1] - p[1]) * (t[0] - p[0]));
        if (Math.Abs(det) < 1e-12) { SetArc(c, p, 0, 0, 0, false); return; }
        double b2 = (q[0] - p[0]) * (q[0] - p[0]) + (q[1] - p[1]) * (q[1] - p[1]);
        double c2 = (t[0] - p[0]) * (t[0] - p[0]) + (t[1] - p[1]) * (t[1] - p[1]);
        double ux = ((t[1] - p[1]) * b2 - (q[1] - p[1]) * c2) / det;
        double uy = ((q[0] - p[0]) * c2 - (t[0] - p[0]) * b2) / det;
        double[] center = { p[0] + ux, p[1] + uy, 0 };
        SetArc(c, center, Math.Sqrt(ux * ux + uy * uy), Math.Atan2(p[1] - center[1], p[0] - center[0]), Math.Atan2(t[1] - center[1], t[0] - center[0]), det < 0);
    }

    public static void oq(AstGeomCircArc2d* a0, AstGeomPoint2d* a1, double a2, double a3, double a4, AstGeomVector2d* a5, bool a6)
    {
        double[] r = P2(a5);
        double refAngle = Math.Atan2(r[1], r[0]);
        SetArc(C(a0, "CircArc2d"), P2(a1), a2, refAngle + a3, refAngle + a4, a6);
    }

    public static AstGeomPoint2d* pf(AstGeomCircArc2d* a0) { return (AstGeomPoint2d*)B2(sizeof(AstGeomPoint2d), C(a0, null).P); }

    public static double pe(AstGeomCircArc2d* a0) { return C(a0, null).R; }

    public static void pd(AstGeomCircArc2d* a0, double a1) { C(a0, "CircArc2d").R = a1; }

    public static double pc(AstGeomCircArc2d* a0) { return C(a0, null).A0; }

    public static double pb(AstGeomCircArc2d* a0) { return C(a0, null).A1; }

    public static double ot(AstGeomCircArc2d* a0) { return C(a0, null).Included; }

    public static bool pa(AstGeomCircArc2d* a0) { return C(a0, null).Clockwise; }

    public static AstGeomVector2d* ow(AstGeomCircArc2d* a0)
    {
        CurveCell c = C(a0, null);
        return (AstGeomVector2d*)B2(sizeof(AstGeomVector2d), new[] { Math.Cos(c.A0), Math.Sin(c.A0), 0 });
    }

    public static int os(AstGeomCircArc2d* a0) { return ArcType(C(a0, null)); }

    public static void op(AstGeomCircArc2d* a0, AstGeomCircArc2d* a1) { Assign(a0, a1); }

    // EllipArc3d
    public static AstGeomPoint3d* sk(AstGeomEllipArc3d* a0) { return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), C(a0, null).P); }

    public static double sj(AstGeomEllipArc3d* a0) { return C(a0, null).R; }

    public static double si(AstGeomEllipArc3d* a0) { return C(a0, null).R2; }

    public static double sh(AstGeomEllipArc3d* a0) { return C(a0, null).Included; }

    public static double sg(AstGeomEllipArc3d* a0)
    {
        CurveCell c = (CurveCell)C(a0, null).Clone();
        c.Kind = "EllipArc3d"; c.A0 = 0; c.A1 = 2 * Math.PI;
        return c.Length;
    }

    public static AstGeomVector3d* sd(AstGeomEllipArc3d* a0)
    {
        CurveCell c = C(a0, null);
        double[] minor = V.Cross(c.N, c.Ref);
        return (AstGeomVector3d*)V.Block(sizeof(AstGeomVector3d), V.Add(V.Mul(c.Ref, Math.Cos(c.A0)), V.Mul(minor, Math.Sin(c.A0))));
    }

    public static AstGeomVector3d* sb(AstGeomEllipArc3d* a0) { return (AstGeomVector3d*)V.Block(sizeof(AstGeomVector3d), C(a0, null).Ref); }

    public static int rz(AstGeomEllipArc3d* a0) { return ArcType(C(a0, null)); }

    public static bool sn(AstGeomEllipArc3d* a0, AstGeomPoint3d* a1, AstGeomTol* a2)
    {
        CurveCell c = C(a0, null);
        if (c.R <= 0 || c.R2 <= 0) return false;
        double[] d = V.Sub(V.Read(a1), c.P), minor = V.Cross(c.N, c.Ref);
        double x = V.Dot(d, c.Ref) / c.R, y = V.Dot(d, minor) / c.R2;
        return x * x + y * y <= 1 + V.Read(a2, 2)[0];
    }

    public static bool sm(AstGeomEllipArc3d* a0, AstGeomVector3d* a1, AstGeomTol* a2)
    {
        return InSweep(C(a0, null), V.Read(a1), V.Read(a2, 2)[1]);
    }

    public static bool sm(AstGeomEllipArc3d* a0, AstGeomPoint3d* a1, AstGeomTol* a2)
    {
        CurveCell c = C(a0, null);
        return InSweep(c, V.Sub(V.Read(a1), c.P), V.Read(a2, 2)[1]);
    }

    private static bool InSweep(CurveCell c, double[] v, double tol)
    {
        double[] minor = V.Cross(c.N, c.Ref);
        double a = Math.Atan2(V.Dot(v, minor), V.Dot(v, c.Ref)) - c.A0;
        while (a < -tol) a += 2 * Math.PI;
        return a <= c.Included + tol;
    }

    public static void ry(AstGeomEllipArc3d* a0, AstGeomEllipArc3d* a1) { Assign(a0, a1); }

    // CompositeCurve2d
    public static double qa(AstGeomCompositeCurve2d* a0, double a1, int a2)
    {
        return NativeMethods.LocalToGlobal(C(a0, null), a1, a2);
    }

    public static void pz(AstGeomCompositeCurve2d* a0, AstGeomCompositeCurve2d* a1) { Assign(a0, a1); }
}

internal static unsafe class NativeMethods
{
    public static AstGeomCurve3d* astGeomCurve3dCreate() { return (AstGeomCurve3d*)NativeHeap.New(new CurveCell()); }

    public static AstGeomCurve2d* astGeomCurve2dCreate() { return (AstGeomCurve2d*)NativeHeap.New(new CurveCell()); }

    public static void astGeomCurve3dDelete(AstGeomCurve3d* p) { NativeHeap.Delete(p); }

    public static void astGeomCurve2dDelete(AstGeomCurve2d* p) { NativeHeap.Delete(p); }

    public static double astGeomCurve3dLength(AstGeomCurve3d* p) { CurveCell c = NativeHeap.Cell<CurveCell>(p); return c == null ? 0 : c.Length; }

    public static double astGeomCurve2dLength(AstGeomCurve2d* p) { CurveCell c = NativeHeap.Cell<CurveCell>(p); return c == null ? 0 : c.Length; }

    public static string astGeomCurve3dKind(AstGeomCurve3d* p) { CurveCell c = NativeHeap.Cell<CurveCell>(p); return c == null ? null : c.Kind; }

    public static void astGeomLineSeg3dSetLineSeg(AstGeomCurve3d* p, AstGeomPoint3d* s, AstGeomPoint3d* e)
    {
        CurveCell c = NativeHeap.Cell<CurveCell>(p);
        c.Kind = "LineSeg3d"; c.P = V.Read(s); c.Q = V.Read(e);
    }

    public static void astGeomLineSeg3dSetPtVec(AstGeomCurve3d* p, AstGeomPoint3d* s, AstGeomVector3d* d)
    {
        CurveCell c = NativeHeap.Cell<CurveCell>(p);
        c.Kind = "LineSeg3d"; c.P = V.Read(s); c.Q = V.Add(c.P, V.Read(d));
    }

    public static AstGeomPoint3d* astGeomLineSeg3dGetStartPoint(AstGeomLineSeg3d* p) { return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), NativeHeap.Cell<CurveCell>(p).P); }

    public static AstGeomPoint3d* astGeomLineSeg3dGetEndPoint(AstGeomLineSeg3d* p) { return (AstGeomPoint3d*)V.Block(sizeof(AstGeomPoint3d), NativeHeap.Cell<CurveCell>(p).Q); }

    public static void astGeomLineSeg3dTransfer(AstGeomLineSeg3d* dst, AstGeomLineSeg3d* src) { Module1.AssignCurve(dst, src); }

    public static void astGeomCompositeCurve3dTransfer(AstGeomCompositeCurve3d* dst, AstGeomCompositeCurve3d* src) { Module1.AssignCurve(dst, src); }

    public static double astGeomCompositeCurve3dGetLocalToGlobalParam(AstGeomCompositeCurve3d* p, double param, int n)
    {
        return LocalToGlobal(NativeHeap.Cell<CurveCell>(p), param, n);
    }

    /// <summary>The parameter on the whole curve: the lengths of the parts before part n, plus the local parameter.</summary>
    internal static double LocalToGlobal(CurveCell c, double param, int n)
    {
        double sum = 0;
        for (int i = 0; c != null && i < n && i < c.Curves.Count; i++) sum += c.Curves[i].Length;
        return sum + param;
    }

    // lists
    public static void astGeomPoint3dListCpyPush(void* list, AstGeomPoint3d* p)
    {
        IntPtr block = (IntPtr)NativeHeap.AllocBlock(sizeof(AstGeomPoint3d));
        NativeHeap.Copy((void*)block, p, sizeof(AstGeomPoint3d));
        NativeHeap.Cell<ListCell>(list).Blocks.Add(block);
    }

    public static void astGeomPoint2dListCpyPush(void* list, AstGeomPoint2d* p)
    {
        IntPtr block = (IntPtr)NativeHeap.AllocBlock(sizeof(AstGeomPoint2d));
        NativeHeap.Copy((void*)block, p, sizeof(AstGeomPoint2d));
        NativeHeap.Cell<ListCell>(list).Blocks.Add(block);
    }

    public static int astGeomListLength(void* list) { ListCell l = NativeHeap.Cell<ListCell>(list); return l == null ? 0 : l.Blocks.Count; }

    public static void* astGeomListAt(void* list, int i) { return (void*)NativeHeap.Cell<ListCell>(list).Blocks[i]; }

    public static void astGeomListDelete(void* list)
    {
        ListCell l = NativeHeap.Cell<ListCell>(list);
        if (l != null)
            foreach (IntPtr b in l.Blocks) NativeHeap.FreeBlock((void*)b);
        NativeHeap.Delete(list);
    }
}
