using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Autodesk.SteelConnectionsDB.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using Autodesk.SteelConnectionsDB;

namespace Autodesk.SteelConnectionsDB
{
  /// <summary>
  /// Class to map the element id with its subelements id and keep track of them.
  /// In the current design bolts and welds and additional profiles are stored in the element.
  /// But there is need for a relation with the subelements ids. It is needed to mark the pinned elements as bolts and welds.
  /// In the current state it also has algorithm to reconstruct an ASObject from a requested elements id.
  ///
  /// Main element. By default it has the lowest id in the assembly beam. If one of its traced features is deleted another element is chosen
  /// and the map is recomputed.
  /// Subelements. Subelements have a small positive id, starting from 1. Element that is called after main element is retrieved get the lowest id.
  /// Removed elements are erased from the map.
  /// External link should retrieve elements and their subelements via provided method.
  /// </summary>
  class SubelementsInfo
  {
    /// <summary>
    /// Find the main elements that need to hold the bolts and welds, and keep track of those element for which this was not possible
    /// </summary>
    /// <param name="elements">Id pool to search in</param>
    /// <param name="mainElements">Main elements found</param>
    /// <param name="missingElements">Subelements that where not found</param>
    internal void GetMainElements(ISet<Guid> elements, out ISet<Guid> mainElements, out ISet<Guid> missingElements)
    {
      mainElements = new HashSet<Guid>();
      missingElements = new HashSet<Guid>();
      foreach (Guid e in elements)
      {
        // Guid.Empty marks an element that belongs to no registered main element.
        Guid m = GetMainElement(e);
        if (Guid.Empty != m)
        {
          mainElements.Add(m);
        }
        else
        {
          missingElements.Add(e);
        }
      }
    }
    /// <summary>
    /// Finds the main element
    /// </summary>
    /// <param name="element">Any assembly element or subelement</param>
    /// <returns>The main element it belongs to or is</returns>
    internal Guid GetMainElement(Guid element)
    {
      Guid main = Guid.Empty;
      if (Guid.Empty != element)
      {
        if (_main2Subelements.ContainsKey(element))
        {
          main = element;
        }
        else
        {
          Guid found;
          if (_subelement2Main.TryGetValue(element, out found))
          {
            main = found;
          }
        }
      }
      return main;
    }

    /// <summary>
    /// Get Revit's subelement id for assembly element id
    /// </summary>
    /// <param name="element">Any assembly element or subelement</param>
    /// <returns>Id or -1 on failure</returns>
    internal int GetRvtSubelementId(Guid element)
    {
      // -1 is returned when the element or its main element is not registered, or when no
      // subelement matches.
      int rvtId = -1;
      Guid main = GetMainElement(element);
      IDictionary<Guid, SubelementInfo> list = null;
      if (_main2Subelements.TryGetValue(main, out list))
      {
        // The loop does not stop at the first match. If several entries share the subId, the last
        // one wins.
        foreach (SubelementInfo info in list.Values)
        {
          if (info.subId == element)
          {
            rvtId = info.rvtSubId;
          }
        }
      }
      return rvtId;
    }

    /// <summary>
    ///  Integrate an element. If that element belongs to an assembly the id of the main element is returned.
    ///  Otherwise Guid.Empty is returned.
    /// </summary>
    /// <param name="doc">The document the entities live in</param>
    /// <param name="element">Any assembly element or subelement</param>
    /// <returns>The main element it belongs to or is</returns>
    internal Guid IntegrateElement(Document doc, Guid element)
    {
      Guid uid = Guid.Empty;
      SteelAttDocument attachements = SteelModelManager.Instance.GetAttachments(doc);
      if (null != attachements)
      {
        using var readingTransaction = new FabricationReadOnlyTransaction(doc);
        try
        {
          FilerObject filerObject = SteelModelManager.Instance.GetASObject(doc, element);
          if (null != filerObject && SteelDwgServices.IsUserRelevantObject(filerObject))
          {
            ConstructionElement driving = filerObject as ConstructionElement;
            /// In some cases the beam is driving by a concon (like when moved "face length") so we need to look again for a
            /// beam. The best way is to use the "expose" method that is not yet implemented.
            /// In the assembly, beams are automatic concon, but when they are exposed they become user concon.
            /// There is the special case where the feat builds the plates (ex. hole plate), in that case the concon derives
            /// from feature - when part of the assembly, and the owner shall be asked.
            bool gotcontinue = true;
            bool ownerAsked = false;
            // After walking up the driving chain, a connection object at the top means the object
            // is a feature. The walk is then restarted from the feature's owner.
            while (gotcontinue)
            {
              /// For element parts of an assembly, get the part that drives it
              while (null != driving)
              {
                if (driving.HasDrivingPassiveConstructionObject)
                {
                  driving = driving.DrivingPassiveConstructionObject;
                }
                else if (driving is FeatureObject drivingFeatuteObject)
                {
                  driving = drivingFeatuteObject.GetOwner() as ConstructionElement;
                }
                else
                {
                  break;
                }
              }
              gotcontinue = false;
              if (driving is ConnectionConstructionObject)
              {
                if (filerObject is FeatureObject filerfeat)
                {                
                  if (!ownerAsked)
                  {
                    driving = filerfeat.GetOwner() as ConstructionElement;
                    gotcontinue = true;
                    ownerAsked = true;
                  }
                }
                else
                {
                  SCAssert.Assert(false, "What other that a feat can a concon drive?");
                }
              }
            }
            if ((null != driving))
            {
              uid = driving.GetUniqueId();
            }
          }
        }
        catch (Exception ex)
        {
          SCAssert.Assert(false, ex);
        }
      }
      /// Fails to integrate. Buggy ASObject?
      if (Guid.Empty != uid)
      {
        // Stored data for the found main element is dropped first, because BuildSubelementsIds
        // only works on a main element that is not registered.
        Reset(uid);
        if (!BuildSubelementsIds(doc, uid))
        {
          // If no subelements could be built, the element counts as not integrated and Guid.Empty
          // is returned.
          uid = Guid.Empty;
        }
      }
      return uid;
    }

    /// <summary>
    /// Build the Ids from scratch base on the curren dictionary information for the main element.
    /// </summary>
    /// <param name="doc">Document being handled</param>
    /// <param name="mainElement">Main id</param>
    /// <returns>True if subelements where found</returns>
    private bool BuildSubelementsIds(Document doc, Guid mainElement)
    {
      IDictionary<Guid, SubelementInfo> curSubElements = new Dictionary<Guid, SubelementInfo>();
      bool gotdata = false;
      /// Take effect only if main element and its subelements are not already registered. (Eg reset element)
      if (    (Guid.Empty != mainElement)
           && (!_main2Subelements.TryGetValue(mainElement, out curSubElements)))
      {
        curSubElements = new Dictionary<Guid, SubelementInfo>();
        SteelAttDocument attachements = SteelModelManager.Instance.GetAttachments(doc);
        if (null != attachements)
        {
          using var readingTransaction = new FabricationReadOnlyTransaction(doc);
          try
          {
            FilerObject filerObject = SteelModelManager.Instance.GetASObject(doc, mainElement);
            if (SteelDwgServices.IsUserRelevantObject(filerObject))
            {
              gotdata = true;
              ConstructionElement constructionElement = filerObject as ConstructionElement;
              if (null != constructionElement && constructionElement.HasDrivingPassiveConstructionObject)
              {
                throw new ArgumentException("You should not ask for the subelements of a subelement");
              }
              // If the requested id is still registered as a subelement, its old main element must
              // have been deleted. Otherwise the request is for a real subelement and is rejected.
              if (_subelement2Main.TryGetValue(mainElement, out Guid previous))
              {
                FilerObject old = SteelModelManager.Instance.GetASObject(doc, previous);
                if (null != old)
                {
                  throw new ArgumentException("You should not ask for the subelements of a subelement");
                }
                /// The main id was deleted
                if (_main2Subelements.TryGetValue(previous, out IDictionary<Guid, SubelementInfo> subelementsToPreviousMain))
                {
                  // The deleted main element's entries are removed from both maps before the
                  // requested element is registered as the new main element.
                  foreach (KeyValuePair<Guid, SubelementInfo> kv in subelementsToPreviousMain)
                  {
                    _subelement2Main.Remove(kv.Key);
                  }
                  _main2Subelements.Remove(previous);
                }
                else
                {
                  SCAssert.Assert(false, "Inconsistent subelements info");
                }
              }
              /// This will remove the 'pseudo' subelements. They are different for each case (weld/no weld).
              GetDrivens(filerObject, ref curSubElements);
            }
          }
          catch (Exception ex)
          {
            SCAssert.Assert(false, ex);
          }
        }
        if (gotdata)
        {
          Update(mainElement, curSubElements);
        }
      }
      return gotdata;
    }
    /// <summary>
    /// Get the subelements information for a given assembly.
    /// </summary>
    /// <param name="doc">The document the entities live in</param>
    /// <param name="mainElement">Id of an element. If it is not the main element or is not part of any assembly the call has not effect.</param>
    /// <returns>a dictionary containing for each of the main element's subelement the id and some additional information.
    /// All the other assembly elements have no further information in the dictionary until they are expanded.</returns>
    internal IDictionary<Guid, SubelementInfo> GetSubelementsIds(Document doc, Guid mainElement)
    {
      IDictionary<Guid, SubelementInfo> curSubElements = null;
      if (Guid.Empty != mainElement)
      {
        // Cached data is returned as it is. Data is loaded from disk only when the element is
        // neither a main element nor a subelement.
        _main2Subelements.TryGetValue(mainElement, out curSubElements);
      }
      if (null == curSubElements)
      {
        if (_subelement2Main.ContainsKey(mainElement))
        {
          /// Should we allow requesting the subelements of a subelement? We do not know about the insertion point
          /// when the information is not retrieved from disk, all the other search get the main element with this element
          SCAssert.Assert(false, "Should not ask for a subelement of a subelement");
        }
        else
        {
          SteelAttDocument attachements = SteelModelManager.Instance.GetAttachments(doc);
          if (null != attachements)
          {
            using var readingTransaction = new FabricationReadOnlyTransaction(doc);
            try
            {
              FilerObject filerObject = SteelModelManager.Instance.GetASObject(doc, mainElement);
              if (null != filerObject)
              {
                /// First try load data from disk next reconstruct from element. Note that reconstruction will move the subelements
                /// to the main element    
                IDictionary<Guid, SubelementInfo> diskData = AsyncRvtDataSerializer.LoadSubelementsData(filerObject);
                curSubElements = new Dictionary<Guid, SubelementInfo>();
                foreach (KeyValuePair<Guid, SubelementInfo> diskSub in diskData)
                {
                  // Entries are copied from the disk data. The key is used as subId, and any subId
                  // stored on disk is ignored.
                  var inDict = new SubelementInfo
                  {
                    subId = diskSub.Key,
                    rvtSubId = diskSub.Value.rvtSubId,
                    directParentId = diskSub.Value.directParentId
                  };
                  curSubElements.Add(diskSub.Key, inDict);
                }
                Update(mainElement, curSubElements);
              }
            }
            catch (Exception ex)
            {
              SCAssert.Assert(false, ex);
            }
          }
        }
      }
      if (null == curSubElements)
      {
        // The caller never gets null. An unknown or failed element gives an empty dictionary.
        curSubElements = new Dictionary<Guid, SubelementInfo>();
      }
      return curSubElements;
    }
    /// <summary>
    /// Recursively find the subelements of an assembly. The "subelements" are the elements handled by teh concon that traces the assembly.
    /// Concons that are present in that hairarchy (eg awc) are treated as subelements and their own subelements are taken into account.
    /// Such "subelements" may be assembly elements of from plugins like hole plates.
    /// Main element, driving user concons, assembly concons and dependent profiles are not taken into account.
    /// </summary>
    /// <param name="fo">Any Asobject</param>
    /// <param name="drivens">List to be filled out</param>
    private void GetDrivens(FilerObject fo, ref IDictionary<Guid, SubelementInfo> drivens)
    {
      if (fo == null)
      {
        return;
      }
      Guid element = fo.GetUniqueId();
      if (fo is PassiveConstructionObject pco)
      {
        if (pco is PassiveConstructionObject pcon)
        {
          foreach (Autodesk.AdvanceSteel.CADLink.Database.ObjectId id in pcon.Drivens)
          {
            FilerObject fd = DatabaseManager.Open(id);
            // Only object types passed by the Revit user relevant filter are recorded or expanded.
            if (fd != null && SteelDwgServices.GetFilterForRvtUserRelevantObjects().Filter(fd.Type()) != 0)
            {
              Guid fdelement = fd.GetUniqueId();
              if (Guid.Empty != fdelement)
              {
                if (drivens.TryGetValue(fdelement, out SubelementInfo traced))
                {
                  SCAssert.Assert(traced.directParentId == element, "Inconsistent duplicated subelement");
                }
                // A later visit of the same driven overwrites the earlier entry. The assert above
                // expects both visits to name the same direct parent.
                drivens[fdelement] = new SubelementInfo {subId = fdelement, directParentId = element };
              }
              else
              {
                SCAssert.Assert(false, "Unexpected element returned in driven");
              }
              ///This element has driven which might be features (elements) or passive concon. In case of assembly, the concons oare automatic and
              ///those are not listed as drivens in the element they driven.
              ///In other cases, concon like hole tool can have feature as drivens. Therefore those elements needs to be considered while expanding the
              ///subelements
              if (!(fd is UserAutoConstructionObject) || !(pco is UserAutoConstructionObject))
              {
                GetDrivens(fd, ref drivens);
              }
            }
          }
        }
      }
      else if (fo is AtomicElement ae)
      {
        if (ae != null)
        {
          IEnumerable<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> list = ae.GetFeatures();
          foreach (Autodesk.AdvanceSteel.CADLink.Database.ObjectId id in list)
          {
            FeatureObject? driven = (DatabaseManager.Open(id) as FeatureObject);
            if (driven != null)
            {
              // Features driven by an automatic connection object are skipped here. They are
              // reached through that connection object instead.
              AutoConstructionObject? nconn = (driven.DrivingPassiveConstructionObject as AutoConstructionObject);
              if (null == nconn)
              {
                Guid drivenId = driven.GetUniqueId();
                if (Guid.Empty != drivenId)
                {
                  if (drivens.TryGetValue(drivenId, out SubelementInfo traced))
                  {
                    SCAssert.Assert(traced.directParentId == element, "Inconsistent duplicated subelement");
                  }
                  drivens[drivenId] = new SubelementInfo {subId = drivenId, directParentId = element };
                }
                else
                {
                  SCAssert.Assert(false, "Unexpected element returned in driven");
                }
              }
            }
          }
        }
      }
    }

    ///
    /// Method used to update the two dictionaries after a reset or integration.
    ///
    private void Update(Guid mainElement, IDictionary<Guid, SubelementInfo> subelements)
    {
      if (Guid.Empty != mainElement)
      {
        // An existing entry for the main element is replaced. Its old subelement ids are not
        // removed from _subelement2Main.
        _main2Subelements[mainElement] = subelements;
        foreach (KeyValuePair<Guid, SubelementInfo> kv in subelements)
        {
          if (_main2Subelements.ContainsKey(kv.Key))
          {
            SCAssert.Assert(false, "Subelements of current element are recorded as main elements as well");
          }
          // Each subelement points back to its main element. A later main element overwrites an
          // earlier mapping for the same subelement.
          _subelement2Main[kv.Key] = mainElement;
        }
      }
    }

    /// <summary>
    /// Reset the subelements information in memory for element and its subelements.
    /// </summary>
    /// <param name="element">Any element or subelement</param>
    internal void Reset(Guid element)
    {
      IDictionary<Guid, SubelementInfo> subelements = null;
      // For a main element, its own entry is removed. For a subelement, its entry and its main
      // element's entry are both removed. All listed subelements are then removed from the reverse
      // map.
      if (_main2Subelements.TryGetValue(element, out subelements))
      {
        _main2Subelements.Remove(element);
      }
      else if (_subelement2Main.TryGetValue(element, out Guid main))
      {
        _subelement2Main.Remove(element);
        if (_main2Subelements.TryGetValue(main, out subelements))
        {
          _main2Subelements.Remove(main);
        }
      }
      if (null != subelements)
      {
        foreach (Guid uuid in subelements.Keys)
        {
          _subelement2Main.Remove(uuid);
        }
      }
    }
    /// <summary>
    /// Reset the subelements information in memory for a collection of assembly elements.
    /// </summary>
    /// <param name="elements">Any element or subelement</param>
    internal void Reset(IEnumerable<Guid> elements)
    {
      foreach (Guid element in elements)
      {
        Reset(element);
      }
    }
    /// Reset all the data,
    internal void ResetAll()
    {
      _main2Subelements.Clear();
      _subelement2Main.Clear();
    }

    /// Update the data for elements that changed
    internal void Rebuild(Document doc, System.Collections.Generic.HashSet<System.Guid> idsToReview)
    {
      // Step one. Remove the subelements info (makes no difference as it will be triggered by element change)
      Reset(idsToReview);
      // Step two. Try to expand date to get the main filerobject
      SteelAttDocument attachements = SteelModelManager.Instance.GetAttachments(doc);
      if (null != attachements)
      {
        RvtExtLink extLink = attachements.RevitLink;
        if (null != extLink)
        {
          /// Update the main data
          foreach (Guid element in idsToReview)
          {
            IntegrateElement(doc, element);
          }
          /// Now for all main elements get their subelements. Note that we can have requests from view control, so we will
          /// expand all the user relevant elements
          IEnumerable<Guid> subsets = idsToReview.Intersect(_main2Subelements.Keys);
          foreach (Guid element in subsets)
          {
            using var readingTransaction = new FabricationReadOnlyTransaction(doc);
            try
            {
              FilerObject filerObject = SteelModelManager.Instance.GetASObject(doc, element);
              if (null != filerObject)
              {
                IDictionary<Guid, SubelementInfo> saved = AsyncRvtDataSerializer.LoadSubelementsData(filerObject);
                // The dictionary returned here is discarded. Only the rvtSubId values written into
                // the stored entries remain.
                BuildSubelementsIds(element, saved);
              }
            }
            catch (Exception ex)
            {
              SCAssert.Assert(false, ex);
            }
          }
        }
      }
    }

    /// Build the Revit Ids for main element and its subelements. The getdrivens method is the one providing the "correct" and stable ordering.
    /// Elements that were already present will keep their ordering, the new elements will follow using the iteration order in the drivens list.
    internal IDictionary<Guid, SubelementInfo> BuildSubelementsIds(Guid main, IDictionary<Guid, SubelementInfo> oldDictionary)
    {
      // A new dictionary is returned and the stored maps are not changed, but the rvtSubId of each
      // stored SubelementInfo is written in place.
      IDictionary<Guid, SubelementInfo> newSubelementsInfo = new Dictionary<Guid, SubelementInfo>();
      // The maximum starts at 0, so the first number given out is 1. A saved rvtSubId of -1 never
      // raises it.
      int maximum = 0;
      if (null != oldDictionary)
      {
        foreach (SubelementInfo oldInfo in oldDictionary.Values)
        {
          if (maximum < oldInfo.rvtSubId)
          {
            maximum = oldInfo.rvtSubId;
          }
        }
      }
      IDictionary<Guid, SubelementInfo> curSubElements=null;
      // Only a main element that is already registered can be numbered. Any other id gives an
      // empty dictionary.
      if (_main2Subelements.TryGetValue(main, out curSubElements))
      {
        foreach (SubelementInfo newInfo in curSubElements.Values)
        {
          /// When merging with old one check if one include an element ordering
          SubelementInfo old = null;
          if  (null == oldDictionary)
          {
            // With no saved numbering every subelement is numbered in the current iteration order,
            // starting from 1; three subelements get 1, 2 and 3.
            newInfo.rvtSubId = ++ maximum;
          }
          else
          {
            Guid eid = newInfo.subId;
            if (oldDictionary.TryGetValue(eid, out old))
            {
              // A subelement found in the saved data keeps its old number, so numbering stays
              // stable across rebuilds.
              newInfo.rvtSubId = old.rvtSubId;
            }
            /// This is a new element
            else
            {
              // A subelement missing from the saved data gets the next number above the saved
              // maximum, so an existing number is never handed out twice. With saved numbers 1, 2
              // and 5, the first new subelement gets 6 and the next one 7; number 3 stays free.
              newInfo.rvtSubId = ++maximum;
            }
          }    
          newSubelementsInfo[newInfo.subId] = newInfo;
        }
      }
      else
      {
        SCAssert.Assert(false, "Computing subelements info for unknown main element");
      }
      return newSubelementsInfo;
    }

    internal class SubelementInfo
    {
      public Guid subId;
      public Guid directParentId;
      /// <summary>
      /// -1 means no number has been given yet. Numbers given out start at 1.
      /// </summary>
      public int rvtSubId = -1;
    }
    /// <summary>
    /// Main element id mapped to its subelements, keyed by subelement id. Kept in step with
    /// _subelement2Main by Update and Reset.
    /// </summary>
    private Dictionary<Guid, IDictionary<Guid, SubelementInfo>> _main2Subelements = new Dictionary<Guid, IDictionary<Guid, SubelementInfo>>();
    /// <summary>
    /// Subelement id mapped to its main element id. A main element is never expected to appear here
    /// as a key.
    /// </summary>
    private Dictionary<Guid, Guid> _subelement2Main = new Dictionary<Guid, Guid>();
  }
}
