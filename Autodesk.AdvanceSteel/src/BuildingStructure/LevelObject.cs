/*
 * Wraps a native level object as a BuildingStructureItem, supplying only its type tag, a kind-of
 * check, visitor dispatch to visit_LevelObject and disposal that forwards to the base class.
 */
using System;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
  public class LevelObject : BuildingStructureItem
  {
    /// <summary>
    /// Deletes this LevelObject.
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
      return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kLevelObject;
    }

    public override bool IsKindOf(Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
    {
      // Its own tag is tested before the base chain, so kLevelObject is recognised without asking
      // BuildingStructureItem.
      if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kLevelObject)
        return true;
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// This pointer constructor is public, unlike the parameterless one, so code outside the
    /// assembly can wrap an existing native pointer.
    /// </summary>
    public unsafe LevelObject(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
    {
    }

    internal LevelObject()
    {
    }

    public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
    {
      visitor.visit_LevelObject(this);
    }
  }
}
