/*
 * Contract for growing a set of Guids from a change to a model object. Each overload handles one
 * kind of object and receives the Revit/external id link, the change type and the set to add to.
 * GetExtendedClosureFor returns the grown set for a group of input Guids.
 */
using System.Collections.Generic;

namespace RvtDwgAddon
{
  interface ISteelElementsClosure
  {
    void ExtendFor(Autodesk.Revit.DB.Document doc, Autodesk.AdvanceSteel.CADAccess.FilerObject fo, RvtExtLink rel,
      ClosureChangeType ct, HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.Revit.DB.Document doc, Autodesk.AdvanceSteel.ConstructionTypes.AutoConstructionObject joint,
      RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    /// <summary>
    /// Takes the input object ids of a connection not yet created, with no change type.
    /// </summary>
    void ExtendForConnectionAboutToBeCreated(Autodesk.Revit.DB.Document doc, IEnumerable<System.Guid> inputObjects, RvtExtLink rel,
      HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.AdvanceSteel.Modelling.Connector shearStud, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement ace, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject feat, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern bolt, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.AdvanceSteel.Modelling.WeldPattern weld, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    void ExtendFor(Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement atom, RvtExtLink rel, ClosureChangeType ct, HashSet<System.Guid> ids);

    HashSet<System.Guid> GetExtendedClosureFor(Autodesk.Revit.DB.Document doc, ISet<System.Guid> inputElements, ClosureChangeType ct);
  }
}
