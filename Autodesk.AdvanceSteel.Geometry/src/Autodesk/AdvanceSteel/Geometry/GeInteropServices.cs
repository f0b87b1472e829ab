using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Security;
using Autodesk.AdvanceSteel.CADAccess;


namespace Autodesk.AdvanceSteel.Geometry
{
    public sealed partial class GeInteropServices
    {

        unsafe public static void Point2dArray(Point2d[] points, void* astPoints)
        {
            int numPoints = points.Length;

            for (int i = 0; i < numPoints; ++i)
            {
                AstGeomPoint2d* pPoint = points[i].Native;
#if __ACAD_
                NativeHelpers.astGeomPoint2dListCpyPush(astPoints, pPoint);
#else
                NativeMethods.astGeomPoint2dListCpyPush(astPoints, pPoint);
#endif
            }
        }

        unsafe public static void Point3dArray(IEnumerable<Point3d> points, void* astPoints)
        {
            foreach (Point3d point in points)
            {
                AstGeomPoint3d* pPoint = point.Native;
#if __ACAD_
                NativeHelpers.astGeomPoint3dListCpyPush(astPoints, pPoint);
#else
                NativeMethods.astGeomPoint3dListCpyPush(astPoints, pPoint);
#endif
            }
        }

        unsafe public static void Point3dArray(Point3d[] points, void* astPoints)
        {
            int numPoints = points.Length;

            for (int i = 0; i < numPoints; ++i)
            {
                AstGeomPoint3d* pPoint = points[i].Native;
#if __ACAD_
                NativeHelpers.astGeomPoint3dListCpyPush(astPoints, pPoint);
#else
                NativeMethods.astGeomPoint3dListCpyPush(astPoints, pPoint);
#endif
            }
        }
    }
}
