#region Usings
using System;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADLink;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
#endregion //Usings

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Wraps a native grating plate. Every property reads or writes the native object directly, and a
  /// wrapper with no native object returns defaults and ignores writes.
  /// </summary>
  public class Grating : Plate
  {
    /// <summary>
    /// Specific types for the grating.
    /// </summary>
    public enum eGratingType : int
    {
      /// <summary>
      /// Standard grating.
      /// </summary>
      kStandard = 0,
      /// <summary>
      /// Variable grating.
      /// </summary>
      kVariable = 1,
      /// <summary>
      /// Bar defined.
      /// </summary>
      kBar = 2
    }

    /// <summary>
    /// AutoCAD entity custom type
    /// </summary>
    public override eObjectType Type()
    {
      return eObjectType.kGrating;
    }

    /// <summary>
    /// IsKindOf type check
    /// </summary>
    public override bool IsKindOf(eObjectType objType)
    {
      if (objType == eObjectType.kGrating)
        return true;
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// Normal constructor
    /// </summary>
    internal unsafe Grating(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    /// <summary>
    /// Default constructor
    /// </summary>
    internal Grating() { }

    private unsafe void DisposeMembers()
    {}

    #region Static functions

    /// <summary>
    /// Creates a basic grating from a polyline.
    /// </summary>
    /// <param name="poly">Polyline describing the Grating.</param>
    /// <returns>The new grating, or null if it could not be created.</returns>
    public static unsafe Grating Create(Polyline3d poly)
    {
      Grating grating = null;
      // The polyline is passed by its native pointer, so poly must not be null; a null here raises
      // an exception before anything is created.
      ASObjectsAPI.Grating* pCgrating = Module1.egl((AstGeomPolyline3d*)poly.Native);
      // A null native result means creation failed, and the method then returns null instead of
      // throwing.
      if (pCgrating != null)
        grating = new Grating((ASObjectsAPI.FilerObject*)pCgrating);
      return grating;
    }

    #endregion // Static functions

    #region Properties

    /// <summary>
    /// Gets or sets the type of the Grating.
    /// </summary>
    public unsafe eGratingType GratingType
    {
      get
      {
        // Starts at 0, so a detached wrapper reports kStandard.
        int type = 0;
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          type = (int)Module1.egk((ASObjectsAPI.Grating*)pFilerObj);
        // The native value is cast without range checking, so a code outside 0 to 2 comes back as
        // an unnamed enum value.
        return (eGratingType)type;
      }
      set
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.egj((ASObjectsAPI.Grating*)pFilerObj, (ASObjectsAPI.Grating.eGratingType)value);
      }
    }

    /// <summary>
    /// Gets or sets whether Grating are hatched using 45 deg standard hatch.
    /// </summary>
    public unsafe bool IsUsingStandardHatch
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        bool bIsUsingStandardHatch = false;
        if (pFilerObj != null)
          bIsUsingStandardHatch = Module1.egi((ASObjectsAPI.Grating*)pFilerObj);
        return bIsUsingStandardHatch;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.egh((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Sets all 45 degrees line hatching using Advance Steel profile hatching.
    /// </summary>
    public unsafe void SetUseStandardHatch()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.egh((ASObjectsAPI.Grating*)pFilerObj, true);
    }

    /// <summary>
    /// Gets or sets the type of Grating Connector.
    /// </summary>
    public unsafe eConnectorType ConnectorType
    {
      get 
      {
        // Starts at 0, so a detached wrapper reports kNone.
        int type = 0;
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          type = (int)Module1.egd((ASObjectsAPI.Grating*)pFilerObj);
        return (eConnectorType)type;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.egc((ASObjectsAPI.Grating*)pFilerObj, (ASObjectsAPI.Grating.eConnectorType)value);
      }
    }

    /// <summary>
    /// Gets or sets the quantity of connectors used on perimeter.
    /// </summary>
    public unsafe int ConnectorQuantity
    {
      get 
      {
        // Starts at -1 so a detached wrapper can be told apart from a real quantity of 0.
        int value = -1;
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          value = Module1.efz((ASObjectsAPI.Grating*)pFilerObj);
        return value;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efy((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets whether profiles are top align or not.
    /// </summary>
    public unsafe bool IsTopOnUpperPlane
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        bool bIsTopOnUpperPlane = false;
        if (pFilerObj != null)
          bIsTopOnUpperPlane = Module1.efx((ASObjectsAPI.Grating*)pFilerObj);
        return bIsTopOnUpperPlane;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efw((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Sets whether profiles are top align or not.
    /// </summary>
    public unsafe void SetTopOnUpperPlane()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.efw((ASObjectsAPI.Grating*)pFilerObj, true);
    }

    /// <summary>
    /// Sets the Grating direction vector.
    /// </summary>
    public unsafe Vector3d Direction
    {
      // The property has no getter; the direction can only be set, or turned with
      // RotateDirectionBy.
      set
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efu((ASObjectsAPI.Grating*)pFilerObj, (AstGeomVector3d*)value.Native);
      }
    }

    /// <summary>
    /// Rotates the Grating direction by an angle.
    /// </summary>
    /// <param name="dAngle">The angle to rotate (in degree measure)</param>
    public unsafe void RotateDirectionBy(double dAngle)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.eft((ASObjectsAPI.Grating*)pFilerObj, dAngle);
    }

    /// <summary>
    /// Gets or sets whether Grating bars are having a database defined coating.
    /// </summary>
    public unsafe bool IsMatCoatDbDefined
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        bool bIsMatCoatDbDefined = false;
        if (pFilerObj != null)
          bIsMatCoatDbDefined = Module1.efs((ASObjectsAPI.Grating*)pFilerObj);
        return bIsMatCoatDbDefined;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efr((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Sets whether Grating bars are having a database defined coating.
    /// </summary>
    public unsafe void SetMatCoatDbDefined()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.efr((ASObjectsAPI.Grating*)pFilerObj, true);
    }

    /// <summary>
    /// Gets or sets the left extension in width direction.
    /// </summary>
    public unsafe double WidthExtensionLeft
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double extLeft = 0;
        if (pFilerObj != null)
          extLeft = Module1.efk((ASObjectsAPI.Grating*)pFilerObj);
        return extLeft;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efj((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the right extension in width direction.
    /// </summary>
    public unsafe double WidthExtensionRight
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double extRight = 0;
        if (pFilerObj != null)
          extRight = Module1.efi((ASObjectsAPI.Grating*)pFilerObj);
        return extRight;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efh((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the use of ED from Material standard..
    /// </summary>
    public unsafe bool IsUsingStandardED
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        bool bIsUsingStandardED = false;
        if (pFilerObj != null)
          bIsUsingStandardED = Module1.efg((ASObjectsAPI.Grating*)pFilerObj);
        return bIsUsingStandardED;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.eff((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets or sets the user-defined ED.
    /// </summary>
    public unsafe double EDValue
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        // The user value is only stored here; whether it takes effect depends on
        // IsUsingStandardED.
        double dEDValue = 0;
        if (pFilerObj != null)
          dEDValue = Module1.efe((ASObjectsAPI.Grating*)pFilerObj);
        return dEDValue;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efd((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Gets the ED computed from geometry.
    /// </summary>
    public unsafe double OEDValue
    {
      // Read-only counterpart of EDValue, computed by the native object from the geometry.
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double dUnknown = 0;
        if (pFilerObj != null)
          dUnknown = Module1.efc((ASObjectsAPI.Grating*)pFilerObj);
        return dUnknown;
      }
    }

    /// <summary>
    /// Gets or sets the ID of the selected Grating Connector.
    /// </summary>
    public unsafe int ConnectorKey
    {
      get 
      {
        // -1 stands for "no native object" and does not mean a valid connector ID.
        int value = -1;
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          value = Module1.efb((ASObjectsAPI.Grating*)pFilerObj);
        return value;
      }
      set 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        if (pFilerObj != null)
          Module1.efa((ASObjectsAPI.Grating*)pFilerObj, value);
      }
    }

    /// <summary>
    /// Changes the length on span direction.
    /// </summary>
    /// <param name="dNewLength">The new length to set.</param>
    public unsafe void SetLengthOnSpanDirection(double dNewLength)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.eev((ASObjectsAPI.Grating*)pFilerObj, dNewLength);
    }

    /// <summary>
    /// Changes the width on span direction.
    /// </summary>
    /// <param name="dNewWidth">The new width to set.</param>
    public unsafe void SetWidthOnSpanDirection(double dNewWidth)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.eeu((ASObjectsAPI.Grating*)pFilerObj, dNewWidth);
    }

    /// <summary>
    /// Returns the paint area.
    /// </summary>
    /// <returns>The paint area.</returns>
    public unsafe double GetExactPaintArea()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      // Returns 0 without a native object, which cannot be told apart from an empty area.
      double paintArea = 0;
      if (pFilerObj != null)
        paintArea = Module1.eet((ASObjectsAPI.Grating*)pFilerObj);
      return paintArea;
    }

    /// <summary>
    /// Returns the quantity of bearing bar.
    /// </summary>
    public unsafe int BearingBarQuantity
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        // -1 is returned without a native object; the same applies to the other bar quantity and
        // bar spacing getters below.
        int value = -1;
        if (pFilerObj != null)
          value = Module1.ees((ASObjectsAPI.Grating*)pFilerObj);
        return value;
      }
    }

    /// <summary>
    /// Returns the quantity of cross bar.
    /// </summary>
    public unsafe int CrossBarQuantity
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        int value = -1;
        if (pFilerObj != null)
          value = Module1.eer((ASObjectsAPI.Grating*)pFilerObj);
        return value;
      }
    }

    /// <summary>
    /// Returns the spacing distance of bearing bar.
    /// </summary>
    public unsafe double BearingBarSpacingDistance
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double dSpacing = 0;
        if (pFilerObj != null)
          dSpacing = Module1.eeq((ASObjectsAPI.Grating*)pFilerObj);
        return dSpacing;
      }
    }

    /// <summary>
    /// Returns the spacing distance of cross bar.
    /// </summary>
    public unsafe double CrossBarSpacingDistance
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double dSpacing = 0;
        if (pFilerObj != null)
          dSpacing = Module1.eep((ASObjectsAPI.Grating*)pFilerObj);
        return dSpacing;
      }
    }


    /// <summary>
    /// Returns the spacing of bearing bar (e.g. 30...).
    /// </summary>
    public unsafe int BearingBarSpacing
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        // An integer spacing, unlike the double BearingBarSpacingDistance above; the two come from
        // different native calls.
        int iValue = -1;
        if (pFilerObj != null)
          iValue = Module1.eeo((ASObjectsAPI.Grating*)pFilerObj);
        return iValue;
      }
    }

    /// <summary>
    /// Returns the spacing of cross bar (e.g. 38...)
    /// </summary>
    public unsafe int CrossBarSpacing
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        int iValue = -1;
        if (pFilerObj != null)
          iValue = Module1.een((ASObjectsAPI.Grating*)pFilerObj);
        return iValue;
      }
    }

    /// <summary>
    /// Returns the thickness of a bearing bar.
    /// </summary>
    public unsafe double ThicknessOfABearingBar
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double dThickness = 0;
        if (pFilerObj != null)
          dThickness = Module1.eem((ASObjectsAPI.Grating*)pFilerObj);
        return dThickness;
      }
    }

    /// <summary>
    /// Returns the thickness of a cross bar.
    /// </summary>
    public unsafe double ThicknessOfACrossBar
    {
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double dThickness = 0;
        if (pFilerObj != null)
          dThickness = Module1.eel((ASObjectsAPI.Grating*)pFilerObj);
        return dThickness;
      }
    }

    #endregion // Properties

    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      visitor.visit_Grating(this);
    }

    #region IDispose Members

    /// <summary>
    /// DisposableObject overridden method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      // Same disposal pattern as the other wrappers: members first, then the base, with the base
      // release guaranteed by finally.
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

    /// <summary>
    /// Specific types for the grating connector.
    /// </summary>
    public enum eConnectorType : int
    {
      /// <summary>
      /// No grating connector.
      /// </summary>
      kNone = 0,
      /// <summary>
      /// Standard grating connector.
      /// </summary>
      kDatabaseDefined = 1,
      /// <summary>
      /// Custom grating connector.
      /// </summary>
      kCustom = 2,
      /// <summary>
      /// Connector from list.
      /// </summary>
      kFromList = 3
    }
  }
}
