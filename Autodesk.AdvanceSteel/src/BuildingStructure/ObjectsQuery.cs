/*
 * Wraps a native objects query as a BuildingStructureItem, supplying only its type tag, a kind-of
 * check, visitor dispatch to visit_ObjectsQuery and disposal that forwards to the base class.
 */
using System;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  public class ObjectsQuery : BuildingStructureItem
  {
    /// <summary>
    /// Deletes this ObjectsQuery. 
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
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kObjectsQuery;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // kObjectsQuery is answered here; every other tag is decided by the base chain.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kObjectsQuery)
        return true;
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// The native pointer goes to the base unchanged; being internal, only this assembly can create
    /// wrappers from a pointer.
    /// </summary>
    internal unsafe ObjectsQuery(ASObjectsAPI.FilerObject* pFilerObj) : base(pFilerObj)
    {
    }

    internal ObjectsQuery()
    {
    }

    public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
    {
      visitor.visit_ObjectsQuery(this);
    }
  }
}
