/*
 * Records, for each pasted Revit element, a map from original to target Advance Steel object
 * GUIDs, then rewires the pasted steel objects to their target hosts inside one fabrication-only
 * transaction. OnReplaceDummyParents must run for each pasted element first: it puts rejected ids
 * in a list and accepted ids, with their maps, in a dictionary. AfterReplaceDummyParents then
 * walks that dictionary and branches by element kind. Proxy elements holding a bolt, weld or
 * connector go through ReplaceProxyElementDummyParent, while structural connections take the
 * automatic or the custom path depending on their type. These paths open steel objects through
 * SteelModelManager, change their connected objects, drivers or inputs, and update the affected
 * constructions.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
   internal class PasteDbUtl
   {
      /// <summary>
      /// Ids of pasted elements reported as not accepted; they get no map, so
      /// AfterReplaceDummyParents never visits them.
      /// </summary>
      private List<ElementId> _notAcceptedPastedElems = new List<ElementId>();
      /// <summary>
      /// Accepted pasted element id mapped to its GUID map (original to target).
      /// OnReplaceDummyParents adds entries and AfterReplaceDummyParents reads them. Nothing
      /// removes them, so a second AfterReplaceDummyParents call processes the same entries again.
      /// </summary>
      private Dictionary<ElementId, IDictionary<System.Guid, System.Guid>>
        _dummyParentsToTargetElemMap = new Dictionary<ElementId, 
            IDictionary<System.Guid, System.Guid>>();

      public PasteDbUtl()
      {
      }

      /// <summary>
      /// replace pasted elements
      /// </summary>
      public void  AfterReplaceDummyParents(Document targetDoc)
      {
        // Every change below is made inside this transaction, and the single Commit after the loop
        // is reached only if no element threw an exception.
        using (var transOnlyFabrication = new FabricationOnlyTransaction(targetDoc, false, true, true))
        {
          var elemIds = _dummyParentsToTargetElemMap.Keys.ToList();

          HashSet<System.Guid> guidsOfNonSubelemUserDefinedPointType = new HashSet<System.Guid>();

          foreach (var elementId in elemIds)
          {
            // An element with an empty map has nothing to rewire and is skipped entirely.
            if (_dummyParentsToTargetElemMap[elementId].Count < 1)
              continue;

            // for subelements we can't set dummyparents since ContainerManager  is private
            // let's resolve first the parents(and their parents till we get the actual main element
            foreach (var item in _dummyParentsToTargetElemMap[elementId])
            {
              // Each target GUID is recorded by its real host's GUID when it opens as a
              // subelement, and by its own GUID otherwise, so the set holds main-element GUIDs.
              var asObj = SteelModelManager.Instance.GetASObject(targetDoc, item.Value);
              System.Guid realHost = System.Guid.Empty;
              if(Utils.SteelModelUtilities.IsSubelement(asObj, out realHost))
                guidsOfNonSubelemUserDefinedPointType.Add(realHost);
              else
                guidsOfNonSubelemUserDefinedPointType.Add(item.Value);
            }

            var elem = targetDoc.GetElement(elementId);
            var steelProxyElem = elem as SteelProxyElement;
            var strucConnHandler = elem as StructuralConnectionHandler;

            // A proxy element wraps one steel object. A user-defined point is passed over, any
            // other atomic element is rewired with this element's map, and anything else only
            // raises an assert.
            if (steelProxyElem is SteelProxyElement)
            {
              var extObjId = steelProxyElem.GetExtObjectId(targetDoc);
              var asObj = SteelModelManager.Instance.GetASObject(targetDoc, extObjId);
              var atomicElem = asObj as AtomicElement;
              var userDefinedPointAs = asObj as UserDefinedPoint;
              if (userDefinedPointAs == null)
              {
                if (atomicElem is AtomicElement)
                {
                  ReplaceProxyElementDummyParent(targetDoc, atomicElem, _dummyParentsToTargetElemMap[elementId]);
                }
                else SCAssert.Assert(false, "Can't open AS object");
              }
            }
            else if (strucConnHandler is StructuralConnectionHandler)
            {
              // A connection whose type cannot be read raises an assert and is skipped; the
              // remaining elements are still processed.
              var steelConnectionType = targetDoc.GetElement(strucConnHandler.GetTypeId()) as StructuralConnectionHandlerType;
              if (steelConnectionType == null)
              {
                SCAssert.Assert(false, "Null connection type");
                continue;
              }

              // Non-custom connections are rebuilt from their input members without the map, while
              // custom connections remap their drivers through it.
              if (!steelConnectionType.IsCustom())
              {
                ReplaceAutomaticConnectionDummyParents(targetDoc, strucConnHandler);
              }
              else
              {
                ReplaceCustomConnectionDummyParents(targetDoc, strucConnHandler, _dummyParentsToTargetElemMap[elementId]);
              }
            }
          }

          transOnlyFabrication.Commit();
        }

      }

      /// <param name="guidMap">(originalElemGuid--targetElemgGuid)</param>
      public void OnReplaceDummyParents(Document targetDoc, ElementId elemId, bool accepted, IDictionary<System.Guid, System.Guid> guidMap)
      {
        if (!accepted)
        {
          // Rejected elements are only recorded here and take no part in the later replacement
          // pass.
          _notAcceptedPastedElems.Add(elemId);
          return;
        }

        // Dictionary.Add throws ArgumentException if the same element id is reported as accepted
        // twice.
        _dummyParentsToTargetElemMap.Add(elemId, guidMap);
      }

      private void ReplaceConnectorDummyParents(Document rvtDoc, Connector connector, 
         HashSet<FilerObject> newHosts)
      {
      }

      private void ReplaceWeldDummyParents(Document rvtDoc, WeldPattern weld,
        HashSet<FilerObject> newHosts)
      {
        IEnumerable<ObjectId> oldConnectedElems;
        weld.GetConnectedElements(out oldConnectedElems);

        // Each id the weld is connected to is resolved to its steel object in the same document.
        var oldHosts = from p in oldConnectedElems select SteelModelManager.Instance.GetASObject(rvtDoc, p);

        // let's remove the common ones in new and old sets
        HashSet<FilerObject> oldHostSet = new HashSet<FilerObject>();
        oldHostSet.UnionWith(oldHosts);

        // Example: old hosts {A,B} and new hosts {A,C} give a common set of {A}, leaving B to
        // remove and C to connect. The newHosts set passed in by the caller is itself modified.
        HashSet<FilerObject> commonSet = new HashSet<FilerObject>(oldHostSet);
        commonSet.IntersectWith(newHosts);

        oldHostSet.ExceptWith(commonSet);
        newHosts.ExceptWith(commonSet);

        // If every old host is also a new host, nothing is removed, and any leftover new hosts are
        // not connected either.
        if (oldHostSet.Count() == 0)
          return;

        weld.RemoveConnectedObjects(oldHostSet);

        IEnumerable<ObjectId> newConnectedElems;
        weld.GetConnectedElements(out newConnectedElems);
        // Removing hosts should shrink the connected list. A list that did not shrink only raises
        // an assert; execution goes on.
        if (newConnectedElems.Count() >= oldConnectedElems.Count())
        {
          SCAssert.Assert(false, "Connected element list not cleared");
        }

        // The remaining new hosts are connected at the weld's own assembly location.
        if (newHosts.Count() > 0)
          weld.Connect(newHosts, weld.AssemblyLocation);

      }

      private void ReplaceCustomConnectionDummyParents(Document rvtDoc, 
        StructuralConnectionHandler connection,
        IDictionary<System.Guid, System.Guid> guidMap)
      {
        var extObjId = connection.GetExtObjectId(rvtDoc);
        var asObj = SteelModelManager.Instance.GetASObject(rvtDoc, extObjId);
        var asCustomConnection = asObj as UserDefinedConnectionInstance;
        if (asCustomConnection == null)
        {
          SCAssert.Assert(false, "Cannot open AS object");
          return;
        }

        // Collects old driver to target driver pairs so they can all be handed to ReplaceDrivers
        // in one call.
        Dictionary<ConstructionElement, ConstructionElement> replaceDrivers =
          new Dictionary<ConstructionElement, ConstructionElement>();
        var drivers = asCustomConnection.Drivers;
        var asDrivers = (from p in drivers select SteelModelManager.Instance.GetASObject(rvtDoc, p)).Cast<ConstructionElement>();

        foreach (var asDriver in asDrivers)
        {
          System.Guid targetId;
          // A driver is swapped only when the map has its GUID, maps it to a different GUID, and
          // the target opens as a ConstructionElement; pairs that map to themselves are left
          // alone.
          if (guidMap.TryGetValue(asDriver.GetUniqueId(), out targetId))
          {
            if (asDriver.GetUniqueId() != targetId)
            {
              var asTargetDriver = SteelModelManager.Instance.GetASObject(rvtDoc, targetId);
              var asTargetType = asTargetDriver as ConstructionElement;
              if (asTargetType != null)
              {
                replaceDrivers.Add((ConstructionElement)(asDriver), asTargetType);
              }
            }
          }
        }

        if (replaceDrivers.Count > 0)
          asCustomConnection.ReplaceDrivers(replaceDrivers, true);

        // replace agregated connections
        var drivenObjs = asCustomConnection.Drivens;
        var asDrivens = from p in drivenObjs select SteelModelManager.Instance.GetASObject(rvtDoc, p);
        // A driven object that cannot be opened only raises an assert; it is null, so the loop
        // below skips it.
        if (asDrivens.Any(p => p == null))
        {
          SCAssert.Assert(false, "Cannot open AS object");
        }

        foreach (var asDriven in asDrivens)
        {
          // Each driven auto construction object is updated after the driver replacement.
          if (asDriven is UserAutoConstructionObject)
          {
            var driven = asDriven as UserAutoConstructionObject;
            driven.Update();
          }
        }
      }

      // not sure entirely about this approach since the connection can have
      // several inputs of the same type from the same element
      private void ReplaceInputElements(Document rvtDoc,
        IList<FilerObject> inputObjects,
        IDictionary<System.Guid, System.Guid> guidMap)
      {
        // Rewrites the list in place. Example: [A,B] with map {A→A2} becomes [A2,null]. The caller
        // relies on the nulls to drop inputs that have no mapping.
        for (int i = 0; i < inputObjects.Count; ++i)
        {
          System.Guid Id;
          if (guidMap.TryGetValue(inputObjects[i].GetUniqueId(), out Id))
          {
            var targetInput = SteelModelManager.Instance.GetASObject(rvtDoc, Id);
            SCAssert.Assert(targetInput != null, "Can't open AS object");
            inputObjects[i] = targetInput;
            
          }
          else
          {
            inputObjects[i] = null;
          }
        }
      }

      private void ReplaceProxyElementDummyParent(Document rvtDoc, 
        AtomicElement atomicElement,
        IDictionary<System.Guid, System.Guid> guidMap)
      { 
        IEnumerable<ObjectId> oldConnectedElems;
        atomicElement.GetConnectedElements(out oldConnectedElems);
        // ToList makes a list that ReplaceInputElements can overwrite in place with the mapped
        // objects.
        var oldHosts = (from p in oldConnectedElems select SteelModelManager.Instance.GetASObject(rvtDoc, p)).ToList();
        ReplaceInputElements(rvtDoc, oldHosts, guidMap);

        HashSet<FilerObject> notNullHosts = new HashSet<FilerObject>();
        // Null entries (unmapped inputs) are dropped, and the set merges inputs that map to the
        // same object.
        oldHosts.ForEach(p => { if(p != null)
                                    notNullHosts.Add(p);
                              });
        // With no mapped host left, the element is not touched at all.
        if(notNullHosts.Count == 0)
        {
          SCAssert.Assert(false, "No host for connector");
          return;
        }

        ScrewBoltPattern bolt = atomicElement as ScrewBoltPattern;
        WeldPattern weld = atomicElement as WeldPattern;
        Connector connector = atomicElement as Connector;
        // A bolt is handled with the full GUID map, while a weld or connector receives the
        // resolved host set; other types only raise an assert.
        if (bolt != null)
        {
          ReplaceBoltDummyParents(rvtDoc, bolt, guidMap);
          return;
        }
        if (weld != null)
        {
          ReplaceWeldDummyParents(rvtDoc, weld, notNullHosts);
          return;
        }
        if( connector != null)
        {
          ReplaceConnectorDummyParents(rvtDoc, connector, notNullHosts);
          return;
        }

        SCAssert.Assert(false, "Unsupported object type");

      }

      /// <summary>
      /// currently the bolt guid map is not correct due to the fact that for example if we
      /// move an already pasted object back and forth sometimes it creates a new object
      /// while other times it changes the initial one, breaking the guidmap on second move
      /// </summary>
      private void ReplaceBoltDummyParents(Document rvtDoc, ScrewBoltPattern bolt,
        IDictionary<System.Guid, System.Guid> guidMap)
      {

        // this case is simple replace ones(bolts not intentionnaly replaced)
        var unchanged = from xx in guidMap where xx.Key == xx.Value select xx.Key;
        // The identity dictionary first marks unchanged GUIDs and is later extended into the
        // lookup used to replace drivers.
        var unchangedDict = unchanged.ToDictionary(xx => xx, xx => xx);
        // If every pair maps a GUID to itself, the bolt keeps all its connections.
        if (unchanged.Count() == guidMap.Count())
          return;

        // for bolt we can only replace normal connected inputs,
        // for connection's bolt aggregated  members we must use
        // UserAutoConstructionObject::ReplaceDrivers
        HashSet<FilerObject> removeConnected = new HashSet<FilerObject>();
        // Except compares whole key/value pairs, so it yields exactly the pairs whose key differs
        // from the value.
        var replaced = guidMap.Except(unchangedDict);
        foreach(var item in replaced)
        {
          // Example: map {A→A, B→A, C→D}. B→A targets the unchanged A, so object B is collected
          // for removal from the bolt; C→D is added to the lookup.
          if (unchangedDict.Keys.Contains(item.Value))
          {
            // we have to remove it since it is already connected to the bolt
            var userConstDriven = SteelModelManager.Instance.GetASObject(rvtDoc, item.Key);
            if (userConstDriven != null)
            {
              removeConnected.Add(userConstDriven);
            }
          }
          else
          {
            unchangedDict.Add(item.Key, item.Value);
          }
        }

       
        if (removeConnected.Count > 0)
          bolt.RemoveConnectedObjects(removeConnected);

        // since there is no UserAutoConstructionObject method to call
        // ReplaceObjectsGuid instead of ReplaceDrivers, we have to do it
        // directly

        var conn = bolt.GetConnection();
        // Each driven object of the bolt's connection gets its drivers replaced separately; empty
        // slots are skipped.
        for (int i = 0; i < conn.NumberOfDrivenConObj; ++i)
        {
          var drivenConObj = conn.GetDrivenConObj(i);
          if (drivenConObj == null)
            continue;

          Dictionary<ConstructionElement, ConstructionElement> replaceDrivers =
            new Dictionary<ConstructionElement, ConstructionElement>();
          var drivers = drivenConObj.Drivers;
          var asDrivers = (from p in drivers select SteelModelManager.Instance.GetASObject(rvtDoc, p)).Cast<ConstructionElement>();

          foreach (var asDriver in asDrivers)
          {
            System.Guid targetId;
            // Identity entries are found here but skipped by the inequality check, so only added
            // pairs such as C→D lead to a replacement.
            if (unchangedDict.TryGetValue(asDriver.GetUniqueId(), out targetId))
            {
              if (asDriver.GetUniqueId() != targetId)
              {
                var asTargetDriver = SteelModelManager.Instance.GetASObject(rvtDoc, targetId);
                var asTargetType = asTargetDriver as ConstructionElement;
                if (asTargetType != null)
                {
                  replaceDrivers.Add((ConstructionElement)(asDriver), asTargetType);
                }
              }
            }
          }
          if (replaceDrivers.Count > 0)
            drivenConObj.ReplaceDrivers(replaceDrivers, true);

        }
      }

      private void ReplaceAutomaticConnectionDummyParents(Document rvtDoc, StructuralConnectionHandler connection)
      {
        // we need to change the input object since this is a bolt type contection
        // which has a slot type aggregated member which needs to update its axis
        var inputObjGuids  = (from p in SteelConnectionUtil.GetInputMemberInfos(connection) select p.GUID).ToList();
        var inputObj = (from p in inputObjGuids select SteelModelManager.Instance.GetASObject(rvtDoc, p)).ToList();
        // If any input member cannot be opened, the connection is left unchanged.
        if (inputObj.Any(p => p == null))
        {
          SCAssert.Assert(false, "Cannot open AS object");
          return;
        }

        // indexes is kept the same length as inputObj, with one -1 per entry, including the points
        // appended below.
        List<int> indexes = new List<int>();
        for(int i = 0; i < inputObj.Count; ++i)
        {
          indexes.Add(-1);
        }


        // let's set user defined point as new inputs in order for the agregated slot 
        // to update its axis and vectors

        var extObjId = connection.GetExtObjectId(rvtDoc);
        var asObj = SteelModelManager.Instance.GetASObject(rvtDoc, extObjId);
        var asCustomConnection = asObj as UserAutoConstructionObject;
        if (asCustomConnection == null)
        {
          SCAssert.Assert(false, "Cannot open AS object");
          return;
        }

        // The user-defined points that are already inputs of the connection are appended after the
        // member inputs.
        foreach (var item in asCustomConnection.InputObjects)
        {
          if (item is UserDefinedPoint)
          {
            inputObj.Add(item as UserDefinedPoint);
            indexes.Add(-1);
          }
        }

        // Resetting the inputs and then calling Update lets the connection rebuild itself from the
        // current members.
        asCustomConnection.SetInputObjects(inputObj, indexes);
        asCustomConnection.Update();
      }
   }
}
