using System;
using CADAccess = Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// The CountableScrewBoltPattern describes a pattern with a countable number of ScrewBolt objects in x and y direction.
  /// </summary>
  public class CountableScrewBoltPattern : ScrewBoltPattern
  {
    /// <summary>
    /// Base for patterns laid out as counts and spacings along x and y. The constructors are
    /// protected, so only subclasses are built.
    /// </summary>
    public override CADAccess.FilerObject.eObjectType Type()
    {
      return CADAccess.FilerObject.eObjectType.kCountableScrewBoltPattern;
    }

    public override bool IsKindOf(CADAccess.FilerObject.eObjectType objType)
    {
      if (objType == CADAccess.FilerObject.eObjectType.kCountableScrewBoltPattern)
        return true;
      return base.IsKindOf(objType);
    }

    protected unsafe CountableScrewBoltPattern(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    protected CountableScrewBoltPattern()
    {
    }

    /// <summary>
    /// Deletes this CountableScrewBoltPattern.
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

    /// <summary>Defines the number of ScrewBolt objects in x axis direction of the pattern.</summary>
    public int Nx
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // -1 marks an unbound wrapper, for Nx here and for Ny below.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CountableScrewBoltPattern_GetNx((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj) : -1;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.CountableScrewBoltPattern_SetNx((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Defines the number of ScrewBolt objects in y axis direction of the pattern.</summary>
    public int Ny
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Same -1 sentinel as Nx.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CountableScrewBoltPattern_GetNy((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj) : -1;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.CountableScrewBoltPattern_SetNy((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Defines the spacing of the ScrewBolt objects in x axis direction of the pattern.</summary>
    public double Dx
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Spacing reads 0 when unbound. The same holds for Dy.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CountableScrewBoltPattern_GetDx((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.CountableScrewBoltPattern_SetDx((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Defines the spacing of the ScrewBolt objects in y axis direction of the pattern.</summary>
    public double Dy
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CountableScrewBoltPattern_GetDy((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.CountableScrewBoltPattern_SetDy((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Returns the length of the pattern.</summary>
    public double Length
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Read-only here. A subclass may hide it with a settable Length of the same name.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CountableScrewBoltPattern_GetLength((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj) : 0;
        }
      }
    }

    /// <summary>Returns the height of the pattern.</summary>
    public double Height
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Read-only here, and hidden by a settable Height in FinitRectScrewBoltPattern.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.CountableScrewBoltPattern_GetHeight((ASObjectsAPI.CountableScrewBoltPattern*)pTrueObj) : 0;
        }
      }
    }

    public override void Accept(IVisitor visitor)
    {
      visitor.visit_CountableScrewBoltPattern(this);
    }
  }
}
