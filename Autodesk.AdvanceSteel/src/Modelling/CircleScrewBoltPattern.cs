/*
 * Exposes a circular screw bolt pattern's radius and bolt count as properties that read and write
 * the native object through m_pFilerObject. Each accessor takes a local copy of the pointer and
 * casts it to the native circle pattern type before calling the matching native getter or setter.
 * When no native object is attached, getters return fixed fallbacks and setters do nothing. Type
 * checks, disposal and visitor dispatch follow the same pattern as the other pattern classes.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Initializes a new CircleScrewBoltPattern object with specified parameters.
  /// The CircleScrewBoltPattern describes pattern with circular structure.
  /// </summary>
  public partial class CircleScrewBoltPattern : ScrewBoltPattern
  {
    #region constructors destructor
    public override FilerObject.eObjectType Type()
    {
      return FilerObject.eObjectType.kCircleScrewBoltPattern;
    }

    public override bool IsKindOf(FilerObject.eObjectType objType)
    {
      if (objType == FilerObject.eObjectType.kCircleScrewBoltPattern)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe CircleScrewBoltPattern(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    internal CircleScrewBoltPattern()
    {
    }
    #endregion

    #region vitrual methods
    /// <summary>
    /// Deletes this CircleScrewBoltPattern.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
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

    #region properties
    /// <summary>Defines the radius of the ScrewBoltPattern.</summary>
    public double Radius
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Returns 0 when no native object is attached, so a zero radius does not by itself show
          // that a native value was read.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CircleScrewBoltPattern_GetRadius((ASObjectsAPI.CircleScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // With no native object attached, the assignment is dropped without an exception, so a
          // later read returns the fallback, not the value that was set.
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.CircleScrewBoltPattern_SetRadius((ASObjectsAPI.CircleScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Defines the number of ScrewBolt objects which should be arranged in the pattern.</summary>
    public int NumberOfScrews
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // The fallback here is -1, unlike the 0 used by Radius, so callers can tell a detached
          // wrapper apart from a stored count of 0.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CircleScrewBoltPattern_GetNumberOfScrews((ASObjectsAPI.CircleScrewBoltPattern*)pTrueObj) : -1;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Any int is passed through; this wrapper checks no range before the native call.
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.CircleScrewBoltPattern_SetNumberOfScrews((ASObjectsAPI.CircleScrewBoltPattern*)pTrueObj, value);
        }
      }
    }
    #endregion

    #region general methods
    public override void Accept(IVisitor visitor)
    {
      // Double dispatch: the visitor's overload for this concrete class is chosen here, not by the
      // caller.
      visitor.visit_CircleScrewBoltPattern(this);
    }
    #endregion
  }
}
