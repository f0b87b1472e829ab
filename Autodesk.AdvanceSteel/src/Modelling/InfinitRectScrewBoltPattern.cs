#region Usings
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using System;
using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
#endregion // Usings

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Managed view of a native rectangular bolt pattern; Wx and Wy are read from and written to the
  /// native object on each access, and this class holds no copy of them.
  /// </summary>
  public class InfinitRectScrewBoltPattern : CountableScrewBoltPattern
  {
    /// <summary>
    /// Returns type of this InfinitRectScrewBoltPattern.
    /// </summary>
    /// <returns>kInfinitRectScrewBoltPattern</returns>
    public override eObjectType Type()
    {
      // Dispatch code compares against this value, so it has to stay distinct from the type
      // returned by the base pattern class.
      return eObjectType.kInfinitRectScrewBoltPattern;
    }

    /// <summary>
    /// Determines whether this InfinitRectScrewBoltPattern object is a specified type.
    /// </summary>
    /// <param name="objType">The type to compare</param>
    /// <returns>True if objType is equal to kInfinitRectScrewBoltPattern</returns>
    public override bool IsKindOf(eObjectType objType)
    {
      if (objType == eObjectType.kInfinitRectScrewBoltPattern)
        return true;
      // Falling back to the base check lets this pattern also answer true for every type its
      // ancestors report.
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// InfinitRectScrewBoltPattern constructor.
    /// </summary>
    internal unsafe InfinitRectScrewBoltPattern(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    /// <summary>
    /// Default constructor.
    /// </summary>
    internal InfinitRectScrewBoltPattern() { }

    /// <summary>
    /// Holds no managed state of its own; it exists so that Dispose(true) can release class members
    /// before the base releases the native object.
    /// </summary>
    private unsafe void DisposeMembers()
    {}

    #region Properties

    /// <summary>
    /// Gets or sets the pitch of the bolts along X axis. 
    /// </summary>
    public unsafe double Wx
    {
      get 
      {
        // The field is copied once into a local so the null test and the native call use the same
        // pointer.
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double dWx = 0;
        if (pFilerObj != null)
          dWx = Module1.egw((ASObjectsAPI.InfinitRectScrewBoltPattern*)pFilerObj);
        return dWx;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        // Without a native object the assignment is silently dropped, so reading the value back
        // afterwards gives 0.
        if (pFilerObj != null)
          Module1.egv((ASObjectsAPI.InfinitRectScrewBoltPattern*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the pitch of the bolts along Y axis. 
    /// </summary>
    public unsafe double Wy
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        // Follows the same pattern as Wx: a detached wrapper reads 0 and ignores writes.
        double dWy = 0;
        if (pFilerObj != null)
          dWy = Module1.egu((ASObjectsAPI.InfinitRectScrewBoltPattern*)pFilerObj);
        return dWy;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.egt((ASObjectsAPI.InfinitRectScrewBoltPattern*)pFilerObj, value);
      }
    }

    #endregion // Properties            

    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      // Double dispatch: the visitor receives this object under its most derived type.
      visitor.visit_InfinitRectScrewBoltPattern(this);
    }

    #region IDispose Members

    /// <summary>
    /// DisposableObject overridden method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      if (disposing)
      {
          // The finally block makes the base release run even if member cleanup throws.
          try
          {
              DisposeMembers();

          }
          finally
          {
              base.Dispose(true);
          }

      }
      else
      {
          // On the finalizer path only the base is called, because other managed objects may
          // already have been finalized.
          base.Dispose(false);
      }
    }

    #endregion

  }
}
