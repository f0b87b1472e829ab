/*
 * Adds finite rectangular settings on top of CountableScrewBoltPattern: the spans Wx and Wy
 * between the first and last bolt, plus a settable Length and Height. Every accessor copies
 * m_pFilerObject and calls the matching native FinitRectScrewBoltPattern function. When no native
 * object is attached, getters return 0 and setters do nothing. setLength and setHeight use a
 * second native overload that also takes a direction value. The Length and Height declared here
 * hide the read-only ones of CountableScrewBoltPattern, which call different native getters.
 */
using System;
using CADAccess = Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Initializes a new FinitRectScrewBoltPattern object with specified parameters.
  /// The FinitRectScrewBoltPattern describes pattern with rectangular structure.
  /// </summary>
  public partial class FinitRectScrewBoltPattern : CountableScrewBoltPattern
  {
    public override CADAccess.FilerObject.eObjectType Type()
    {
      return CADAccess.FilerObject.eObjectType.kFinitRectScrewBoltPattern;
    }

    public override bool IsKindOf(CADAccess.FilerObject.eObjectType objType)
    {
      // kFinitRectScrewBoltPattern is answered here; other tags, including the countable pattern
      // tag, go to the base chain.
      if (objType == CADAccess.FilerObject.eObjectType.kFinitRectScrewBoltPattern)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe FinitRectScrewBoltPattern(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    internal FinitRectScrewBoltPattern()
    {
    }

    /// <summary>
    /// Deletes this FinitRectScrewBoltPattern.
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
          // The base class receives the disposing flag exactly as it arrived.
          base.Dispose(true);
        }

        return;
      }
      base.Dispose(false);
      return;
    }

    /// <summary>Defines the distance between first and last ScrewBolt in x axis direction of the pattern.</summary>
    public double Wx
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Returns 0 when no native object is attached, the same fallback used by every double
          // getter in this class.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_GetWx((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // The write is dropped without an error when no native object is attached.
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_SetWx((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Defines the distance between first and last ScrewBolt in y axis direction of the pattern.</summary>
    public double Wy
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Like Wx, this falls back to 0 rather than the -1 that the count getters of the base
          // class use.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_GetWy((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_SetWy((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>Defines the length of the pattern.</summary>
    public double Length
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // This getter hides CountableScrewBoltPattern.Length, so through a base-typed reference
          // the base getter and CountableScrewBoltPattern_GetLength run instead of this one.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_GetLength((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // The property setter calls the single-value native SetLength; setLength below reaches
          // an overload of the same function that also takes a direction.
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_SetLength((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>
    /// Defines the length of the ScrewBoltPattern.
    /// </summary>
    public void setLength(double dLength, int nDirection)
    {
      unsafe
      {
        ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
        // nDirection is passed to the native overload without any check; this wrapper does not
        // define which values are accepted.
        if (pTrueObj != null)
          ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_SetLength((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj, dLength, nDirection);
      }
    }

    /// <summary>
    /// Defines the height of the ScrewBoltPattern.
    /// </summary>
    public double Height
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // This also hides the base Height getter; the static type of the reference decides which
          // native getter runs.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_GetHeight((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_SetHeight((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj, value);
        }
      }
    }

    /// <summary>
    /// Defines the height of the ScrewBoltPattern.
    /// </summary>
    public void setHeight(double dLength, int nDirection)
    {
      unsafe
      {
        ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
        // Despite its name, dLength carries the new height here; it and nDirection go unchanged to
        // the native SetHeight overload.
        if (pTrueObj != null)
          ASObjectsAPI.CADAccess.FinitRectScrewBoltPattern_SetHeight((ASObjectsAPI.FinitRectScrewBoltPattern*)pTrueObj, dLength, nDirection);
      }
    }

    public override void Accept(IVisitor visitor)
    {
      // Sends the visitor to its overload for this concrete class, so it is not treated as the
      // countable base type.
      visitor.visit_FinitRectScrewBoltPattern(this);
    }
  }
}
