/*
 * Collects the Revit geometry of a drawing entity that draws itself through this world-draw
 * object. The entity reaches the geometry through the Geometry property, where each Polyline or
 * Polygon call turns consecutive points into bound Revit lines and appends them to one list, read
 * back through RvtGeometry. Coordinates are multiplied by the factor given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.AutoCAD.Geometry;
using Autodesk.Revit.DB;
using GXAPI = Autodesk.AutoCAD.GraphicsInterface;
using DB = Autodesk.AutoCAD.DatabaseServices;

namespace RvtDwgAddon.Draw
{
    /// <summary>
    /// Draws a drawing entity as Revit geometry: its polylines and polygons become lines (drawing
    /// units times the factor give feet).
    /// </summary>
    class RvtWorldDraw : GXAPI.WorldDraw
    {
        private readonly RvtContext _context;
        private readonly RvtSubEntityTraits _traits = new RvtSubEntityTraits();
        private readonly RvtWorldGeometry _geometry;

        public RvtWorldDraw(DB.Database db, double dFactor)
        {
            _context = new RvtContext(db);
            _geometry = new RvtWorldGeometry(dFactor);
        }

        public IList<GeometryObject> RvtGeometry => _geometry.Result;

        public override GXAPI.WorldGeometry Geometry => _geometry;
        public override GXAPI.Context Context => _context;
        public override GXAPI.SubEntityTraits SubEntityTraits => _traits;

        private class RvtWorldGeometry : GXAPI.WorldGeometry
        {
            private readonly double _factor;

            public RvtWorldGeometry(double factor) { _factor = factor; }

            /// <summary>
            /// Filled across every drawing call and never cleared, so one instance collects the
            /// lines of all primitives drawn through it.
            /// </summary>
            public readonly List<GeometryObject> Result = new List<GeometryObject>();

            /// <summary>
            /// Each coordinate is scaled alike; with factor 0.5, (4, 2, 0) becomes (2, 1, 0).
            /// </summary>
            private XYZ ToXYZ(Point3d p) => new XYZ(p.X * _factor, p.Y * _factor, p.Z * _factor);

            private void AddLines(IList<Point3d> points, bool close)
            {
                // n points give n-1 segments; closing adds last-to-first only from three points
                // on, since with two points it would repeat the one segment.
                for (int i = 0; i + 1 < points.Count; ++i)
                    AddLine(points[i], points[i + 1]);
                if (close && points.Count > 2)
                    AddLine(points[points.Count - 1], points[0]);
            }

            private void AddLine(Point3d a, Point3d b)
            {
                XYZ start = ToXYZ(a), end = ToXYZ(b);
                // Points that coincide after scaling, such as a repeated vertex, give no line, as
                // a bound line needs two distinct ends.
                if (start.IsAlmostEqualTo(end))
                    return;
                Result.Add(Line.CreateBound(start, end));
            }

            public override bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker)
            {
                AddLines(points, false);
                // False lets the caller go on drawing.
                return false;
            }

            public override bool Polygon(Point3dCollection points)
            {
                AddLines(points, true);
                return false;
            }
        }
    }
}
