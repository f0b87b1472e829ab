using AcadAdApi = Autodesk.AutoCAD.Geometry;
using RvtAdApi = Autodesk.Revit.DB;

namespace RvtDwgAddon
{
  /// <summary>
  /// Extensions to convert AutoCAD specific classes to the Revit equivalents.
  /// </summary>
  static class AcadRvtExtensions
  {
    /// <summary>
    /// Get the Revit Point3d conversion to an XYZ object.
    /// </summary>
    /// <param name="pt">Source Point3d.</param>
    /// <returns>XYZ Point.</returns>
    internal static RvtAdApi.XYZ ToXYZ(this AcadAdApi.Point3d pt)
    {
      // Coordinates are copied as they are, with no unit or transform change, so the result is in
      // the same units and frame as the drawing point.
      RvtAdApi.XYZ rvtPt = new RvtAdApi.XYZ(pt.X, pt.Y, pt.Z);
      return rvtPt;
    }

    /// <summary>
    /// Get the Revit Vector3d conversion to an XYZ vector.
    /// </summary>
    /// <param name="vec">Source Vector3d.</param>
    /// <returns>XYZ vector.</returns>
    internal static RvtAdApi.XYZ ToXYZ(this AcadAdApi.Vector3d vec)
    {
      // Same component copy as for points; the vector is not normalized, so its length carries
      // over unchanged.
      RvtAdApi.XYZ rvtvec = new RvtAdApi.XYZ(vec.X, vec.Y, vec.Z);
      return rvtvec;
    }
  }
}
