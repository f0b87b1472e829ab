/*
 * Wraps a native objects group as a BuildingStructureItem, supplying only its type tag, a kind-of
 * check, visitor dispatch to visit_ObjectsGroup and disposal that forwards to the base class.
 */
using System;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  public class ObjectsGroup : BuildingStructureItem
  {
    /// <summary>
    /// Deletes this ObjectsGroup. 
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
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kObjectsGroup;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // kObjectsGroup is answered here; every other tag is decided by the base chain.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kObjectsGroup)
        return true;
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// The native pointer goes to the base unchanged; being internal, only this assembly can create
    /// wrappers from a pointer.
    /// </summary>
    internal unsafe ObjectsGroup (ASObjectsAPI.FilerObject* pFilerObj) : base(pFilerObj)
    {
    }

    internal ObjectsGroup()
    {
    }

    public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
    {
      visitor.visit_ObjectsGroup(this);
    }
  }
}
