// Stand-in for the steel kernel's transform of an element: what the object holds is moved by the matrix.
using System;
using System.Collections.Generic;

internal static unsafe partial class ObjectsApiEntry
{
    /// <summary>
    /// Transforms the object by the matrix (4 by 4, by rows): a plate's outline, a pattern's
    /// origin and axes, a beam's system line.
    /// </summary>
    public static void TransformObject(void* p, AstGeomMatrix3d* matrix)
    {
        double* m = (double*)matrix;
        KernelObject o = Kernel.Obj(p);
        if (o.Contour != null)
            TransformPolyline(o.Contour, m);
        foreach (KeyValuePair<string, double> key in new Dictionary<string, double> { { "Origin", 1 }, { "XAxis", 0 }, { "YAxis", 0 }, { "SysStart", 1 }, { "SysEnd", 1 } })
        {
            object[] found = o.Lookup(key.Key, new object[0]);
            byte[] b = found != null && found.Length > 0 ? found[0] as byte[] : null;
            if (b == null || b.Length < 24) continue;
            double[] v = new double[3];
            for (int i = 0; i < 3; i++) v[i] = BitConverter.ToDouble(b, i * 8);
            v = Apply(m, v, key.Value);
            if (key.Value == 0) v = V.Unit(v);
            byte[] moved = (byte[])b.Clone();
            for (int i = 0; i < 3; i++) Array.Copy(BitConverter.GetBytes(v[i]), 0, moved, i * 8, 8);
            found[0] = moved;
            o.Store(key.Key, found);
        }
    }

    /// <summary>Moves the polyline's vertices, normal, and its arcs' centres and normals by the matrix (4 by 4, by rows).</summary>
    public static void TransformPolyline(PolylineCell c, double* m)
    {
        for (int i = 0; i < c.Points.Count; i++) c.Points[i] = Apply(m, c.Points[i], 1);
        c.Normal = V.Unit(Apply(m, c.Normal, 0));
        foreach (double[] info in c.Infos.Values)
            if (info.Length >= 8)
            {
                double[] center = Apply(m, new[] { info[2], info[3], info[4] }, 1), normal = V.Unit(Apply(m, new[] { info[5], info[6], info[7] }, 0));
                Array.Copy(center, 0, info, 2, 3);
                Array.Copy(normal, 0, info, 5, 3);
            }
    }

    /// <summary>The point (w 1) or direction (w 0) through the matrix.</summary>
    private static double[] Apply(double* m, double[] q, double w)
    {
        double[] r = new double[3];
        for (int k = 0; k < 3; k++) r[k] = m[k * 4] * q[0] + m[k * 4 + 1] * q[1] + m[k * 4 + 2] * q[2] + m[k * 4 + 3] * w;
        return r;
    }
}
