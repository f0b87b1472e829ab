using System;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  /// <summary>
  /// Wraps a native model view object. Every accessor reads the native pointer once and falls back
  /// to a fixed default when it is null, so a disposed or unbound wrapper never calls into native
  /// code.
  /// </summary>
  public class ModelViewObject : BuildingStructureItem, Autodesk.AdvanceSteel.ConstructionHelper.ICamera
  {
    public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
    {
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kModelViewObject;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // Only the exact model view tag is matched here. Every other tag is passed up the base
      // chain, so asking about a base type still returns true.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kModelViewObject)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe ModelViewObject(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    /// <summary>
    /// Initializes a ModelViewObject on which you can use the GetModelViewType virtual function to determine the properties of the model view.
    /// </summary>
    internal ModelViewObject()
    {
    }

    /// <summary>
    /// The value returned by GetModelViewType. Subclasses override that method to report a value
    /// other than kModelView.
    /// </summary>
    public enum eModelViewType
    {
      kUnkType,
      kModelView,
      kLevel,
      kAll
    }

    /// <summary>
    /// Deletes this ModelViewObject. 
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The empty try with the base call in finally means base cleanup always runs, even if an
      // asynchronous exception strikes at this point. The same shape recurs in every Dispose
      // override in these files.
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

    /// <summary>
    /// Returns the specific type of the ModelViewObject object. It is a virtual member function so that you may auto-discover all of its properties. 
    /// </summary>
    public virtual eModelViewType GetModelViewType()
    {
      // A plain model view always reports kModelView. Subclasses override this so callers can tell
      // the kinds apart without casting.
      return BuildingStructure.ModelViewObject.eModelViewType.kModelView;
    }

    /// <summary>
    /// Defines the size ratio between the model geometry in real world and the graphical output on screen, drawing sheets, etc. You can use this parameter to display large structures in smaller scale. 
    /// </summary>
    public virtual double Scale
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Returns 0 when the native object is gone. A scale of 0 therefore means either an
          // unbound wrapper or a real zero value.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.ModelViewObject_GetScale((ASObjectsAPI.ModelViewObject*)pTrueObj) : 0;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // When the native object is absent, the setter silently does nothing. No exception is
          // raised.
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.ModelViewObject_SetScale((ASObjectsAPI.ModelViewObject*)pTrueObj, value);
        }
      }
    }

    /// <summary>
    /// Defines the detail style of the 2D elements in the model view.
    /// </summary>
    public virtual int DetailStyle
    {
      get
      {
        unsafe
        {
          // -1 is the sentinel for no native object. It is returned when the pointer is null.
          int ret = -1;
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ret = ASObjectsAPI.CADAccess.ModelViewObject_GetDetailStyle((ASObjectsAPI.ModelViewObject*)pTrueObj);
          return ret;
        }
      }
    }

    /// <summary>
    /// Defines from which settings file (DWF or project) the detail style of the 2D screen elements is taken.  
    /// </summary>
    public virtual int DetailStyleLocation
    {
      get
      {
        unsafe
        {
          // Same -1 sentinel as DetailStyle, returned when there is no native object.
          int ret = -1;
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          if (pTrueObj != null)
            ret = ASObjectsAPI.CADAccess.ModelViewObject_GetDetailStyleLocation((ASObjectsAPI.ModelViewObject*)pTrueObj);
          return ret;
        }
      }
    }

    /// <summary>
    /// Defines if the detailing can be disabled. Note: This only applies to screen detailing.
    /// </summary>
    public virtual bool SupportsDetailingDisable
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Reports false when unbound, so callers checking before DisableDetailing are refused.
          return pTrueObj != null ? ASObjectsAPI.CADAccess.ModelViewObject_SupportsDetailingDisable((ASObjectsAPI.ModelViewObject*)pTrueObj) : false;
        }
      }
    }

    /// <summary>
    /// Defines if the detailing is disabled or not. Note: This only applies to screen detailing.
    /// The model view must support detailing disable for the method to work.
    /// </summary>
    public virtual bool DisableDetailing
    {
      get
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          return pTrueObj != null ? ASObjectsAPI.CADAccess.ModelViewObject_GetDisableDetailing((ASObjectsAPI.ModelViewObject*)pTrueObj) : false;
        }
      }
      set
      {
        unsafe
        {
          ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
          // Per the summary, setting this only has an effect when SupportsDetailingDisable is
          // true. The wrapper itself does not check that.
          if (pTrueObj != null)
            ASObjectsAPI.CADAccess.ModelViewObject_SetDisableDetailing((ASObjectsAPI.ModelViewObject*)pTrueObj, value);
        }
      }
    }

    public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
    {
      visitor.visit_ModelViewObject(this);
    }
  }
}
