/*
 * Keeps a two-way GUID cache between main elements and the subelements they drive.
 * IntegrateElement climbs from any object to its main element, then walks drivens and features to
 * record the main's subelements. GetSubelementsIds fills an uncached main from data stored on the
 * object. Update writes both maps together and Reset clears both sides, so the maps stay in step.
 * Rebuild resets and re-integrates elements, then numbers their subelements while keeping
 * previously stored numbers. Model reads run inside read-only fabrication transactions, and errors
 * are reported through SCAssert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
  using OM = FilerObject.eOpenMode;
  using FD = FilerObject.eObjectType;

  internal class SubelementsInfo
  {
    /// <summary>
    /// rvtSubId stays -1 until numbered. directParentId is the object whose drivens or features
    /// yielded this entry. new Guid() equals Guid.Empty.
    /// </summary>
    internal class SubelementInfo
    {
      public Guid subId = new Guid();
      public int rvtSubId = -1;
      public Guid directParentId = new Guid();
    }

    /// <summary>
    /// Forward map from a main element to its subelements keyed by subId; _subelement2Main is the
    /// reverse index.
    /// </summary>
    Dictionary<Guid, IDictionary<Guid, SubelementInfo>> _main2Subelements = new Dictionary<Guid, IDictionary<Guid, SubelementInfo>>();
    Dictionary<Guid, Guid> _subelement2Main = new Dictionary<Guid, Guid>();

    /// <summary>
    /// Each input that maps to a cached main adds that main, and two subelements of one main add it
    /// once. Empty or unknown ids go to missingElements.
    /// </summary>
    internal void GetMainElements(ISet<Guid> elements, out ISet<Guid> mainElements, out ISet<Guid> missingElements)
    {
      mainElements = new HashSet<Guid>();
      missingElements = new HashSet<Guid>();
      foreach (Guid guid in elements)
      {
        Guid mainGuid = GetMainElement(guid);
        if (Guid.Empty != mainGuid)
        {
          mainElements.Add(mainGuid);
        }
        else
        {
          missingElements.Add(guid);
        }
      }
    }

    /// <summary>
    /// A cached main maps to itself and a cached subelement to its main. Empty or unknown ids give
    /// Guid.Empty. The main check comes first.
    /// </summary>
    internal Guid GetMainElement(Guid element)
    {
      Guid mainElement = Guid.Empty;
      if (Guid.Empty != element)
      {
        if (_main2Subelements.ContainsKey(element))
        {
          mainElement = element;
        }
        else
        {
          Guid main;
          if (_subelement2Main.TryGetValue(element, out main))
          {
            mainElement = main;
          }
        }
      }
      return mainElement;
    }

    /// <summary>
    /// Returns -1 unless the element is a cached subelement; a main is not in its own map. Keys
    /// equal subId here, so the scan finds the same entry a lookup would.
    /// </summary>
    internal int GetRvtSubelementId(Guid element)
    {
      int subelementId = -1;
      Guid main = GetMainElement(element);
      IDictionary<Guid, SubelementInfo> subelements=null;
      if (_main2Subelements.TryGetValue(main, out subelements))
      {
        foreach (SubelementInfo si in subelements.Values)
        {
          if (si.subId == element)
          {
            subelementId = si.rvtSubId;
          }
        }
      }
      return subelementId;
    }

    /// <summary>
    /// Returns Guid.Empty when there are no attachments, the object is missing or not
    /// user-relevant, the climb ends on null, or building the subelements fails.
    /// </summary>
    internal Guid IntegrateElement(Document doc, Guid element)
    {
      Guid mainElement = Guid.Empty;
      SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
      if (null != att)
      {
        using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
        {
          try
          {
            FilerObject fo = SteelModelManager.Instance.GetASObject(doc, element);
            if (null != fo)
            {
              #region FILTER OUT BEAM END RELATED OBJECTS
              if (SteelDwgServices.IsUserRelevantObject(fo))
              {
                ConstructionElement ce = fo as ConstructionElement;
                bool goOn = true;
                bool ownerAsked = false;
                // The inner loop follows driving passive objects upward and moves from a feature
                // to its owner. It stops at an element that is neither driven nor a feature.
                while (goOn)
                {
                  while (null != ce)
                  {
                    if (ce.HasDrivingPassiveConstructionObject)
                    {
                      ce = ce.DrivingPassiveConstructionObject;
                      continue;
                    }
                    FeatureObject feat = ce as FeatureObject;
                    if (null == feat)
                    {
                      break;
                    }
                    ce = feat.GetOwner() as ConstructionElement;
                  }
                  goOn = false;
                  // When the climb ends on a connection object, restart from the owner of the
                  // original feature so the connection itself is not taken as the main element;
                  // once only, since an owner driven by the same connection climbs to it again.
                  if (ce is ConnectionConstructionObject)
                  {
                    FeatureObject feat = fo as FeatureObject;
                    if (null != feat)
                    {
                      if (!ownerAsked)
                      {
                        ce = feat.GetOwner() as ConstructionElement;
                        goOn = true;
                        ownerAsked = true;
                      }
                    }
                    else
                    {
                      SCAssert.Assert(false, "Revit model extension error: what other that a feat can a concon drive?");
                    }
                  }
                }
                #endregion

                // ce is null when an owner is not a ConstructionElement.
                if (null != ce)
                {
                  mainElement = ce.GetUniqueId();
                }
              }
            }
          }
          catch (Exception e)
          {
            SCAssert.Assert(false, "Revit model extension error: " + e.Message);
          }
        }
        if (Guid.Empty != mainElement)
        {
          // The reset is required because BuildSubelementsIds returns false without work for a
          // main already cached, which would turn a valid main into Guid.Empty.
          Reset(mainElement);
          if (!BuildSubelementsIds(doc, mainElement))
          {
            mainElement = Guid.Empty;
          }
        }
      }

      return mainElement;
    }

    /// <summary>
    /// Returns true once the main is user-relevant. The flag is set before the walk, so an
    /// exception thrown afterwards still caches what was collected, which may be nothing.
    /// </summary>
    private bool BuildSubelementsIds(Document doc, Guid mainElement)
    {
      IDictionary<Guid, SubelementInfo> subelements = new Dictionary<Guid, SubelementInfo>();
      bool gotSubelements = false;
      // A cached main returns false unchanged. The failed TryGetValue nulls subelements, so a
      // fresh dictionary is made on the next line.
      if (Guid.Empty != mainElement && !_main2Subelements.TryGetValue(mainElement, out subelements))
      {
        subelements = new Dictionary<Guid, SubelementInfo>();
        SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
        if (null != att)
        {
          using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
          {
            try
            {
              FilerObject main = SteelModelManager.Instance.GetASObject(doc, mainElement);
              if (SteelDwgServices.IsUserRelevantObject(main))
              {
                gotSubelements = true;
                ConstructionElement ce = main as ConstructionElement;
                if (null != ce && ce.HasDrivingPassiveConstructionObject)
                {
                  throw new ArgumentException("You should not ask for the subelements of a subelement");
                }
                Guid mainId;
                // If this id was recorded under another main that still exists, the request is
                // refused. If that main is gone, its whole group is dropped from both maps first.
                if (_subelement2Main.TryGetValue(mainElement, out mainId))
                {
                  //mainElement is actually a subelement of another element
                  FilerObject presentMain = SteelModelManager.Instance.GetASObject(doc, mainId);
                  if (null != presentMain)
                  {
                    throw new ArgumentException("You should not ask for the subelements of a subelement");
                  }
                  IDictionary<Guid, SubelementInfo> subElements;
                  if (_main2Subelements.TryGetValue(mainId, out subElements))
                  {
                    foreach (KeyValuePair<Guid, SubelementInfo> sei in subElements)
                    {
                      _subelement2Main.Remove(sei.Key);
                    }
                    _main2Subelements.Remove(mainId);
                  }
                  else
                  {
                    SCAssert.Assert(false, "Revit model extension error: inconsistent subelements info");
                  }
                }
                GetDrivens(main, ref subelements);
              }
            }
            catch (Exception e)
            {
              SCAssert.Assert(false, "Revit model extension error: " + e.Message);
            }
          }
          if (gotSubelements)
          {
            // The caches are updated after the transaction closes.
            Update(mainElement, subelements);
          }
        }
      }
      return gotSubelements;
    }

    /// <summary>
    /// The cache is used first. An uncached id that is a known subelement asserts and returns
    /// empty. Otherwise the data stored on the object is copied and cached. The result is never
    /// null.
    /// </summary>
    internal IDictionary<Guid, SubelementInfo> GetSubelementsIds(Document doc, Guid mainElement)
    {
      IDictionary<Guid, SubelementInfo> subelements = null;

      if (Guid.Empty != mainElement)
      {
        _main2Subelements.TryGetValue(mainElement, out subelements);
      }

      if (null == subelements)
      {
        if (_subelement2Main.ContainsKey(mainElement))
        {
          SCAssert.Assert(false, "Revit model extension error: should not ask for a subelement of a subelement");
        }
        else
        {
          SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
          if (null != att)
          {
            using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
            {
              try
              {
                FilerObject main = SteelModelManager.Instance.GetASObject(doc, mainElement);
                if (null != main)
                {
                  IDictionary<Guid, SubelementsInfo.SubelementInfo> si = AsyncRvtDataSerializer.LoadSubelementsData(main);
                  subelements = new Dictionary<Guid, SubelementInfo>();
                  foreach (KeyValuePair<Guid, SubelementInfo> info in si)
                  {
                    // Copies are stored, so the cache does not share instances with the loaded
                    // data; subId comes from the key.
                    SubelementInfo newInfo = new SubelementInfo() { subId = info.Key, rvtSubId = info.Value.rvtSubId, directParentId = info.Value.directParentId };
                    subelements.Add(info.Key, newInfo);
                  }
                  Update(mainElement, subelements);
                }
              }
              catch (Exception e)
              {
                SCAssert.Assert(false, "Revit model extension error: " + e.Message);
              }
            }
          }
        }
      }
      if (null == subelements)
      {
        subelements = new Dictionary<Guid, SubelementInfo>();
      }
      return subelements;
    }

    /// <summary>
    /// For a passive object, each driven that passes the user-relevant filter is recorded with this
    /// object as parent, then walked in turn. For an atomic element, only features not driven by an
    /// AutoConstructionObject are recorded, without recursion. A repeated id is overwritten after
    /// asserting the parent matches. rvtSubId stays -1.
    /// </summary>
    private void GetDrivens(FilerObject fo, ref IDictionary<Guid, SubelementInfo> drivens)
    {
      if (null == fo)
      {
        return;
      }
      Guid primaryParentId = fo.GetUniqueId();
      if (fo is PassiveConstructionObject)
      {
        var pco = fo as PassiveConstructionObject;
        if (null != pco)
        {
          foreach (ObjectId oid in pco.Drivens)
          {
            var driven = DatabaseManager.Open(oid);
            if (null != driven && SteelDwgServices.GetFilterForRvtUserRelevantObjects().Filter(driven.Type()) != FD.kUnknown)
            {
              Guid drivenId = driven.GetUniqueId();
              if (Guid.Empty != drivenId)
              {
                SubelementInfo si=null;
                if (drivens.TryGetValue(drivenId, out si))
                {
                  SCAssert.Assert(si.directParentId==primaryParentId, "Revit model extension error: inconsistent duplicated subelement");
                }
                drivens[drivenId] = new SubelementInfo() { subId = drivenId, directParentId = primaryParentId };  //new or updated subelement
              }
              else
              {
                SCAssert.Assert(false, "Revit model extension error: unexpected element returned in driven");
              }
              // Recursion is skipped only when both the driven and pco are
              // UserAutoConstructionObject; the as/is pair reduces to a plain type test of pco.
              if (!(driven is UserAutoConstructionObject)
                  || !(pco as UserAutoConstructionObject is UserAutoConstructionObject)) //recursivity stop for nested user objects
              {
                GetDrivens(driven, ref drivens);
              }
            }
          }
        }
      }
      else if (fo is AtomicElement)
      {
        AtomicElement ae = fo as AtomicElement;
        if (null != ae)
        {
          IEnumerable<ObjectId> features = ae.GetFeatures(false);
          foreach (ObjectId oid in features)
          {
            FeatureObject feat = DatabaseManager.Open(oid) as FeatureObject;
            if (null != feat)
            {
              AutoConstructionObject aco = feat.DrivingPassiveConstructionObject as AutoConstructionObject;
              if (null == aco) //we have found the "Carrier" of the part in the AE, eg. basePlate
              {
                Guid drivenId = feat.GetUniqueId();
                if (Guid.Empty != drivenId)
                {
                  SubelementInfo si = null;
                  if (drivens.TryGetValue(drivenId, out si))
                  {
                    SCAssert.Assert(si.directParentId == primaryParentId, "Revit model extension error: inconsistent duplicated subelement");
                  }
                  drivens[drivenId] = new SubelementInfo() { subId = drivenId, directParentId = primaryParentId };  //new or updated subelement
                }
                else
                {
                  SCAssert.Assert(false, "Revit model extension error: unexpected element returned in driven");
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Replaces the main's map and writes reverse entries. Reverse entries of subelements dropped
    /// from an older map are not removed here, so callers reach this after Reset or for an uncached
    /// main.
    /// </summary>
    private void Update(Guid mainElement, IDictionary<Guid, SubelementInfo> subelements)
    {
      if (Guid.Empty != mainElement)
      {
        _main2Subelements[mainElement] = subelements;
        foreach (KeyValuePair<Guid, SubelementInfo> kvp in subelements)
        {
          if (_main2Subelements.ContainsKey(kvp.Key))
          {
            SCAssert.Assert(false, "Revit model extension error: subelements of current element are recorded as main elements as well");
          }
          _subelement2Main[kvp.Key] = mainElement;
        }
      }
    }

    /// <summary>
    /// A main drops its whole group. A subelement drops itself, its main and all sibling reverse
    /// entries. An unknown id changes nothing.
    /// </summary>
    internal void Reset(Guid element)
    {
      IDictionary<Guid, SubelementInfo> subelements = null;
      if (_main2Subelements.TryGetValue(element, out subelements))
      {
        _main2Subelements.Remove(element);
      }
      else
      {
        Guid mainElement;
        if (_subelement2Main.TryGetValue(element, out mainElement))
        {
          _subelement2Main.Remove(element);
          if (_main2Subelements.TryGetValue(mainElement, out subelements))
          {
            _main2Subelements.Remove(mainElement);
          }
        }
      }
      if (null != subelements)
      {
        foreach (Guid id in subelements.Keys)
        {
          _subelement2Main.Remove(id);
        }
      }
    }

    internal void Reset(IEnumerable<Guid> elements)
    {
      foreach (Guid el in elements)
      {
        Reset(el);
      }
    }
    internal void ResetAll()
    {
      _main2Subelements.Clear();
      _subelement2Main.Clear();
    }
    /// <summary>
    /// The reset comes first so IntegrateElement walks each id afresh. Only ids that are themselves
    /// mains afterwards are numbered; an id that climbs to another main is left out by the
    /// Intersect.
    /// </summary>
    internal void Rebuild(Document doc, HashSet<Guid> idsToReview)
    {
      Reset(idsToReview);
      SteelAttDocument attach = SteelModelManager.Instance.GetAttachments(doc);
      if (null != attach)
      {
        RvtExtLink link = attach.RevitLink;
        if (null != link)
        {
          foreach (Guid mainId in idsToReview)
          {
            IntegrateElement(doc, mainId);
          }
          IEnumerable<Guid> mainFound = idsToReview.Intersect(_main2Subelements.Keys);
          foreach (Guid mainId in mainFound)
          {
            using (FabricationReadOnlyTransaction fabTrans = new FabricationReadOnlyTransaction(doc))
            {
              try
              {
                FilerObject main = SteelModelManager.Instance.GetASObject(doc, mainId);
                if (null != main)
                {
                  IDictionary<Guid, SubelementsInfo.SubelementInfo> si = AsyncRvtDataSerializer.LoadSubelementsData(main);
                  // Numbers the cached SubelementInfo objects in place from the stored data.
                  BuildSubelementsIds(mainId, si);
                }
              }
              catch (Exception e)
              {
                SCAssert.Assert(false, "Revit model extension error: " + e.Message);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Numbering starts from the highest stored rvtSubId, or 0. A stored subelement keeps its
    /// number, and a new one takes the next. For example, stored {A:3, B:7} and current {A, C, D}
    /// give A=3, C=8 and D=9, and 7 is not reused. Without stored data, numbers run 1, 2, ... in
    /// enumeration order. An unknown main asserts and returns empty.
    /// </summary>
    internal IDictionary<Guid, SubelementInfo> BuildSubelementsIds(Guid main, IDictionary<Guid, SubelementInfo> oldDictionary)
    {
      IDictionary<Guid, SubelementInfo> newSubelementInfos = new Dictionary<Guid, SubelementInfo>();
      int lastId = 0;
      if (null != oldDictionary)
      {
        foreach (SubelementInfo info in oldDictionary.Values)
        {
          if (lastId < info.rvtSubId)
          {
            lastId = info.rvtSubId;
          }
        }
      }
      IDictionary<Guid, SubelementInfo> currentSubelementIds = null;
      if (_main2Subelements.TryGetValue(main, out currentSubelementIds))
      {
        foreach (SubelementInfo info in currentSubelementIds.Values)
        {
          SubelementInfo oldInfo = null;
          if (null == oldDictionary)
          {
            info.rvtSubId = ++lastId;
          }
          else
          {
            Guid subElId = info.subId;
            if (oldDictionary.TryGetValue(subElId, out oldInfo))
            {
              info.rvtSubId = oldInfo.rvtSubId;
            }
            else
            {
              info.rvtSubId = ++lastId;
            }
          }
          newSubelementInfos[info.subId] = info;
        }
      }
      else
      {
        SCAssert.Assert(false, "Revit model extension error: computing subelements info for unknown main element");
      }
      return newSubelementInfos;
    }
  }
}
