#region Usings
using System;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink;
using Autodesk.AdvanceSteel.ConstructionHelper;
using System.Runtime.InteropServices;

using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
#endregion //Usings

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Wraps a native notch cut in a plate contour. Each property maps to a pair of native getter and
  /// setter calls, and a detached wrapper returns 0 and ignores writes.
  /// </summary>
  public partial class PlateContourNotch : PlateFeatVertex
  {
    /// <summary>
    /// AutoCAD entity custom type
    /// </summary>
    public override eObjectType Type()
    {
      return eObjectType.kPlateContourNotch;
    }

    /// <summary>
    /// IsKindOf type check
    /// </summary>
    public override bool IsKindOf(eObjectType objType)
    {
      if (objType == eObjectType.kPlateContourNotch)
        return true;
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// Normal constructor
    /// </summary>
    internal unsafe PlateContourNotch(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    /// <summary>
    /// Default constructor
    /// </summary>
    internal PlateContourNotch() { }

    private unsafe void DisposeMembers()
    {}

    #region Properties

    /// <summary>
    /// Gets or sets the Spacing of the notch (GAP).  
    /// </summary>
    public unsafe double Gap
    {
      get 
      {
        // Gap is only the stored spacing; whether it is used is set through SetUseGap.
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double gap = 0;
        if (pFilerObj != null)
          gap = Module1.etg((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return gap;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.eth((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the width of the notch.
    /// </summary>
    public unsafe double Width
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double width = 0;
        if (pFilerObj != null)
          width = Module1.ete((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return width;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.etf((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the height of the notch.
    /// </summary>
    public unsafe double Length
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        // The value behind the Length property is the notch height, as its summary states.
        double length = 0;
        if (pFilerObj != null)
          length = Module1.etc((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return length;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.etd((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the length increment of the notch.
    /// </summary>
    public unsafe double LengthIncrement
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double increment = 0;
        if (pFilerObj != null)
          increment = Module1.eta((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return increment;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.etb((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the radius.
    /// </summary>
    public unsafe double Radius
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double radius = 0;
        if (pFilerObj != null)
          radius = Module1.esy((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return radius;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.esz((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the Radius offset.
    /// </summary>
    public unsafe double RadIncrement
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double radIncrement = 0;
        if (pFilerObj != null)
          radIncrement = Module1.esw((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return radIncrement;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.esx((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Sets the shape of the notch (inner or outer). 
    /// </summary>
    public unsafe FilerObject.eContourTypes ContourType
    {
      // The property has no getter; the contour type can only be written.
      set
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.esp((ASObjectsAPI.PlateContourNotch*)pFilerObj, (ASObjectsAPI.FilerObject.eContourTypes)value);
      }
    }

    /// <summary>
    /// Gets the clip type of the notch.
    /// </summary>
    public unsafe eZClip ClipType
    {
      get 
      {
        // Starts at 0; with no native object the cast gives whatever eZClip has at 0.
        int type = 0;
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          type = (int)Module1.esk((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return (eZClip)type;
      }
    }

    /// <summary>
    /// Gets or sets the boring out default allowance value.
    /// </summary>
    public unsafe int BoringOut
    {
      get 
      {
        // An integer allowance; a detached wrapper reads 0.
        int punch = 0;
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          punch = Module1.esm((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return punch;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.esn((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Get/Set the straight cut.
    /// </summary>
    public unsafe bool IsStraightCut
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        bool bStraightCut = false;
        if (pFilerObj != null)
          bStraightCut = Module1.ess((ASObjectsAPI.PlateContourNotch*)pFilerObj);
        return bStraightCut;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.esr((ASObjectsAPI.PlateContourNotch*)pFilerObj, value);
      }
    }

    #endregion // Properties

    #region Methods


    /// <summary>
    /// Creates an upper clip along the height axes of the notch.
    /// </summary>
    /// <param name="val">The value of the clip from the upper base.</param>
    public unsafe void AddUpperClip(double val)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.esl((ASObjectsAPI.PlateContourNotch*)pFilerObj, val);
    }

    /// <summary>
    /// Deletes the value of the upper clips.
    /// </summary>
    public unsafe void DelUpperClip()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.esi((ASObjectsAPI.PlateContourNotch*)pFilerObj);
    }

    /// <summary>
    /// Returns the notch upper clip value (from the upper base).
    /// </summary>
    public unsafe double GetUpperClip()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      double dValue = 0;
      // Returns 0 both without a native object and when the native object reports 0.
      if (pFilerObj != null)
        dValue = Module1.esj((ASObjectsAPI.PlateContourNotch*)pFilerObj);
      return dValue;
    }

    /// <summary>
    /// Creates a lower clip along the height axes of the notch.
    /// </summary>
    /// <param name="val">The value of the clip from the lower base.</param>
    public unsafe void AddLowerClip(double val)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.esh((ASObjectsAPI.PlateContourNotch*)pFilerObj, val);
    }

    /// <summary>
    /// Deletes the value of the lower clips.
    /// </summary>
    public unsafe void DelLowerClip()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.esg((ASObjectsAPI.PlateContourNotch*)pFilerObj);
    }

    /// <summary>
    /// Returns the notch lower clip value (from the lower base).
    /// </summary>
    public unsafe double GetLowerClip()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      double dValue = 0;
      if (pFilerObj != null)
        dValue = Module1.esf((ASObjectsAPI.PlateContourNotch*)pFilerObj);
      return dValue;
    }

    /// <summary>
    /// Returns the number of ECSs needed to define this notch.
    /// </summary>
    public unsafe short GetNumberOfEcs()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      // A short count; 0 is returned without a native object.
      short nValue = 0;
      if (pFilerObj != null)
        nValue = Module1.esb((ASObjectsAPI.PlateContourNotch*)pFilerObj);
      return nValue;
    }

    /// <summary>
    /// Sets the Use GAP flag on this notch.
    /// </summary>
    /// <param name="bUseGap">The Use GAP flag.</param>
    public unsafe void SetUseGap([MarshalAs(UnmanagedType.U1)] bool bUseGap)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.edf((ASObjectsAPI.FeatureObject*)pFilerObj, bUseGap);
    }



    #endregion // Methods


    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      visitor.visit_PlateContourNotch(this);
    }

    #region IDispose Members

    /// <summary>
    /// DisposableObject overridden method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      // Members are released first, then the base releases the native object.
      if (disposing)
      {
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
          base.Dispose(false);
      }
    }

    #endregion

  }
}
