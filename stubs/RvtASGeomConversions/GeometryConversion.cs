// The add-in's own conversions between the host's geometry (feet, XYZ, Transform) and the steel layer's (millimetres, Point3d, Vector3d, Matrix3d).
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using ASPoint3d = Autodesk.AdvanceSteel.Geometry.Point3d;
using ASVector3d = Autodesk.AdvanceSteel.Geometry.Vector3d;
using ASMatrix3d = Autodesk.AdvanceSteel.Geometry.Matrix3d;
using ASPolyline3d = Autodesk.AdvanceSteel.Geometry.Polyline3d;
using ASVertexInfo = Autodesk.AdvanceSteel.Geometry.VertexInfo;

namespace RvtASGeomConversions
{
    public static class GeometryConversion
    {
        /// <summary>
        /// Millimetres in one foot: the host works in feet, the steel layer in millimetres.
        /// </summary>
        public const double MMPerFoot = 304.8;

        public static double ScaleToFeet(this double mm)
        {
            return mm / MMPerFoot;
        }

        public static double ScaleToMM(this double feet)
        {
            return feet * MMPerFoot;
        }

        public static double ScaleToFeetsSquared(this double mm2)
        {
            return mm2 / (MMPerFoot * MMPerFoot);
        }

        public static double ScaleToCubicFeet(this double mm3)
        {
            return mm3 / (MMPerFoot * MMPerFoot * MMPerFoot);
        }

        public static XYZ ScaleToFeet(this XYZ mm)
        {
            return mm / MMPerFoot;
        }

        public static XYZ ScaleToMM(this XYZ feet)
        {
            return feet * MMPerFoot;
        }

        public static ASPoint3d ScaleToFeet(this ASPoint3d mm)
        {
            return new ASPoint3d(mm.x / MMPerFoot, mm.y / MMPerFoot, mm.z / MMPerFoot);
        }

        public static ASPoint3d ScaleToMM(this ASPoint3d feet)
        {
            return new ASPoint3d(feet.x * MMPerFoot, feet.y * MMPerFoot, feet.z * MMPerFoot);
        }

        /// <summary>
        /// A copy of the polyline scaled from millimetres to feet: its vertices, and its arcs'
        /// radii and centres.
        /// </summary>
        public static ASPolyline3d ScaleToFeet(this ASPolyline3d mm)
        {
            if (mm == null)
                return null;
            ASPolyline3d feet = new ASPolyline3d(mm);
            ASPoint3d[] vertices = mm.Vertices;
            ASVertexInfo[] infos = mm.VertexInformation;
            for (int i = 0; i < vertices.Length; ++i)
            {
                feet.SetVertexAt(i, vertices[i].ScaleToFeet());
                if (infos[i].Type == ASVertexInfo.VertexInfoType.AsVertStraight)
                    continue;
                infos[i].Radius = infos[i].Radius.ScaleToFeet();
                infos[i].Center = infos[i].Center.ScaleToFeet();
                feet.SetVertexInfoAt(i, infos[i]);
            }
            return feet;
        }

        public static double ToDegrees(this double radians)
        {
            return radians * 180.0 / Math.PI;
        }

        public static double ToRadians(this double degrees)
        {
            return degrees * Math.PI / 180.0;
        }

        public static ASPoint3d ToPoint(this XYZ xyz)
        {
            return new ASPoint3d(xyz.X, xyz.Y, xyz.Z);
        }

        public static ASVector3d ToVector(this XYZ xyz)
        {
            return new ASVector3d(xyz.X, xyz.Y, xyz.Z);
        }

        public static XYZ ToXYZ(this ASPoint3d pt)
        {
            return new XYZ(pt.x, pt.y, pt.z);
        }

        public static XYZ ToXYZ(this ASVector3d v)
        {
            return new XYZ(v.x, v.y, v.z);
        }

        /// <summary>
        /// The steel coordinate system as a host transform; the origin is scaled to feet.
        /// </summary>
        public static Transform ToTransform(this ASMatrix3d m)
        {
            ASPoint3d origin;
            ASVector3d x, y, z;
            m.GetCoordSystem(out origin, out x, out y, out z);
            Transform trf = Transform.Identity;
            trf.Origin = origin.ScaleToFeet().ToXYZ();
            trf.BasisX = x.ToXYZ();
            trf.BasisY = y.ToXYZ();
            trf.BasisZ = z.ToXYZ();
            return trf;
        }

        /// <summary>
        /// The host transform as a steel coordinate system; the origin is scaled to millimetres.
        /// </summary>
        public static ASMatrix3d ToMatrix3d(this Transform trf)
        {
            ASMatrix3d m = new ASMatrix3d();
            m.SetCoordSystem(trf.Origin.ToPoint().ScaleToMM(), trf.BasisX.ToVector(), trf.BasisY.ToVector(), trf.BasisZ.ToVector());
            return m;
        }

        /// <summary>
        /// The vector rotated by angle (radians) around axis (right hand rule).
        /// </summary>
        public static XYZ RotateBy(XYZ v, XYZ axis, double angle)
        {
            XYZ k = axis.Normalize();
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            return v * cos + k.CrossProduct(v) * sin + k * (k.DotProduct(v) * (1 - cos));
        }

        public static bool IsParallelTo(XYZ a, XYZ b, double tolerance)
        {
            return a.Normalize().CrossProduct(b.Normalize()).GetLength() <= tolerance;
        }
    }
}
