// Stand-in for the steel kernel's geometry objects: curves, polylines and lists, computed for real.
using System;
using System.Collections.Generic;

/// <summary>Small vector arithmetic on double[3].</summary>
internal static unsafe class V
{
    public static double[] Read(void* p, int n = 3)
    {
        double[] v = new double[3];
        if (p != null)
            for (int i = 0; i < n; i++) v[i] = ((double*)p)[i];
        return v;
    }

    public static void* Block(int size, double[] v, int n = 3)
    {
        double* d = (double*)NativeHeap.AllocBlock(size);
        for (int i = 0; i < n; i++) d[i] = v[i];
        return d;
    }

    public static double[] Add(double[] a, double[] b) { return new[] { a[0] + b[0], a[1] + b[1], a[2] + b[2] }; }
    public static double[] Sub(double[] a, double[] b) { return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] }; }
    public static double[] Mul(double[] a, double s) { return new[] { a[0] * s, a[1] * s, a[2] * s }; }
    public static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
    public static double[] Cross(double[] a, double[] b) { return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] }; }
    public static double Len(double[] a) { return Math.Sqrt(Dot(a, a)); }
    public static double[] Unit(double[] a) { double l = Len(a); return l > 0 ? Mul(a, 1 / l) : (double[])a.Clone(); }

    public static double[] Perp(double[] n)
    {
        double[] axis = Math.Abs(n[0]) < 0.015625 && Math.Abs(n[1]) < 0.015625 ? new[] { 0.0, 1.0, 0.0 } : new[] { 0.0, 0.0, 1.0 };
        return Unit(Cross(axis, n));
    }

    /// <summary>Distance from p to the segment a-b.</summary>
    public static double SegDist(double[] p, double[] a, double[] b)
    {
        double[] ab = Sub(b, a);
        double l2 = Dot(ab, ab);
        double t = l2 > 0 ? Math.Max(0, Math.Min(1, Dot(Sub(p, a), ab) / l2)) : 0;
        return Len(Sub(p, Add(a, Mul(ab, t))));
    }
}

/// <summary>
/// A curve: P is the point on a line, the start of a segment or the centre of an arc; Q the end
/// of a segment or the direction of a line; N the normal of an arc's plane; Ref the vector of angle
/// zero; A0 and A1 the start and end angles; Curves the parts of a composite curve.
/// </summary>
internal sealed class CurveCell : ICloneable
{
    public string Kind = "Curve";
    public double[] P = new double[3], Q = new double[3], N = { 0, 0, 1 }, Ref = { 1, 0, 0 };
    public double R, R2, A0, A1;
    public bool Clockwise;
    public List<CurveCell> Curves = new List<CurveCell>();

    public object Clone()
    {
        CurveCell c = (CurveCell)MemberwiseClone();
        c.P = (double[])P.Clone(); c.Q = (double[])Q.Clone(); c.N = (double[])N.Clone(); c.Ref = (double[])Ref.Clone();
        c.Curves = Curves.ConvertAll(x => (CurveCell)x.Clone());
        return c;
    }

    public double Included
    {
        get
        {
            double sweep = Clockwise ? A0 - A1 : A1 - A0;
            while (sweep <= 0) sweep += 2 * Math.PI;
            while (sweep > 2 * Math.PI + 1e-12) sweep -= 2 * Math.PI;
            return sweep;
        }
    }

    public double Length
    {
        get
        {
            switch (Kind)
            {
                case "LineSeg3d": return V.Len(V.Sub(Q, P));
                case "Line3d": case "Line2d": return double.PositiveInfinity;
                case "CircArc3d": case "CircArc2d": return R * Included;
                case "EllipArc3d":
                    double h = Math.Pow(R - R2, 2) / Math.Pow(R + R2, 2);
                    return Math.PI * (R + R2) * (1 + 3 * h / (10 + Math.Sqrt(4 - 3 * h))) * Included / (2 * Math.PI);
                case "CompositeCurve3d": case "CompositeCurve2d":
                    double sum = 0;
                    foreach (CurveCell c in Curves) sum += c.Length;
                    return sum;
            }
            return 0;
        }
    }
}

/// <summary>
/// A polyline: its vertices, how it runs from each vertex (VertexInfo values, eight doubles), its
/// normal and its validity flags.
/// </summary>
internal sealed class PolylineCell : ICloneable
{
    public List<double[]> Points = new List<double[]>();
    public Dictionary<int, double[]> Infos = new Dictionary<int, double[]>();
    public bool Closed;
    public double[] Normal = { 0, 0, 1 };
    public int Validity;

    public object Clone()
    {
        PolylineCell c = new PolylineCell { Closed = Closed, Normal = (double[])Normal.Clone(), Validity = Validity };
        c.Points = Points.ConvertAll(p => (double[])p.Clone());
        foreach (KeyValuePair<int, double[]> kv in Infos) c.Infos[kv.Key] = (double[])kv.Value.Clone();
        return c;
    }

    /// <summary>The one vertex is the centre of a circle (VertexInfo kind 2) of the given radius.</summary>
    public bool IsCircle(out double radius)
    {
        double[] info;
        radius = 0;
        if (Points.Count == 1 && Infos.TryGetValue(0, out info) && (int)info[0] == 2)
        {
            radius = info[1];
            return true;
        }
        return false;
    }

    /// <summary>Newell's normal of the vertices (zero for fewer than three).</summary>
    public double[] NewellNormal()
    {
        double[] n = new double[3];
        for (int i = 0; i < Points.Count; i++)
        {
            double[] a = Points[i], b = Points[(i + 1) % Points.Count];
            n[0] += (a[1] - b[1]) * (a[2] + b[2]);
            n[1] += (a[2] - b[2]) * (a[0] + b[0]);
            n[2] += (a[0] - b[0]) * (a[1] + b[1]);
        }
        return n;
    }

    public int Segments => Points.Count < 2 ? 0 : (Closed ? Points.Count : Points.Count - 1);

    /// <summary>
    /// The arc that runs from vertex i to the next (VertexInfo kind 1: its centre, and its normal,
    /// about which it turns counterclockwise): its unit normal, the vector from its centre to its
    /// start and its sweep (radians, up to a full turn); false for a straight edge.
    /// </summary>
    public bool Arc(int i, out double[] normal, out double[] start, out double sweep)
    {
        double[] info;
        normal = start = null;
        sweep = 0;
        if (Points.Count < 2 || !Infos.TryGetValue(i, out info) || (int)info[0] != 1) return false;
        double[] center = { info[2], info[3], info[4] };
        normal = V.Unit(new[] { info[5], info[6], info[7] });
        start = V.Sub(Points[i], center);
        double[] end = V.Sub(Points[(i + 1) % Points.Count], center);
        sweep = Math.Atan2(V.Dot(V.Cross(start, end), normal), V.Dot(start, end));
        if (sweep <= 1e-12) sweep += 2 * Math.PI;
        return true;
    }

    /// <summary>The vertices with points along each arc (perArc to an arc), in order round the closed outline.</summary>
    public List<double[]> Outline(int perArc)
    {
        List<double[]> points = new List<double[]>();
        for (int i = 0; i < Points.Count; i++)
        {
            double[] n, a;
            double sweep;
            points.Add(Points[i]);
            if (Arc(i, out n, out a, out sweep))
                for (int k = 1; k < perArc; k++)
                {
                    double t = sweep * k / perArc;
                    points.Add(V.Add(V.Sub(Points[i], a), V.Add(V.Mul(a, Math.Cos(t)), V.Mul(V.Cross(n, a), Math.Sin(t)))));
                }
        }
        return points;
    }

    public double Length
    {
        get
        {
            double r, sweep;
            double[] n, a;
            if (IsCircle(out r)) return 2 * Math.PI * r;
            double sum = 0;
            for (int i = 0; i < Segments; i++)
                sum += Arc(i, out n, out a, out sweep) ? V.Len(a) * sweep : V.Len(V.Sub(Points[(i + 1) % Points.Count], Points[i]));
            return sum;
        }
    }

    /// <summary>The enclosed area: the polygon of the vertices, and the segment between each arc and its chord, on the side it bulges to.</summary>
    public double Area
    {
        get
        {
            double r, sweep;
            double[] n, a;
            if (IsCircle(out r)) return Math.PI * r * r;
            double[] newell = NewellNormal(), u = V.Len(newell) > 1e-12 ? V.Unit(newell) : Normal;
            double area = V.Len(newell) / 2;
            for (int i = 0; i < Points.Count; i++)
                if (Arc(i, out n, out a, out sweep))
                    area += V.Dot(a, a) / 2 * (sweep - Math.Sin(sweep)) * V.Dot(n, u);
            return Math.Abs(area);
        }
    }

    public void ReinitializeNormal()
    {
        double[] n = NewellNormal();
        if (V.Len(n) > 1e-12) Normal = V.Unit(n);
    }

    public void ReinitializeValidity()
    {
        double r;
        Validity = 0;
        if (V.Len(Normal) > 1e-12) Validity |= 0x1;
        if (Points.Count >= 3 || IsCircle(out r)) Validity |= 0x2;
        else Validity |= 0x8;
    }

    /// <summary>Whether every corner turns the same way (along arcs too, by points along them).</summary>
    public bool IsConvex()
    {
        int sign = 0;
        List<double[]> points = Outline(16);
        int n = points.Count;
        for (int i = 0; i < n; i++)
        {
            double[] a = points[i], b = points[(i + 1) % n], c = points[(i + 2) % n];
            double t = V.Dot(V.Cross(V.Sub(b, a), V.Sub(c, b)), Normal);
            if (Math.Abs(t) < 1e-12) continue;
            int s = Math.Sign(t);
            if (sign != 0 && s != sign) return false;
            sign = s;
        }
        return true;
    }
}

/// <summary>A list of value blocks (points, vertex infos) handed between the halves.</summary>
internal sealed class ListCell
{
    public readonly List<IntPtr> Blocks = new List<IntPtr>();
}
