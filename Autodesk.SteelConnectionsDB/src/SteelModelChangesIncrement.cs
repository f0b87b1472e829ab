/*
 * Collects the ids of steel objects that were erased, changed or added, along with saved object
 * data and dynamic profile definitions, so that a batch of model edits can travel as one unit for
 * work-sharing. An increment is built from ids or from a SteelModelChanges and merged with later
 * increments through AddChanges. ResolveChanges then fills in object descriptors from a Revit
 * document. The increment is then either serialized with GetBinaryData or replayed on another
 * model through ApplyTo. SetFromBinaryData and the byte-array constructor read back the same
 * layout and check the version field written from nsVersion. The three id sets and the two data
 * dictionaries are state that most members read, and Dispose releases the held descriptors and
 * profiles and nulls every collection.
 */
namespace Autodesk.SteelConnectionsDB
{
    using Autodesk.AdvanceSteel.ConstructionTypes;
    using Autodesk.AdvanceSteel.ExternalDb;
    using Autodesk.AdvanceSteel.Modelling;
    using Autodesk.AdvanceSteel.Profiles;
    using Autodesk.SteelConnectionsDB.Utils;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Documents;

    //this class groups the changes that happened in the model, ready for work-sharing
    internal class SteelModelChangesIncrement : IDisposable
    {
        /// <summary>
        /// Identifies the increment itself; it is written into and read back from the binary form,
        /// and the copy constructor keeps the same value.
        /// </summary>
        private Guid _incrementId = Guid.Empty;
        /// <summary>
        /// Ids of modified objects; AddChanges does not add an id here while it is also in
        /// _newItems, so such an id stays treated as new.
        /// </summary>
        private HashSet<Guid> _changedItems = null;
        /// <summary>
        /// Ids of created objects, plus the rules, parameter sets, connections and passive objects
        /// pulled in as dependencies when ResolveChanges is asked to resolve them.
        /// </summary>
        private HashSet<Guid> _newItems = null;
        /// <summary>
        /// Ids of deleted objects; ApplyImpl deletes these before any new or changed object is
        /// written.
        /// </summary>
        private HashSet<Guid> _erasedItems = null;
        private Dictionary<Guid, FilerObjectSaveDescriptor> _objectsData = null; //data of all objects that should be saved/updated from this increment

        /// <summary>
        /// Dynamic profile definitions keyed by InternalName, collected from beams in GetObjectData
        /// and registered by ApplyImpl before objects are rebuilt.
        /// </summary>
        private Dictionary<string, ProfileType> _profilesData = null;

        //when we load object data we may load dependencies as well - new objects or objects that are out of our scope.
        //since loading depenendencies could lead to further dependencies to be loaded (iterative), we keep all dependencies in 
        //newItems (or we should add a list of dependencies to this class)
        internal SteelModelChangesIncrement()
        {
            // Starts an empty increment with a fresh id; ids arrive later through AddChanges.
            _incrementId = Guid.NewGuid();
            _changedItems = new HashSet<Guid>();
            _newItems = new HashSet<Guid>();
            _erasedItems = new HashSet<Guid>();

            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
        }

        internal SteelModelChangesIncrement(IEnumerable<Guid> newIds)
        {
            _incrementId = Guid.NewGuid();
            _changedItems = new HashSet<Guid>();
            // Duplicates in newIds collapse in the set.
            _newItems = new HashSet<Guid>(newIds);
            _erasedItems = new HashSet<Guid>();

            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();

            //our new items may include dependencies - we don't want to include Guid.Empty for nonexisting dependencies
            _newItems.Remove(Guid.Empty);
        }

        //creates a copy of the other increment
        internal SteelModelChangesIncrement(SteelModelChangesIncrement other)
        {
            // The new sets and dictionaries are separate from other's, but the descriptor and
            // profile objects in them are the same instances, so disposing either increment
            // disposes objects the other still holds.
            if (null != other)
            {
                _incrementId = other._incrementId;
                _changedItems = new HashSet<Guid>(other._changedItems);
                _newItems = new HashSet<Guid>(other._newItems);
                _erasedItems = new HashSet<Guid>(other._erasedItems);
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(other._objectsData);
                _profilesData = new Dictionary<string, ProfileType>(other._profilesData);
            }
            else
            {
                // A null source yields an empty increment with its own fresh id.
                _incrementId = Guid.NewGuid();
                _changedItems = new HashSet<Guid>();
                _newItems = new HashSet<Guid>();
                _erasedItems = new HashSet<Guid>();

                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
                _profilesData = new Dictionary<string, ProfileType>();
            }
        }

        internal SteelModelChangesIncrement(SteelModelChanges emc)
        {
            _incrementId = Guid.NewGuid();
            // Normalize runs on the caller's SteelModelChanges before its dictionaries are read,
            // so this constructor changes its argument; only the dictionary values, the guids, are
            // taken.
            emc.Normalize();
            _changedItems = new HashSet<Guid>(emc.ChangedItems.Values);
            _newItems = new HashSet<Guid>(emc.NewItems.Values);
            _erasedItems = new HashSet<Guid>(emc.ErasedItems.Values);

            // No object or profile data yet; ResolveChanges fills _objectsData later.
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            _profilesData = new Dictionary<string, ProfileType>();
        }

        internal SteelModelChangesIncrement(Byte[] buff)
        {
            // A null buffer gives an empty increment with a new id; see SetFromBinaryData.
            SetFromBinaryData(buff);
        }

        internal Guid Id
        {
            get { return _incrementId; }
        }

        /// <summary>
        /// Returns the live set, so callers that add or remove ids change this increment directly.
        /// </summary>
        internal HashSet<Guid> ChangedItems
        {
            get { return _changedItems; }
        }

        internal HashSet<Guid> NewItems
        {
            get { return _newItems; }
        }

        internal HashSet<Guid> ErasedItems
        {
            get { return _erasedItems; }
        }

        /// <summary>
        /// Merges a later increment into this one. Later erasures cancel earlier creations: if A is
        /// in _newItems here and moreChanges erases A, A is removed from _newItems and not recorded
        /// as erased. An erased id that was only changed moves from _changedItems to _erasedItems.
        /// A later edit of an id that is new here keeps it new; an edit of an id already erased
        /// here trips an assertion and is skipped. Data entries from moreChanges replace entries
        /// with the same key.
        /// </summary>
        internal void AddChanges(SteelModelChangesIncrement moreChanges)
        {
            foreach (var item in moreChanges._erasedItems)
            {
                if (!_newItems.Remove(item))
                {
                    _changedItems.Remove(item);
                    _erasedItems.Add(item);
                }
            }

            foreach (var item in moreChanges._changedItems)
            {
                if (!_newItems.Contains(item))
                {
                    if (_erasedItems.Contains(item))
                    {
                        SCAssert.Assert(false, "Logic error - object modified after being erased");
                        continue;
                    }

                    _changedItems.Add(item);
                }
            }

            // Ids new in moreChanges are unioned without checks, so the erase pass above only
            // cancels ids that were new in this increment before the merge.
            _newItems.UnionWith(moreChanges._newItems);

            foreach (var profData in moreChanges._profilesData)
            {
                _profilesData[profData.Key] = profData.Value;
            }

            foreach (var objData in moreChanges._objectsData)
            {
                _objectsData[objData.Key] = objData.Value;
            }
        }

        /// <summary>
        /// Wraps the SteelModelChanges in a temporary increment, which normalizes it, and merges
        /// that; the temporary increment has empty data dictionaries, so it holds nothing to
        /// dispose.
        /// </summary>
        internal void AddChanges(SteelModelChanges moreChanges)
        {
            AddChanges(new SteelModelChangesIncrement(moreChanges));
        }

        /// <summary>
        /// Counts the bytes GetBinaryData writes, minus the profile bytes, which GetBinaryData adds
        /// itself after serializing the profiles. Example: 1 erased and 2 changed ids, with no new
        /// ids, objects or profiles, gives 2 + 16 + 12 + 16 + 32 + 4 + 4 = 86 bytes. Each
        /// descriptor's GetNumBytes must equal what its SaveTo writes, since the output array is
        /// sized from this total.
        /// </summary>
        internal virtual int GetNumBytes()
        {
            int numBytes = 0;
            numBytes += sizeof(UInt16); //version
            numBytes += 16; //increment id
            numBytes += 3 * sizeof(UInt32); //erased, changed and new items counts

            numBytes += _erasedItems.Count * 16;

            numBytes += _changedItems.Count * 16;

            numBytes += _newItems.Count * 16;

            //objects info
            numBytes += sizeof(UInt32);
            foreach (var objData in _objectsData.Values)
            {
                numBytes += objData.GetNumBytes();
            }

            //profiles info
            numBytes += sizeof(UInt32);


            return numBytes;
        }

        internal bool AnyChanges()
        {
            // Only the id sets are checked; descriptors or profiles alone do not count as changes,
            // so GetBinaryData returns null for such an increment.
            return _erasedItems.Count > 0 || _changedItems.Count > 0 || _newItems.Count > 0;
        }

        internal virtual byte[] GetBinaryData()
        {
            Byte[] value = null;
            if (AnyChanges())
            {
                int numBytes = GetNumBytes();

                // Profiles are serialized first into a growable stream so their total length is
                // known before the fixed-size output array is allocated.
                MemoryStream profileDataStrm = new MemoryStream();

                foreach (var prf in _profilesData.Values)
                {
                    prf.SaveTo(profileDataStrm);
                }

                // GetBuffer returns the stream's whole internal buffer, which can be longer than
                // the data, so Position is used as the real length.
                var prfBuff = profileDataStrm.GetBuffer();
                var prfBuffPos = profileDataStrm.Position;

                SCAssert.Assert(prfBuffPos < Int32.MaxValue, "Writing too much data");

                numBytes += (int)prfBuffPos; //add to num bytes the profiles data length

                value = new byte[numBytes];

                // The stream wraps the fixed array and cannot grow, so writing more bytes than
                // GetNumBytes predicted throws NotSupportedException instead of enlarging it.
                MemoryStream data = new MemoryStream(value, true);
                // Layout: version, increment id, count-prefixed erased, changed and new guid
                // lists, count-prefixed object descriptors, then count-prefixed profiles. Counts
                // are Int32 values in the machine's byte order, matching the BitConverter reads in
                // SetFromBinaryData.
                data.Write(BitConverter.GetBytes(nsVersion), 0, sizeof(UInt16));

                var buff = _incrementId.ToByteArray();
                data.Write(buff, 0, 16);

                data.Write(BitConverter.GetBytes(_erasedItems.Count), 0, sizeof(UInt32));
                foreach (var item in _erasedItems)
                {
                    buff = item.ToByteArray();
                    data.Write(buff, 0, buff.Length);
                }

                data.Write(BitConverter.GetBytes(_changedItems.Count), 0, sizeof(UInt32));
                foreach (var item in _changedItems)
                {
                    buff = item.ToByteArray();
                    data.Write(buff, 0, buff.Length);
                }

                data.Write(BitConverter.GetBytes(_newItems.Count), 0, sizeof(UInt32));
                foreach (var item in _newItems)
                {
                    buff = item.ToByteArray();
                    data.Write(buff, 0, buff.Length);
                }

                //the objects saved into the increment
                data.Write(BitConverter.GetBytes(_objectsData.Count), 0, sizeof(UInt32));
                // Descriptors carry their own Id, so SetFromBinaryData rebuilds the dictionary
                // keys from them rather than from a separate key list.
                foreach (var obj in _objectsData.Values)
                {
                    int writtenBytes = obj.SaveTo(data);
                }

                //profiles
                data.Write(BitConverter.GetBytes(_profilesData.Count), 0, sizeof(UInt32));

                // Only the written part of the profile buffer is copied, right after the profile
                // count.
                data.Write(prfBuff, 0, (int)prfBuffPos);
            }

            return value;
        }

        /// <summary>
        /// Replaces this increment's state with what a buffer from GetBinaryData holds. currRead
        /// tracks the offset: fixed-size fields are read with BitConverter straight from buff.
        /// Descriptors and profiles are read through dataStream and report their sizes through
        /// readBytes, which keeps currRead in step. Profiles exist only from version 6, version 7
        /// buffers end with 16 extra bytes, and after all sections every byte must have been
        /// consumed.
        /// </summary>
        internal void SetFromBinaryData(byte[] buff)
        {
            _changedItems = new HashSet<Guid>();
            _newItems = new HashSet<Guid>();
            _erasedItems = new HashSet<Guid>();
            _profilesData = new Dictionary<string, ProfileType>();

            if (null != buff)
            {
                int currRead = 0;
                UInt16 ver = BitConverter.ToUInt16(buff, currRead);
                currRead += sizeof(UInt16);

                // A format newer than nsVersion only trips the assertion; reading continues.
                SCAssert.Assert(ver <= nsVersion, "Bad model increment version");

                Byte[] blob = new Byte[16];

                Array.Copy(buff, currRead, blob, 0, 16);
                currRead += 16;
                _incrementId = new Guid(blob);

                int numItems = BitConverter.ToInt32(buff, currRead);
                currRead += sizeof(int);
                for (int i = 0; i < numItems; i++)
                {
                    Array.Copy(buff, currRead, blob, 0, 16);
                    currRead += 16;
                    _erasedItems.Add(new Guid(blob));
                }

                numItems = BitConverter.ToInt32(buff, currRead);
                currRead += sizeof(int);
                for (int i = 0; i < numItems; i++)
                {
                    Array.Copy(buff, currRead, blob, 0, 16);
                    currRead += 16;
                    _changedItems.Add(new Guid(blob));
                }

                numItems = BitConverter.ToInt32(buff, currRead);
                currRead += sizeof(int);
                for (int i = 0; i < numItems; i++)
                {
                    Array.Copy(buff, currRead, blob, 0, 16);
                    currRead += 16;
                    _newItems.Add(new Guid(blob));
                }

                numItems = BitConverter.ToInt32(buff, currRead);
                currRead += sizeof(int);

                MemoryStream dataStream = new MemoryStream(buff, false);
                // The stream starts just after the three id lists and the object count, so the
                // first descriptor is read at the right offset.
                dataStream.Position = currRead;

                // Dictionary.Add throws if two descriptors in the buffer share an Id.
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(numItems);
                for (int i = 0; i < numItems; i++)
                {
                    FilerObjectSaveDescriptor objData = new FilerObjectSaveDescriptor();
                    int readBytes = 0;
                    bool bOk = objData.LoadFrom(dataStream, out readBytes);

                    SCAssert.Assert(bOk, "Error reading filer object data");

                    currRead += readBytes;

                    _objectsData.Add(objData.Id, objData);
                }

                // Buffers of version 5 or lower have no profile section.
                if (ver > 5)
                {
                    numItems = BitConverter.ToInt32(buff, currRead);
                    currRead += sizeof(int);

                    // Realigns the stream after the profile count, which was read from buff and
                    // not through the stream.
                    dataStream.Position = currRead;

                    for (int i = 0; i < numItems; i++)
                    {
                        int readBytes = 0;
                        ProfileType prfData = ProfileType.LoadFrom(dataStream, out readBytes);
                        currRead += readBytes;

                        if (null != prfData)
                        {
                            // Add throws on a repeated InternalName; a profile that fails to load
                            // is skipped after the assertion.
                            _profilesData.Add(prfData.InternalName, prfData);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Error building AS (dynamic) profile");
                        }
                    }
                }

                // Only version 7 qualifies, and only when at least 16 bytes remain, so a version-7
                // buffer with fewer bytes left is not advanced.
                if (ver < 8 && ver > 6 && buff.Length > currRead && buff.Length - currRead > 15)
                {
                    //this version wrote an extra 16 byte id at the end, which is skipped
                    currRead += 16;
                }

                // Leftover or missing bytes mean the layout and the version disagree.
                SCAssert.Assert(buff.Length == currRead, "Error reading increment");
            }
            else
            {
                // Empty input resets to an empty increment with a fresh id, like the parameterless
                // constructor.
                _incrementId = Guid.NewGuid();
                _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
            }
        }

        /// <summary>
        /// Rebuilds _objectsData from the current model inside a read-only fabrication transaction.
        /// Each changed id, then each new id, is looked up through the Revit link and saved into a
        /// descriptor. With bAutoResolveDependencies, the rules, parameter sets, connections and
        /// passive objects these objects rely on are saved as well, and their ids are added to
        /// _newItems. Without attachments for doc, _objectsData stays empty, and ApplyImpl later
        /// asserts on every new or changed id.
        /// </summary>
        internal void ResolveChanges(Autodesk.Revit.DB.Document doc, bool bAutoResolveDependencies = false)
        {
            // Every call starts from an empty map, so descriptors from a previous resolve are
            // replaced.
            _objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();

            //if we're in a worksharing environment, with a loaded document, we should resolve the id integers into our XRecord based guids
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (null != att)
            {
                using (var ropt = new FabricationReadOnlyTransaction(doc))
                {
                    var relnk = att.RevitLink;
                    if (relnk != null)
                    {
                        HashSet<Guid> deps = null;
                        if (bAutoResolveDependencies)
                        {
                            // A null set tells the helper methods to skip the dependency walk.
                            deps = new HashSet<Guid>();
                        }

                        //we could have data for the same obj more than once!
                        foreach (var guid in _changedItems)
                        {
                            GetObjectData(guid, relnk, deps); //the relnk.UidDictionary was already set from the atts
                        }

                        SCAssert.Assert(_changedItems.Count == _objectsData.Count, "Changed items were not properly resolved");

                        if (null != deps)
                        {
                            // Changed items are resolved first; any dependency they pull in that
                            // is not already new or changed is saved and flagged by this
                            // assertion.
                            SCAssert.Assert(deps.Count == 0, "Dependencies acquired for changed objects could lead to problems");
                        }

                        // we have the object id's in _changedItems so we can build the object data save descriptors.
                        foreach (var guid in _newItems)
                        {
                            // A dependency found above that is itself in _newItems was skipped by
                            // the helpers, which check _newItems, and is saved here as a new item
                            // instead.
                            GetObjectData(guid, relnk, deps); //the relnk.UidDictionary was already set from the atts
                        }

                        //our new items may have dependencies as well
                        if (null != deps)
                        {
                            // Dependencies join _newItems only after both loops. The helpers save
                            // each one at most once and never one that is new or changed, so the
                            // assertion below can compare counts: each new, changed or dependency
                            // id has one descriptor.
                            _newItems.UnionWith(deps);
                        }

                        SCAssert.Assert((_newItems.Count + _changedItems.Count) == _objectsData.Count, "New items were not properly resolved");
                    }
                    else
                    {
                        SCAssert.Assert(false, "Cannot get rvt id - we may fail to sync this change later");
                    }
                }
            }
        }

        /// <summary>
        /// Saves a rule parameter set as a dependency unless it is already new, changed or saved.
        /// The check also prevents repeated saves when several objects share one set. rps and
        /// dependencies must not be null.
        /// </summary>
        private void GetRuleParameterSetData(RuleParameterSet rps, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            var guid = rps.GetUniqueId();
            if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
            {
                SCAssert.Assert(Guid.Empty != guid, "Rule parameter set has bad uid");
                SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted rule parameter set");

                FilerObjectSaveDescriptor objDesc = new FilerObjectSaveDescriptor(rps, rel.ExtUidDictionary);
                _objectsData[guid] = objDesc;
                dependencies.Add(guid);
            }
        }

        /// <summary>
        /// Same rule as GetRuleParameterSetData for a construction rule, but a null rule is allowed
        /// and ignored, and the descriptor's Id is also checked to be non-empty.
        /// </summary>
        private void GetConstructionRuleData(ConstructionRule cr, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            if (null != cr)
            {
                var guid = cr.GetUniqueId();
                if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
                {
                    SCAssert.Assert(Guid.Empty != guid, "Construction rule has bad uid");
                    SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted construction rule");

                    FilerObjectSaveDescriptor objDesc = new FilerObjectSaveDescriptor(cr, rel.ExtUidDictionary);
                    SCAssert.Assert(Guid.Empty != objDesc.Id, "Incorrect object data acquired for work-sharing");
                    _objectsData[guid] = objDesc;
                    dependencies.Add(guid);
                }
            }
        }

        /// <summary>
        /// Saves a passive construction object and then its parameter set and rule, so one call
        /// records the object together with the construction engine data it needs.
        /// </summary>
        private void GetPassConObjData(PassiveConstructionObject pco, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            var guid = pco.GetUniqueId();
            if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
            {
                SCAssert.Assert(Guid.Empty != guid, "Pass conn obj has bad uid");
                SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted passive construction object");

                FilerObjectSaveDescriptor objDesc = new FilerObjectSaveDescriptor(pco, rel.ExtUidDictionary);
                _objectsData[guid] = objDesc;
                dependencies.Add(guid);

                GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
                GetConstructionRuleData(pco.Rule, rel, dependencies);
            }
        }

        /// <summary>
        /// Saves a connection, then each non-null driven passive object by index from 0 to
        /// NumberOfDrivenConObj - 1, each with its own parameter set and rule. The early membership
        /// check means a connection reached through several of its atomic elements is walked only
        /// once.
        /// </summary>
        private void GetConnectionData(Autodesk.AdvanceSteel.Connection.Connection conn, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            var guid = conn.GetUniqueId();
            if (!_newItems.Contains(guid) && !_changedItems.Contains(guid) && !_objectsData.ContainsKey(guid))
            {
                SCAssert.Assert(Guid.Empty != guid, "Rule parameter set has bad uid");
                SCAssert.Assert(!_erasedItems.Contains(guid), "Object depends on deleted connection");

                FilerObjectSaveDescriptor objDesc = new FilerObjectSaveDescriptor(conn, rel.ExtUidDictionary);
                _objectsData[guid] = objDesc;
                dependencies.Add(guid);

                int nObjs = conn.NumberOfDrivenConObj;

                for (int i = 0; i < nObjs; i++)
                {
                    var pco = conn.GetDrivenConObj(i);
                    if (null != pco)
                    {
                        GetPassConObjData(pco, rel, dependencies);
                    }
                }
            }
        }

        /// <summary>
        /// Resolves one id through the link's external handle to a live object and stores its
        /// descriptor under uid, overwriting any earlier entry. A blank handle trips an assertion.
        /// A handle with no object stores nothing, which the count assertions in ResolveChanges
        /// then report.
        /// </summary>
        private void GetObjectData(Guid uid, RvtExtLink rel, HashSet<Guid> dependencies)
        {
            var extHandle = rel.GetExtHandle(uid);
            if (!string.IsNullOrWhiteSpace(extHandle))
            {
                var fo = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObjectByHandle(extHandle);
                if (null != fo)
                {
                    FilerObjectSaveDescriptor objDesc = new FilerObjectSaveDescriptor(fo, rel.ExtUidDictionary);
                    _objectsData[uid] = objDesc;

                    Beam beamFo = fo as Beam;
                    if (null != beamFo)
                    {
                        ProfileType prfData = beamFo.GetProfType();
                        // Only dynamic profiles are carried; the first profile saved for an
                        // InternalName is kept.
                        if (prfData.IsDynamic)
                        {
                            string key = prfData.InternalName;
                            if (!_profilesData.ContainsKey(key))
                            {
                                _profilesData.Add(key, prfData);
                            }
                        }
                    }

                    // Dependencies are walked only when ResolveChanges asked for them.
                    if (null != dependencies)
                    {
                        var ce = fo as Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement;
                        if (null != ce)
                        {
                            var pco = ce as PassiveConstructionObject;
                            if (null != pco)
                            {
                                //we need to add the construction engine settings as well - this are rules and rule parameter sets.
                                GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
                                GetConstructionRuleData(pco.Rule, rel, dependencies);
                            }
                            else
                            {
                                // An atomic element that is not a passive object may belong to a
                                // connection, which brings in the connection's driven objects and
                                // their rules.
                                var ae = ce as AtomicElement;
                                if (null != ae)
                                {
                                    //if this is a connection we also need to save the passive con objects and the construction engine data
                                    var conn = ae.GetConnection();
                                    if (null != conn)
                                    {
                                        GetConnectionData(conn, rel, dependencies);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                SCAssert.Assert(false, "Work-sharing: object data is missing");
            }
        }

        /// <summary>
        /// Replays the increment on the model behind asDict in a fixed order: register dynamic
        /// profiles, delete erased objects, create new objects, then update changed ones. Profiles
        /// are registered before any object is rebuilt from its descriptor.
        /// </summary>
        private void ApplyImpl(UidDictionary asDict)
        {
            bool bDictHasChanged = false;
            foreach (var prfDesc in _profilesData.Values)
            {
                ProfilesManager.RegisterDynamic(prfDesc);
            }

            foreach (var guid in _erasedItems)
            {
                string extHandle = asDict.GetHandle(guid);
                if (!string.IsNullOrWhiteSpace(extHandle))
                {
                    Autodesk.AdvanceSteel.CADAccess.FilerObject fo = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObjectByHandle(extHandle);
                    if (null != fo)
                    {
                        // The object's own SkipEraseEnvironment value is saved and restored around
                        // the deletion, so only this delete runs with the flag set.
                        bool bSkipEraseEnvironment = fo.SkipEraseEnvironment;
                        fo.SkipEraseEnvironment = true;

                        fo.DelFromDb();

                        fo.SkipEraseEnvironment = bSkipEraseEnvironment;

                        bDictHasChanged = true;
                    }
                }
                else
                {
                    // An erased id with no handle in asDict is reported and skipped; the remaining
                    // changes still apply.
                    SCAssert.Assert(false, "Failed to erase needed object");
                }
            }

            using (ASModelProxy proxy = new ASModelProxy(asDict))
            {
                // Ids without a descriptor are reported and left out; the rest go to the proxy in
                // one batch.
                if (_newItems.Count > 0 && null != _objectsData)
                {
                    List<FilerObjectSaveDescriptor> data = new List<FilerObjectSaveDescriptor>(_objectsData.Count);
                    foreach (var guid in _newItems)
                    {
                        if (_objectsData.TryGetValue(guid, out var value))
                        {
                            data.Add(value);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Cannot add new object - object data is missing");
                        }
                    }

                    proxy.AddNewObjects(data);
                }

                if (_changedItems.Count > 0 && null != _objectsData)
                {

                    List<FilerObjectSaveDescriptor> data = new List<FilerObjectSaveDescriptor>(_objectsData.Count);
                    foreach (var guid in _changedItems)
                    {
                        if (_objectsData.TryGetValue(guid, out var value))
                        {
                            data.Add(value);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Cannot apply change - object data is missing");
                        }
                    }

                    proxy.UpdateObjects(data);
                }
            }

            if (bDictHasChanged)
            {
                asDict.SetDirty(); //this is needed since we may have deleted objects from AS
            }
        }

        //when we apply changes we need a combination between Revit core api and AS db api.
        internal bool ApplyTo(SteelAttDocument attachments)
        {
            // bSuccess is never set to false, so the result is true on every path, including when
            // attachments, their Db or the uid dictionary is missing and nothing is applied.
            bool bSuccess = true;

            if (!AnyChanges())
            {
                return bSuccess;
            }

            if ((null != attachments) && (null != attachments.Db))
            {
                var dict = attachments.Db.getUidDictionary();
                if (null != dict)
                {
                    //if there is a fabrication transaction pending skip the RO transaction and continue...
                    //otherwise open a RO transaction and apply changes in the same context
                    if (FabricationOnlyTransaction.IsWriteTransactionStarted(attachments.RvtDoc))
                    {
                        // An open write transaction already provides the context, so changes are
                        // applied inside it without opening another.
                        ApplyImpl(dict);
                    }
                    else
                    {
                        // Otherwise a low-level model access is opened and committed around the
                        // apply, and leaving the using block disposes it.
                        using (var roTrans = SteelModelManager.Instance.GetASLowLevelModelAccess(attachments, false, false))
                        {
                            ApplyImpl(dict);
                            roTrans.Commit(); //always success
                        }
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Maps each changed id to its Revit element through the link and skips ids with no
        /// element; new and erased ids are not included. Returns null when there are no changes or
        /// no attachments, and may return an empty set.
        /// </summary>
        public HashSet<Autodesk.Revit.DB.ElementId> GetElementsToRedraw(Autodesk.Revit.DB.Document doc)
        {
            if (!AnyChanges())
            {
                return null;
            }

            var att = SteelModelManager.Instance.GetAttachments(doc);
            if (null == att)
            {
                return null; // don't want to fail...
            }

            var rlnk = att.RevitLink;

            HashSet<Autodesk.Revit.DB.ElementId> elsToDraw = new HashSet<Autodesk.Revit.DB.ElementId>();
            if (_changedItems.Count > 0)
            {
                foreach (var guid in _changedItems)
                {
                    Autodesk.Revit.DB.ElementId elId = rlnk.GetRevitId(guid);
                    if (elId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                    {
                        elsToDraw.Add(elId);
                    }
                }
            }

            return elsToDraw;
        }

        /// <summary>
        /// Returns null when all three id sets are empty. Otherwise it returns the live
        /// _changedItems set, which callers can modify and which can be empty when only new or
        /// erased ids exist.
        /// </summary>
        public HashSet<Guid> GetChangedItemsGuids()
        {
            if (!AnyChanges())
            {
                return null;
            }

            return _changedItems;
        }

        #region IDisposable Support

        /// <summary>
        /// Format version written first by GetBinaryData; readers accept this and lower versions,
        /// and SetFromBinaryData's section checks depend on it: profiles from 6, a trailing id in
        /// 7.
        /// </summary>
        private static ushort nsVersion = 8;

        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Disposes held descriptors and profiles only on an explicit Dispose. Both paths null
        /// every collection, so after disposal AnyChanges and the other members that use the sets
        /// throw NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (null != _objectsData)
                    {
                        foreach (var od in _objectsData.Values)
                        {
                            od.Dispose();
                        }
                    }

                    if (null != _profilesData)
                    {
                        foreach (var prf in _profilesData.Values)
                        {
                            prf.Dispose();
                        }
                    }
                }

                _objectsData = null;
                _profilesData = null;
                _changedItems = null;
                _newItems = null;
                _erasedItems = null;

                disposedValue = true;
            }
        }

         ~SteelModelChangesIncrement()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            // Dispose(true) has already released everything, so the finalizer would have nothing
            // left to do.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
