using Autodesk.Revit.DB;

namespace Autodesk.SteelConnectionsDB
{
    /// <summary>
    /// This static class contains reusable extensions methods to convert
    /// AutoCAD API classes to Revit API classes.
    /// </summary>
    internal static class AcadRvtExtensions
    {
        /// <summary>
        /// Copies the coordinates one to one with no unit or axis conversion, so the point must
        /// already be in the units Revit expects.
        /// </summary>
        internal static XYZ ToXYZ(this Autodesk.AutoCAD.Geometry.Point3d pt)
        {
            XYZ xyz = new XYZ(pt.X, pt.Y, pt.Z);
            return xyz;
        }

        /// <summary>
        /// Vectors map the same way as points; no normalisation is applied, so length is kept.
        /// </summary>
        internal static XYZ ToXYZ(this Autodesk.AutoCAD.Geometry.Vector3d vec)
        {
            XYZ xyz = new XYZ(vec.X, vec.Y, vec.Z);
            return xyz;
        }
    }
}
