/*
 * Contract for a two-way map between Revit element ids and external objects, which are known by
 * both a string handle and a Guid. Lookups work in each direction, and links are removed one at a
 * time or in bulk by either kind of id.
 */
using System.Collections.Generic;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
  interface RvtExtLink
  {
    UidDictionary ExtUidDictionary { get; }

    void RemoveLink(ElementId rvtId);
    void RemoveLink(System.Guid uid);
    void RemoveLinks(IEnumerable<ElementId> ids);
    void RemoveLinks(IEnumerable<System.Guid> uids);
    string GetExtHandle(ElementId rvtId);
    string GetExtHandle(System.Guid extUid);
    ElementId GetRevitId(string strHandle);
    ElementId GetRevitId(System.Guid uid);
    System.Guid GetExtUniqueId(string strHandle);
    System.Guid GetExtUniqueId(ElementId rvtId);

    IEnumerable<System.Guid> GetAllExternalIds();
  }
}
