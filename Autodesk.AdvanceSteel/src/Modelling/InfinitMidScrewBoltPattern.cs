/*
 * Wraps a native infinite screw bolt pattern as a CountableScrewBoltPattern without adding
 * properties: Nx, Ny, Dx, Dy, Length and Height all come from the base class. It supplies only its
 * type tag, a kind-of check, visitor dispatch to visit_InfinitMidScrewBoltPattern and disposal
 * that forwards to the base.
 */
using System;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Initializes a new InfinitMidScrewBoltPattern object with specified parameters.
  /// The InfinitMidScrewBoltPattern describes infinite pattern.
  /// </summary>
  public class InfinitMidScrewBoltPattern : CountableScrewBoltPattern
  {
    #region constructors destructor
    public override CADAccess.FilerObject.eObjectType Type()
    {
      return CADAccess.FilerObject.eObjectType.kInfinitMidScrewBoltPattern;
    }

    public override bool IsKindOf(CADAccess.FilerObject.eObjectType objType)
    {
      // Its own tag is checked first; every other tag, including the countable pattern tag, is
      // answered by the base chain.
      if (objType == CADAccess.FilerObject.eObjectType.kInfinitMidScrewBoltPattern)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe InfinitMidScrewBoltPattern(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    internal InfinitMidScrewBoltPattern()
    {
    }

    /// <summary>
    /// Deletes this InfinitMidScrewBoltPattern.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The disposing flag reaches the base unchanged in both branches.
      if (disposing)
      {
        try
        {
        }
        finally
        {
          base.Dispose(true);
        }

        return;
      }
      base.Dispose(false);
      return;
    }
    #endregion

    #region general methods
    public override void Accept(IVisitor visitor)
    {
      // Sends the visitor to the overload for this concrete class rather than the base type's.
      visitor.visit_InfinitMidScrewBoltPattern(this);
    }
    #endregion
  }
}
