/*
 * Wraps a native building structure list object in the ConstructionElement hierarchy without
 * adding any data of its own. It reports its own type tag and answers kind-of checks for that tag
 * before asking the base class. It sends visitors to visit_BuildingStructureManagerListObject and
 * hands disposal to the base.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  /// <summary>
  /// Initializes a new BuildingStructureManagerListObject object with specified parameters.
  /// Objects derived from this define the building structure of Advance Design.
  /// </summary>
  public class BuildingStructureManagerListObject : ConstructionElement
  {
    public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
    {
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBuildingStructureManagerListObject;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // A match on its own tag returns true at once, without consulting the base chain.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBuildingStructureManagerListObject)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe BuildingStructureManagerListObject(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    internal BuildingStructureManagerListObject()
    {
    }

    /// <summary>
    /// Deletes this BuildingStructureManagerListObject.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // With disposing true, the base call sits in a finally block, so it runs however the try
      // block exits; otherwise the base receives false.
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
      visitor.visit_BuildingStructureManagerListObject(this);
    }
  }
}
