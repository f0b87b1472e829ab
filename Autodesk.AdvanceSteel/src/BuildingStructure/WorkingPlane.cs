using System;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  /// <summary>
  /// Wrapper for a native working plane. The link behavior is exposed as a raw int, with no enum.
  /// </summary>
  public class WorkingPlane : BuildingStructureItem
  {
    /// <summary>
    /// Deletes this WorkingPlane. 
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

    public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
    {
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kWorkingPlane;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kWorkingPlane)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe WorkingPlane(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    internal WorkingPlane()
    {
    }

    /// <summary>
    /// Returns the value that defines how the working plane works with the WorkingPlaneByObject parameter of the object placed on it.
    /// </summary>
    public int WorkingPlaneLinkBehavior()
    {
      // 0 is returned when there is no native object, so it cannot be told apart from a stored 0.
      int ret = 0;
      unsafe
      {
        ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
        if (pTrueObj != null)
          ret = (int)ASObjectsAPI.CADAccess.WorkingPlane_GetWorkingPlaneLinkBehavior((ASObjectsAPI.WorkingPlane*)pTrueObj);
        return ret;
      }
    }

    /// <summary>
    /// Sets the value that defines how the working plane works with the WorkingPlaneByObject parameter of the object placed on it.
    /// </summary>
    public void SetWorkingPlaneLinkBehavior(int nBehavior)
    {
      unsafe
      {
        ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
        // The value is passed on unchecked. The valid range is defined by the native side.
        if (pTrueObj != null)
          ASObjectsAPI.CADAccess.WorkingPlane_SetWorkingPlaneLinkBehavior((ASObjectsAPI.WorkingPlane*)pTrueObj, nBehavior);
      }
    }

    public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
    {
      visitor.visit_WorkingPlane(this);
    }
  }
}
