// Stand-in for geometry members of the steel kernel's managed layer that the steel add-in calls and Autodesk.AdvanceSteel.Geometry lacks: computed for real.
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Geometry
{
    public partial class LineSeg3d
    {
        public LineSeg3d()
        {
        }

        public LineSeg3d(Point3d ptStart, Point3d ptEnd)
        {
            Set(ptStart, ptEnd);
        }
    }

    public partial class CircArc3d
    {
        public CircArc3d()
        {
        }

        /// <summary>The arc from the start through the middle point to the end.</summary>
        public unsafe CircArc3d(Point3d ptStart, Point3d ptMid, Point3d ptEnd)
        {
            double[] a = { ptStart.x, ptStart.y, ptStart.z }, b = { ptMid.x, ptMid.y, ptMid.z }, c = { ptEnd.x, ptEnd.y, ptEnd.z };
            double[] ab = V.Sub(b, a), ac = V.Sub(c, a);
            double[] n = V.Cross(ab, ac);
            double n2 = V.Dot(n, n);
            if (n2 < 1e-24)
                return;
            // Centre of the circle through the three points.
            double[] toCentre = V.Mul(V.Add(V.Mul(V.Cross(n, ab), V.Dot(ac, ac)), V.Mul(V.Cross(ac, n), V.Dot(ab, ab))), 0.5 / n2);
            double[] centre = V.Add(a, toCentre);
            Set(new Point3d(centre[0], centre[1], centre[2]), new Vector3d(n[0], n[1], n[2]), V.Len(toCentre));
            CurveCell cell = NativeHeap.Cell<CurveCell>(m_pNative);
            if (cell == null)
                return;
            cell.Ref = V.Unit(V.Sub(a, centre));
            cell.A0 = 0;
            cell.A1 = Angle(cell, c);
            cell.Clockwise = false;
        }

        public unsafe Point3d StartPoint => PointAt(NativeHeap.Cell<CurveCell>(m_pNative), false);

        public unsafe Point3d EndPoint => PointAt(NativeHeap.Cell<CurveCell>(m_pNative), true);

        private static double Angle(CurveCell cell, double[] p)
        {
            double[] d = V.Sub(p, cell.P), y = V.Cross(cell.N, cell.Ref);
            double angle = Math.Atan2(V.Dot(d, y), V.Dot(d, cell.Ref));
            return angle <= 0 ? angle + 2 * Math.PI : angle;
        }

        private static Point3d PointAt(CurveCell cell, bool end)
        {
            if (cell == null)
                return new Point3d();
            double angle = end ? cell.A1 : cell.A0;
            double[] y = V.Cross(cell.N, cell.Ref);
            double[] p = V.Add(cell.P, V.Add(V.Mul(cell.Ref, cell.R * Math.Cos(angle)), V.Mul(y, cell.R * Math.Sin(angle))));
            return new Point3d(p[0], p[1], p[2]);
        }
    }

    public partial class Polyline3d
    {
        /// <summary>
        /// A polyline through the vertices; the vertex information gives, a vertex after another,
        /// the bulge radius of the edge that starts there (0 for a straight edge).
        /// </summary>
        public Polyline3d(Point3d[] vertices, double[] vertexInformation, Vector3d normal, bool bClosed, double tolerance)
            : this(vertices, Infos(vertices, vertexInformation, normal), bClosed, true)
        {
        }

        private static VertexInfo[] Infos(Point3d[] vertices, double[] radii, Vector3d normal)
        {
            VertexInfo[] infos = new VertexInfo[vertices == null ? 0 : vertices.Length];
            for (int i = 0; i < infos.Length; i++)
            {
                double r = radii != null && i < radii.Length ? radii[i] : 0.0;
                infos[i] = Math.Abs(r) < 1e-12 ? new VertexInfo() : new VertexInfo(VertexInfo.VertexInfoType.AsVertArc, r, new Point3d(), normal);
            }
            return infos;
        }

        public unsafe void Append(Point3d pt)
        {
            Point3d[] old = Vertices ?? new Point3d[0];
            Point3d[] pts = new Point3d[old.Length + 1];
            old.CopyTo(pts, 0);
            pts[old.Length] = pt;
            VertexInfo[] oldInfo = VertexInformation ?? new VertexInfo[0];
            VertexInfo[] infos = new VertexInfo[pts.Length];
            for (int i = 0; i < infos.Length; i++)
                infos[i] = i < oldInfo.Length ? oldInfo[i] : new VertexInfo();
            using (Polyline3d grown = new Polyline3d(pts, infos, IsClosed, true))
                mg.astgeomPolyline3d_assign(Native, grown.Native);
        }

        public Vector3d PolyNormal => Normal;

        /// <summary>
        /// Only the vertices are measured in this stub, so an arc edge that bulges past its end
        /// points does not widen the box; the public extents cover the curved edges.
        /// </summary>
        public void GetExtents(out Point3d minCorner, out Point3d maxCorner)
        {
            Extents ext = new Extents();
            foreach (Point3d p in Vertices ?? new Point3d[0])
                ext.Extend(p);
            minCorner = ext.IsValid ? ext.MinPoint : new Point3d();
            maxCorner = ext.IsValid ? ext.MaxPoint : new Point3d();
        }
    }
}

public static class GeometryMembers
{
    extension(Vector3d v)
    {
        public double Length => v.GetLength();

        /// <summary>The angle to the vector, turning about the reference axis (0 to 2 pi).</summary>
        public double GetAngleTo(Vector3d to, Vector3d reference)
        {
            double angle = v.GetAngleTo(to);
            return v.CrossProduct(to).DotProduct(reference) < 0 ? 2 * Math.PI - angle : angle;
        }
    }

    extension(Plane plane)
    {
        /// <summary>The distance of the point from the plane, positive on the side the normal points to.</summary>
        public double GetSignedDistanceTo(Point3d pt)
        {
            return pt.Subtract(plane.PointOnPlane).DotProduct(plane.Normal.Normalize());
        }
    }

    extension(Point3d)
    {
        public static Point3d operator -(Point3d p, Vector3d v) => p.Subtract(v);
    }
}
