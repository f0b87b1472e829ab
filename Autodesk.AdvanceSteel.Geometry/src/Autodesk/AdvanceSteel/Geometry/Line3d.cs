/*
 * Wraps a native three-dimensional line through the inherited m_pNative pointer. The two Set
 * overloads define it through Module1.wp, from two points or from a point and a direction, and
 * PointOnLine and Direction read it back as new Point3d and Vector3d values. Dispose(true) calls
 * DisposeManaged first, and a finally block guarantees that base.Dispose(true) still runs.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
  public class Line3d : Curve3d
  {
    private void DisposeManaged()
    {
    }

    /// <summary>
    /// Both overloads call Module1.wp, with the second argument's type selecting the native
    /// overload, and return this so calls can be chained.
    /// </summary>
    public unsafe Line3d Set(Point3d ptOnLine1, Point3d ptOnLine2)
    {
      AstGeomLine3d* astGeomLine3dPtr = (AstGeomLine3d*) this.m_pNative;
      Point3d ptOnLine = ptOnLine1;
      Point3d ptOnLine2_1 = ptOnLine2;
      Module1.wp(astGeomLine3dPtr, ptOnLine.Native, ptOnLine2_1.Native);
      return this;
    }

    public unsafe Line3d Set(Point3d ptOnLine, Vector3d vDir)
    {
      AstGeomLine3d* astGeomLine3dPtr = (AstGeomLine3d*) this.m_pNative;
      Point3d ptOnLine1 = ptOnLine;
      Vector3d vDir1 = vDir;
      Module1.wp(astGeomLine3dPtr, ptOnLine1.Native, vDir1.Native);
      return this;
    }

    public unsafe Point3d PointOnLine => new Point3d(Module1.wn((AstGeomLine3d*) this.m_pNative));

    public unsafe Vector3d Direction => new Vector3d(Module1.wm((AstGeomLine3d*) this.m_pNative));

    public unsafe AstGeomLine3d* Native
    {
      get => (AstGeomLine3d*)this.m_pNative;
      // Assigning Native passes the current and new pointers to Module1.wo without changing
      // m_pNative.
      set => Module1.wo((AstGeomLine3d*) this.m_pNative, value);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        try
        {
          this.DisposeManaged();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
        base.Dispose(false);
    }
  }
}
