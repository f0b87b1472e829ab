/*
 * Keeps synchronization state for each Revit document and a two-way map between Advance Steel
 * unique ids and object handles. SteelModelSyncState instances sit in a static dictionary keyed by
 * Document. While an open is in progress, Instance hands out a pending state, and DocumentOpened
 * later binds that state to the opened document and registers it. Each state collects handles,
 * element uids and upgrader guids that callers add and later clear. ExtUidDictionary starts dirty
 * and, on the first read after being marked dirty, rebuilds both maps from all relevant AS
 * elements and their features.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Interop;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB.ExtensibleStorage;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using ASObjectsMgd = Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using ASModelerMgd = Autodesk.AdvanceSteel.Modelling;
using ASGeomMgd = Autodesk.AdvanceSteel.Geometry;

using RvtOptions = Autodesk.Revit.DB.Options;
using Document = Autodesk.Revit.DB.Document;
using Autodesk.Revit.DB.Structure.StructuralSections;
using RvtFamilyMapping;

namespace RvtDwgAddon
{
    /// <summary>
    /// Only GetState, Instance, Add and DocumentOpened supply instances, because the constructor is
    /// private; Instance is the usual entry point for callers.
    /// </summary>
    internal class SteelModelSyncState
    {
        #region Global per Revit document
        // static per-revit doc access to state
        private static SteelModelSyncState _stateForDocBeingOpened = null;
        /// <summary>
        /// Same as the host pending state, but for a linked document opened while
        /// DuringLinkProjectOpen is set.
        /// </summary>
        private static SteelModelSyncState _stateForLinkedDocBeingOpened = null;
        /// <summary>
        /// Registered states; RemoveInvalidStatesEntries replaces the whole dictionary, so no
        /// reference to it should be kept.
        /// </summary>
        private static Dictionary<Document, SteelModelSyncState> _states =
            new Dictionary<Document, SteelModelSyncState>();
        /// <summary>
        /// These flags are set from outside this class and decide which pending state Instance
        /// falls back to, and whether a missing state is asserted.
        /// </summary>
        private static bool _bDuringOpen = false;
        private static bool _bDuringLinkProjectOpen = false;
        private static bool _bDuringClose = false;

        internal FamilyMappingUtils MappingUtils { get; private set; }

        /// <summary>
        /// Filled by the first GetLinkedProjects call and returned as is afterwards.
        /// </summary>
        private HashSet<Document> _linkedDocuments;

        private Document RvtDoc { get; set; }

        /// <summary>
        /// Returns null when the document has no registered state; it never creates one.
        /// </summary>
        public static SteelModelSyncState GetState(Document doc)
        {
            SteelModelSyncState state = null;
            // Document.IsValidObject, used in SteelModelSyncState.RemoveInvalidStatesEntries, is not always reliable,
            // so the lookup may throw for a document that is no longer valid.
            // In that case remove the invalid entries once and try the lookup again.
            try
            {
                _states.TryGetValue(doc, out state);
            }
            catch (Exception)
            {
                RemoveInvalidStatesEntries();
                _states.TryGetValue(doc, out state);
            }
            return state;
        }

        /// <summary>
        /// Resolution order: registered state, then the linked pending state when a link is opening
        /// and doc.IsLinked, then the host pending state when a host is opening. For example, a
        /// linked doc with DuringOpen true but DuringLinkProjectOpen false falls through both
        /// branches to the fallback.
        /// </summary>
        internal static SteelModelSyncState Instance(Document doc)
        {
            var state = GetState(doc);
            if (state == null && DuringLinkProjectOpen && doc.IsLinked)
            {
                if (_stateForLinkedDocBeingOpened == null)
                {
                    _stateForLinkedDocBeingOpened = new SteelModelSyncState();
                }

                state = _stateForLinkedDocBeingOpened;
            }

            if (state == null && DuringOpen && !doc.IsLinked)
            {
                if (_stateForDocBeingOpened == null)
                {
                    _stateForDocBeingOpened = new SteelModelSyncState();
                }

                state = _stateForDocBeingOpened;
            }

            // Outside a close, a missing state is treated as an error; during a close it is
            // expected.
            if (state == null)
            {
                if (!DuringClose)
                {
                    SCAssert.Assert(false, "Revit model extension error: trying to access non-existing state for document ");
                }
                // The fallback state is not stored in _states, so every such call gets a fresh
                // object and whatever is set on it is lost.
                state = new SteelModelSyncState { RvtDoc = doc };
            }
            return state;
        }

        /// <summary>
        /// Drops the states of every document linked into doc, then doc itself. It goes through
        /// Instance, so it asserts when no state exists and DuringClose is false.
        /// </summary>
        internal static void Remove(Document doc)
        {
            var linkedProjects = Instance(doc).GetLinkedProjects();
            foreach (var docLinkedProject in linkedProjects)
            {
                _states.Remove(docLinkedProject);
            }

            _states.Remove(doc);
        }

        internal static bool HasStateFor(Document doc)
        {
            return _states.ContainsKey(doc);
        }

        /// <summary>
        /// Does nothing if the document already has a state, so calling it twice is harmless.
        /// </summary>
        internal static void Add(Document doc)
        {
            SteelModelSyncState state = GetState(doc);
            if (state == null)            
            {
                state = new SteelModelSyncState();
                state.RvtDoc = doc;
                _states.Add(doc, state);
            }
        }
        /// <summary>
        /// Binds the matching pending state to doc, or creates one if none was handed out during
        /// the open. Precondition: when a pending state exists, doc must not be registered yet,
        /// because Dictionary.Add throws on a duplicate key.
        /// </summary>
        internal static void DocumentOpened(Document doc)
        {
            if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess() && doc.IsLinked)
            {
                if (_stateForLinkedDocBeingOpened != null)
                {
                    _stateForLinkedDocBeingOpened.RvtDoc = doc;
                    _states.Add(doc, _stateForLinkedDocBeingOpened);
                }
                else
                {
                    Add(doc);
                }
                // Cleared so the next linked open starts with a fresh pending state, not this one.
                _stateForLinkedDocBeingOpened = null;
            }
            else
            {
                if (_stateForDocBeingOpened != null)
                {
                    _stateForDocBeingOpened.RvtDoc = doc;
                    _states.Add(doc, _stateForDocBeingOpened);
                }
                else
                {
                    Add(doc);
                }

                _stateForDocBeingOpened = null;
            }
        }

        /// <summary>
        /// Drops only the pending state of the given kind, so the next Instance call during an open
        /// of that kind builds a new one.
        /// </summary>
        internal static void ResetStateForDocBeingOpened(bool isLinkedDoc)
        {
            if ( isLinkedDoc )
            {
                _stateForLinkedDocBeingOpened = null;
            }
            else
            {
                _stateForDocBeingOpened = null;
            }
        }

        internal bool DisableRvtReactors { get; set; }
        internal bool DuringCopy { get; set; }
        internal bool DuringPaste { get; set; }
        internal bool DuringDragging { get; set; }

        internal bool ForceSyncExecution { get; set; }

        internal static bool DuringOpen { get => _bDuringOpen; set => _bDuringOpen = value; }

        internal static bool DuringLinkProjectOpen { get => _bDuringLinkProjectOpen; set => _bDuringLinkProjectOpen = value; }

        internal static bool DuringClose { get => _bDuringClose; set => _bDuringClose = value; }

        /// <summary>
        /// Returns null for a guid with no registered upgrader, so callers must check before
        /// invoking.
        /// </summary>
        internal static Action<Document> GetUpgraderMethod(Guid uid)
        {
            if (_mapRvtUpgraderGuid2Upgrader.ContainsKey(uid))
            {
                return _mapRvtUpgraderGuid2Upgrader[uid];
            }
            return null;
        }

        // Upgrader methods
        internal static Dictionary<Guid, Action<Document>> _mapRvtUpgraderGuid2Upgrader =
                   new Dictionary<Guid, Action<Document>>
                   {
                        { new Guid("02EB4DCA-B394-4286-A993-49EA41587136"), DwgUpgraders.UpgradeGraphicsCache_HoleBodiesTags },
                        { new Guid("D12D1707-C22A-4D80-98B3-F831E217F1AA"), DwgUpgraders.UpgradeStructuralConnectionType_SaveParams }
                   };
        #endregion


        #region Global workflow state
        internal bool DuringAddEnts { get; set; }
        internal bool DuringSTC { get; set; }
        #endregion  
        /// <summary>
        /// Handles queued by AddDelayedObject; read as a snapshot through DelayedObjects.
        /// </summary>
        private HashSet<string> _delayedObjects = new HashSet<string>();
        private HashSet<Guid> _elementIdsRequiringRefresh = new HashSet<Guid>();
        /// <summary>
        /// Upgrader guids per document. Entries are removed per document by ClearUpgraders, or all
        /// at once for invalid documents by RemoveInvalidDocDWGUpgraders.
        /// </summary>
        private Dictionary<Document, IList<Guid>> _upgraders = new Dictionary<Document, IList<Guid>>();
        private HashSet<string> _updateObjects = new HashSet<string>();
        private HashSet<Guid> _changesFromAS = new HashSet<Guid>();

        private SteelModelSyncState()
        {
            DisableRvtReactors = false;
            DuringCopy = false;
            DuringPaste = false;

            DuringAddEnts = false;
            DuringSTC = false;

            ForceSyncExecution = false;

            MappingUtils = new FamilyMappingUtils();
        }

        /// <summary>
        /// Null and empty handles are ignored, and a handle already present is not added twice.
        /// </summary>
        internal void AddDelayedObject(string handle)
        {
            if (!string.IsNullOrEmpty(handle) && !_delayedObjects.Contains(handle))
            {
                _delayedObjects.Add(handle);
            }
        }

        /// <summary>
        /// Returns a new list on every access, so callers may clear the set while iterating the
        /// result. Order follows the HashSet and is not insertion order.
        /// </summary>
        internal IReadOnlyList<string> DelayedObjects => _delayedObjects.ToList<string>();

        internal void ClearDelayedObjects()
        {
            _delayedObjects.Clear();
        }

        /// <summary>
        /// Keeps the caller's set by reference, so ClearChangesFromAS later empties that same set.
        /// </summary>
        internal void SetChangesFromAS(HashSet<Guid> objects)
        {
            _changesFromAS = objects;
        }

        internal HashSet<Guid> ChangesFromAS => _changesFromAS;

        internal void ClearChangesFromAS()
        {
            _changesFromAS.Clear();
        }

        /// <summary>
        /// Same rules as AddDelayedObject: no null, empty or repeated handles.
        /// </summary>
        internal void AddUpdateObject(string handle)
        {
            if (!string.IsNullOrEmpty(handle) && !_updateObjects.Contains(handle))
            {
                _updateObjects.Add(handle);
            }
        }

        internal IReadOnlyList<string> UpdateObjects => _updateObjects.ToList<string>();

        internal void ClearUpdateObjects()
        {
            _updateObjects.Clear();
        }

        internal virtual void AddElementIdRequiringRefresh(Guid uid)
        {
            _elementIdsRequiringRefresh.Add(uid);
        }


        /// <summary>
        /// Returns the live set, not a copy, so ClearElementsRequiringRefresh also empties what a
        /// caller is holding.
        /// </summary>
        internal virtual HashSet<Guid> GetElementIdsRequiringRefresh()
        {
            return _elementIdsRequiringRefresh;
        }

        internal void ClearElementsRequiringRefresh()
        {
            _elementIdsRequiringRefresh.Clear();
        }

        /// <summary>
        /// For an unknown document, returns a new empty list that is not stored, so adding to it
        /// has no effect. Use AddDwgUpgrader instead. If the lookup throws, invalid entries are
        /// purged and the retry can yield null.
        /// </summary>
        internal IList<Guid> GetUpgraders(Document doc)
        {
            IList<Guid> upgr = null;
            if (_upgraders != null)
            {
                try
                {
                    if ( !_upgraders.TryGetValue(doc, out upgr) )
                    {
                        upgr = new List<Guid>();
                    }
                }
                catch (Exception)
                {
                    // See notes in SteelModelSyncState.GetState
                    RemoveInvalidDocDWGUpgraders();
                    _upgraders.TryGetValue(doc, out upgr);
                }
            }
            return upgr;
        }

        /// <summary>
        /// Records each upgrader guid at most once per document. For example, adding G twice to doc
        /// D leaves D mapped to [G].
        /// </summary>
        internal void AddDwgUpgrader(Document doc, Guid upgraderGuid)
        {
            // a closed document is not always caught by the null check alone
            if (doc == null || !doc.IsValidObject)
                return;

            if (_upgraders != null)
            {
                IList<Guid> upgr = null;
                try
                {
                    
                    if (!_upgraders.TryGetValue(doc, out upgr))
                    {
                        upgr = new List<Guid>();
                    }
                }
                catch (Exception)
                {
                    // See notes in SteelModelSyncState.GetState
                    RemoveInvalidDocDWGUpgraders();
                    _upgraders.TryGetValue(doc, out upgr);
                }
                if (upgr != null && !upgr.Contains(upgraderGuid))
                {
                    upgr.Add(upgraderGuid);
                    // Needed when the list was newly created, because TryGetValue did not insert
                    // it.
                    _upgraders[doc] = upgr;
                }
            }
        }

        internal void ClearUpgraders(Document doc)
        {
            _upgraders.Remove(doc);
        }

        /// <summary>
        /// Clears only these four flags; DuringPaste, DuringDragging and DuringAddEnts keep their
        /// values.
        /// </summary>
        internal void ResetState()
        {
            DisableRvtReactors = false;
            DuringCopy = false;
            DuringSTC = false;
            ForceSyncExecution = false;
        }

        // more details in SteelModelSyncState.GetState
        internal static void RemoveInvalidStatesEntries()
        {
            // Copies only the entries whose document still reports IsValidObject, then swaps in
            // the new dictionary.
            Dictionary<Document, SteelModelSyncState> updatedStates = new Dictionary<Document, SteelModelSyncState>();
            foreach (var entry in _states)
            {
                if (entry.Key.IsValidObject)
                {
                    updatedStates.Add(entry.Key, entry.Value);
                }
            }
            _states = updatedStates;
        }

        internal void RemoveInvalidDocDWGUpgraders()
        {
            // Same purge as RemoveInvalidStatesEntries, applied to this state's upgrader map.
            Dictionary<Document, IList<Guid>> updated = new Dictionary<Document, IList<Guid>>();
            foreach (var entry in _upgraders)
            {
                if (entry.Key.IsValidObject)
                {
                    updated.Add(entry.Key, entry.Value);
                }
            }
            _upgraders = updated;
        }

        /// <summary>
        /// Collects the documents of all RevitLinkInstance elements in RvtDoc. Links whose
        /// GetLinkDocument returns null are skipped, and links added after the first call are not
        /// picked up.
        /// </summary>
        internal HashSet<Document> GetLinkedProjects()
        {
            if (_linkedDocuments != null)
            {
                return _linkedDocuments;
            }

            _linkedDocuments = new HashSet<Document>();
            FilteredElementCollector collector = new FilteredElementCollector(RvtDoc);
            if (null == collector)
                return _linkedDocuments;
            collector = collector.OfClass(typeof(RevitLinkInstance));
            var allLinks = collector.Cast<RevitLinkInstance>().ToList();
            foreach (RevitLinkInstance link in allLinks)
            {
                if (null != link)
                {
                    Document docLink = link.GetLinkDocument();
                    if (null != docLink)
                    {
                        _linkedDocuments.Add(docLink);
                    }
                }
            }
            return _linkedDocuments;
        }
    }

    /// <summary>
    /// Pairs a model id string with an external Guid.
    /// </summary>
    internal class ExtObjectId
    {
        internal string ModelId { get; set; }
        internal Guid ExtId { get; set; }
    }
    /// <summary>
    /// Two dictionaries kept in step so both lookups are direct. _bDirty starts true, so the first
    /// read builds them from the model.
    /// </summary>
    internal class ExtUidDictionary
    {
        private Dictionary<Guid, string> _uIds2Handles = new Dictionary<Guid, string>();
        private Dictionary<string, Guid> _handles2uids = new Dictionary<string, Guid>();
        private bool _bDirty = true;
        internal Document RvtDoc { get; set; }
        internal ExtUidDictionary()
        {

        }

        /// <summary>
        /// Returns an empty string, not null, for an unknown uid.
        /// </summary>
        internal string GetHandle(Guid extUid)
        {
            string strHandle = null;
            EnsureUpToDate();
            if (!_uIds2Handles.TryGetValue(extUid, out strHandle))
            {
                strHandle = "";
            }

            return strHandle;
        }

        /// <summary>
        /// Returns Guid.Empty when the handle is unknown.
        /// </summary>
        internal Guid GetUid(string strHandle)
        {
            EnsureUpToDate();
            Guid uid;
            _handles2uids.TryGetValue(strHandle, out uid);

            return uid;
        }

        /// <summary>
        /// Adds the object's uid and handle to both maps without a rebuild; if the dictionary is
        /// still dirty, the next read clears and rebuilds them from the model anyway.
        /// </summary>
        internal void RegisterItem( ASObjectsMgd.ConstructionElement ce)
        {
            // The cast makes the null test compare as a FilerObject reference.
            if (null == (FilerObject)ce)
            {
                SCAssert.Assert(false, "Revit model extension error: why try to register invalid object?");
                return;
            }
            string ceHandle = ce.Handle;
            Guid uidEmbedded = ce.GetUniqueId();
            SCAssert.Assert((Guid.Empty != uidEmbedded), "Revit model extension error: AS object has bad unique Id - how did this happen?");
            string strExisting;
            // Re-registering the same uid and handle is a quiet no-op; the same uid with another
            // handle asserts and keeps the existing pair.
            if (_uIds2Handles.TryGetValue(uidEmbedded, out strExisting))
            {
                SCAssert.Assert((ceHandle == strExisting), "Revit model extension error: trying to add same uid with a different handle");
                return;
            }
            _uIds2Handles.Add(uidEmbedded, ceHandle);
            _handles2uids.Add(ceHandle, uidEmbedded);
        }

        /// <summary>
        /// Removes the pair from both maps; an unknown uid is ignored. It does not rebuild first,
        /// so while dirty it edits maps that the next read discards.
        /// </summary>
        internal void RemoveItem(Guid uid)
        {
            string handle;
            if (_uIds2Handles.TryGetValue(uid, out handle))
            {
                _uIds2Handles.Remove(uid);
                _handles2uids.Remove(handle);
            }
        }

        /// <summary>
        /// Every read path (GetHandle, GetUid, Count) calls this, so SetDirty or Clear is enough to
        /// force a reload.
        /// </summary>
        internal void EnsureUpToDate()
        {
            if (_bDirty)
            {
                RebuildDictionary();
            }
        }

        /// <summary>
        /// Counts features as well as construction elements, since the rebuild maps both.
        /// </summary>
        internal int Count()
        {
            int nSize = 0;
            EnsureUpToDate();
            nSize = _uIds2Handles.Count;
            return nSize;
        }

        internal void SetDirty()
        {
            _bDirty = true;
        }

        /// <summary>
        /// Leaves the dictionary dirty, so the next read reloads it from the model rather than
        /// reporting zero.
        /// </summary>
        internal void Clear()
        {
            _uIds2Handles.Clear(); 
            _handles2uids.Clear();
            _bDirty = true;
        }

        /// <summary>
        /// Clear sets _bDirty to true, and it is reset only at the end. If any step throws, the
        /// dictionary stays dirty and the next read retries the whole rebuild.
        /// </summary>
        private void RebuildDictionary()
        {
            Clear();

            using (new FabricationReadOnlyTransaction(RvtDoc))
            {
                var elements = ElementSelection.GetAllRelevantASElements(RvtDoc, false);
                foreach (ObjectId objId in elements)
                {
                    FilerObject asdObj = DatabaseManager.Open(objId);
                    if (asdObj is ASObjectsMgd.ConstructionElement ce)
                    {
                        // A construction element contributes one pair, and an atomic element also
                        // contributes one per feature. For example, a beam with two features adds
                        // three entries to each map.
                        var ceHandle = ce.Handle;
                        Guid uid = ce.GetUniqueId();
                        // Dictionary.Add throws if a uid or handle appears twice among the
                        // collected objects.
                        _uIds2Handles.Add(uid, ceHandle);
                        _handles2uids.Add(ceHandle, uid);

                        if (asdObj is ASObjectsMgd.AtomicElement ae)
                        {
                            var features = ae.GetFeatures(openForWrite: false);
                            if (null != features)
                            {
                                foreach (ObjectId objIdFeat in features)
                                {
                                    FilerObject asdFeat = DatabaseManager.Open(objIdFeat);
                                    if (asdFeat is ASObjectsMgd.FeatureObject feat)
                                    {
                                        var featHandle = feat.Handle;
                                        uid = feat.GetUniqueId();

                                        _uIds2Handles.Add(uid, featHandle);
                                        _handles2uids.Add(featHandle, uid);
                                    }
                                    else
                                    {
                                        SCAssert.Assert(false, "Revit model extension error: why can't we get this feat?");
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        SCAssert.Assert(false, "Revit model extension error: what kind of object did we get here. It is not handled well");
                    }
                }
            }

            // Set only after every element and feature has been mapped.
            _bDirty = false;
        }
    }
}
