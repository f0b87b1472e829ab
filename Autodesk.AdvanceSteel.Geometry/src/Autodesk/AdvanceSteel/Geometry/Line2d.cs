/*
 * Wraps a native two-dimensional line behind the inherited m_pNative pointer. The line can be
 * defined from two points or from a point and a direction, read back as a point and a direction,
 * and compared with another Line2d for colinearity under a tolerance. Each call casts the pointer
 * to AstGeomLine2d* and forwards to a Module1 routine.
 */
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Geometry
{
  public class Line2d : Curve2d
  {
    private void DisposeManaged()
    {
    }

    /// <summary>
    /// Both Set overloads call Module1.wk; the type of the second argument selects the native
    /// overload, and each returns this for chaining.
    /// </summary>
    public unsafe Line2d Set(Point2d ptOnLine1, Point2d ptOnLine2)
    {
      AstGeomLine2d* astGeomLine2dPtr = (AstGeomLine2d*) this.m_pNative;
      Point2d ptOnLine = ptOnLine1;
      Point2d ptOnLine2_1 = ptOnLine2;
      Module1.wk(astGeomLine2dPtr, ptOnLine.Native, ptOnLine2_1.Native);
      return this;
    }

    public unsafe Line2d Set(Point2d ptOnLine, Vector2d vDir)
    {
      AstGeomLine2d* astGeomLine2dPtr = (AstGeomLine2d*) this.m_pNative;
      Point2d ptOnLine1 = ptOnLine;
      Vector2d vDir1 = vDir;
      Module1.wk(astGeomLine2dPtr, ptOnLine1.Native, vDir1.Native);
      return this;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsColinearTo(Line2d other, Tol tol)
    {
      // Reads other.m_pNative directly, so a null other throws NullReferenceException before any
      // native call is made.
      AstGeomLine2d* pOther = (AstGeomLine2d*) other.m_pNative;
      return Module1.wj((AstGeomLine2d*) this.m_pNative, pOther, tol.Native);
    }

    public unsafe Point2d PointOnLine => new Point2d(Module1.wh((AstGeomLine2d*) this.m_pNative));

    public unsafe Vector2d Direction => new Vector2d(Module1.wg((AstGeomLine2d*) this.m_pNative));

    public unsafe AstGeomLine2d* Native
    {
      get => (AstGeomLine2d*)this.m_pNative;
      // Passes both pointers to Module1.wi and leaves m_pNative unchanged.
      set => Module1.wi((AstGeomLine2d*) this.m_pNative, value);
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        // The finally block guarantees base.Dispose(true) runs even if DisposeManaged throws.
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
