/*
 * Wraps a native building structure object in the ConstructionElement hierarchy. It supplies its
 * own type tag, a kind-of check that tries that tag first and then defers to the base, visitor
 * dispatch to visit_BuildingStructureObject, and disposal that only forwards to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  /// <summary>
  /// Initializes a new BuildingStructureObject object.
  /// Objects derived from this define the building structure of Advance Design.
  /// </summary>
  public class BuildingStructureObject : ConstructionElement
  {
    public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
    {
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBuildingStructureObject;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // A true result here does not depend on the base class; any other tag is answered by the
      // base chain.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBuildingStructureObject)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe BuildingStructureObject(ASObjectsAPI.FilerObject* pTrueObj)
      : base(pTrueObj)
    {
    }

    internal BuildingStructureObject()
    {
    }

    /// <summary>
    /// Deletes this BuildingStructureObject.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The disposing flag goes to the base unchanged, whichever branch is taken.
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
      visitor.visit_BuildingStructureObject(this);
    }
  }
}
