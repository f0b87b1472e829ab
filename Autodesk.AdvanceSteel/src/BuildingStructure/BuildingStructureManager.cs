/*
 * Wraps the native building structure manager in the ConstructionElement hierarchy and adds two
 * static entry points. getBuildingStructureManager asks the native layer for its instance and
 * wraps the pointer it gets back. LinkObject passes a construction element's native pointer and an
 * open database's native handle to the native link call. Type checks, visitor dispatch and
 * disposal otherwise follow the same pattern as its sibling classes.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  public class BuildingStructureManager : ConstructionElement
  {
    public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
    {
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBuildingStructureManager;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // Its own tag is matched here and every other tag is passed to the base chain, so checks for
      // ancestor types are answered up the hierarchy.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBuildingStructureManager)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe BuildingStructureManager(ASObjectsAPI.FilerObject* pTrueCppObj)
      : base(pTrueCppObj)
    {
    }

    internal BuildingStructureManager() { }

    public static BuildingStructureManager getBuildingStructureManager()
    {
      unsafe
      {
        ASObjectsAPI.BuildingStructureManager* pRet = ASObjectsAPI.XRef.BuildingStructureManager_GetBuildingStructureManager();
        // A null native result returns null instead of a wrapper around a null pointer, so callers
        // must check the result.
        if (pRet != null)
          return new BuildingStructureManager((ASObjectsAPI.FilerObject*)pRet);
      }
      return null;

    }

    public static void LinkObject(ConstructionElement newObject, Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase database)
    {
      unsafe
      {
        // Neither argument is checked: both are dereferenced at once to get their native pointers,
        // so null for either throws.
        ASObjectsAPI.XRef.BuildingStructureManager_LinkObject((ASObjectsAPI.ConstructionElement*)newObject.GetFilerObject(), database.Native);
      }
    }

    /// <summary>
    /// Deletes this BuildingStructureManager. 
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Both branches give the base class the same disposing flag it received.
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
   
    public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
    {
      visitor.visit_BuildingStructureManager(this);
    }
  }
}
