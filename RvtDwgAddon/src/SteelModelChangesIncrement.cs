/*
 * Records one batch of steel-model changes as three GUID sets (erased, changed and new), together
 * with captured object descriptors and dynamic profiles, and moves that batch between documents. A
 * batch can be built empty, from id lists, from a SteelModelChanges, by copying, or from bytes,
 * and AddChanges merges a later batch into an earlier one. On the sending side, ResolveChanges
 * fills the descriptors and profiles from the linked Advance Steel objects, and GetBinaryData
 * packs everything into one byte array. On the receiving side, SetFromBinaryData unpacks the array
 * and ApplyTo registers profiles, then erases, adds and updates objects. Dispose releases the
 * descriptors and profiles and sets every collection to null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Document = Autodesk.Revit.DB.Document;
using Autodesk.AdvanceSteel.DocumentManagement;


namespace RvtDwgAddon
{
    class SteelModelChangesIncrement : IDisposable
    {
		/// <summary>
		/// Format version written as the first two bytes; SetFromBinaryData accepts any version up
		/// to this one and reads the profile section only for versions above 5.
		/// </summary>
		static UInt16 nsVersion = 8;

		Guid _incrementId = Guid.Empty;// initial value of a non-registered id
		internal Guid Id { get { return _incrementId; } }
        /// <summary>
        /// The three id sets are handed out live by the properties below, so a caller that modifies
        /// them changes this increment.
        /// </summary>
        private HashSet<Guid> _changedItems;
        internal HashSet<Guid> ChangedItems { get { return _changedItems; } }
        private HashSet<Guid> _newItems;
        internal HashSet<Guid> NewItems { get { return _newItems; } }
        private HashSet<Guid> _erasedItems;
        internal HashSet<Guid> ErasedItems { get { return _erasedItems; } }
		/// <summary>
		/// Serialized state of each object to add or update, keyed by its GUID; ResolveChanges or
		/// SetFromBinaryData fills it and ApplyImpl reads it.
		/// </summary>
		private Dictionary<Guid, FilerObjectSaveDescriptor> _objectsData;
		/// <summary>
		/// Dynamic beam profiles keyed by internal name, so each profile is stored and sent once no
		/// matter how many beams use it.
		/// </summary>
		private Dictionary<string, ProfileType> _profilesData;

		/// <summary>
		/// Empty increment with a fresh id.
		/// </summary>
		internal SteelModelChangesIncrement()
		{
			_incrementId = Guid.NewGuid();

			_changedItems = new HashSet<Guid>();
			_newItems = new HashSet<Guid>();
			_erasedItems = new HashSet<Guid>();

			_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
			_profilesData = new Dictionary<string, ProfileType>();
		}

		/// <summary>
		/// Marks the given ids as new; the object data stays empty until ResolveChanges runs.
		/// </summary>
		internal SteelModelChangesIncrement(IEnumerable<Guid> newIds)
		{
			_incrementId = Guid.NewGuid();

			_changedItems = new HashSet<Guid>();
			_newItems = new HashSet<Guid>(newIds);
			_erasedItems = new HashSet<Guid>();

			_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
			_profilesData = new Dictionary<string, ProfileType>();

			_newItems.Remove(Guid.Empty); // just in case
		}

		/// <summary>
		/// A null source gives an empty increment with a fresh id; otherwise the id is kept and
		/// each set and dictionary is copied into a new container, so later merges into one
		/// increment do not change the other's membership.
		/// </summary>
		internal SteelModelChangesIncrement(SteelModelChangesIncrement other)
		{
			if(null != other)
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
				_incrementId = Guid.NewGuid();

				_changedItems = new HashSet<Guid>();
				_newItems = new HashSet<Guid>();
				_erasedItems = new HashSet<Guid>();

				_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
				_profilesData = new Dictionary<string, ProfileType>();
			}
		}

		/// <summary>
		/// Normalize is called on the argument before the values of its ChangedItems, NewItems and
		/// ErasedItems are copied, so the passed object is modified as a side effect; no
		/// descriptors or profiles are taken.
		/// </summary>
		internal SteelModelChangesIncrement(SteelModelChanges emc)
		{
			_incrementId = Guid.NewGuid();

			emc.Normalize();

			_changedItems = new HashSet<Guid>(emc.ChangedItems.Values);
			_newItems = new HashSet<Guid>(emc.NewItems.Values);
			_erasedItems = new HashSet<Guid>(emc.ErasedItems.Values);

			_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
			_profilesData = new Dictionary<string, ProfileType>();
		}

		/// <summary>
		/// Everything, including the id, comes from the byte array; a null array gives an empty
		/// increment with a fresh id.
		/// </summary>
		internal SteelModelChangesIncrement(byte[] buff)
		{
			SetFromBinaryData(buff);
		}

		/// <summary>
		/// Merges a later increment into this one so the result has the net effect of both. For
		/// example, an id A that is new here and erased in moreChanges disappears from every set,
		/// while an id B that is only changed here and erased later moves from changed to erased.
		/// Descriptors and profiles from moreChanges replace entries with the same key.
		/// </summary>
		internal void AddChanges(SteelModelChangesIncrement moreChanges)
		{
			// if in moreChanges, obj was removed
			foreach(Guid id in moreChanges._erasedItems)
			{
				if(!this._newItems.Remove(id)) // if not among new this is a normal document object
				{
					this._changedItems.Remove(id);// now it's not changed
					this._erasedItems.Add(id);// : so just mark it as removed
				}
			}
			// An id that is new here stays only in the new set, and an id erased here that shows
			// up as changed is reported through SCAssert; any other id joins the changed set.
			foreach(Guid id in moreChanges._changedItems)
			{
				if(!this._newItems.Contains(id)) // if new, it's obviously unnecessary to remember it is changed
				{
					if(this._erasedItems.Contains(id))
					{
						SCAssert.Assert(false,
							"Revit model extension error: logic error - object modified after being erased");
					}
					else
					{
						this._changedItems.Add(id);
					}
				}
			}
			this._newItems.UnionWith(moreChanges._newItems);
			// copy profiles and data
			foreach(KeyValuePair<string, ProfileType> pair in moreChanges._profilesData)
			{
				this._profilesData[pair.Key] = pair.Value;
			}
			foreach(KeyValuePair<Guid, FilerObjectSaveDescriptor> pair in moreChanges._objectsData)
			{
				this._objectsData[pair.Key] = pair.Value;
			}
		}

		/// <summary>
		/// Converts through the SteelModelChanges constructor, which normalizes moreChanges and
		/// contributes only ids.
		/// </summary>
		internal void AddChanges(SteelModelChanges moreChanges)
		{
			AddChanges(new SteelModelChangesIncrement(moreChanges));
		}

        /// <summary>
        /// Size in bytes of the fixed layout without the profile section, which GetBinaryData
        /// measures separately and adds. For example, one erased id, one 40-byte descriptor and
        /// nothing else gives 2 + 16 + 12 + 16 + 4 + 40 + 4 = 94.
        /// </summary>
        internal virtual int GetNumBytes()
        {
			int totalNumBytes = 0;
			// version number
			totalNumBytes += 2; // ushort
			// increment id
			totalNumBytes += 16; // guid
			// sizes
			totalNumBytes += 12; // ints

			// items deleted + ucn
			totalNumBytes += _erasedItems.Count*16;
			// items changed + ucn
			totalNumBytes += _changedItems.Count*16;
			// items added + ucn
			totalNumBytes += _newItems.Count*16;
			// Count prefix of the descriptor section.
			totalNumBytes += 4; // correct

			// filer objects data

			foreach(FilerObjectSaveDescriptor fosd in _objectsData.Values)
			{
				totalNumBytes += fosd.GetNumBytes();
			}

			// Count prefix of the profile section.
			totalNumBytes += 4; // correct
			return totalNumBytes;
        }

		/// <summary>
		/// True when any id set is non-empty; descriptors and profiles on their own do not count.
		/// </summary>
		internal bool AnyChanges()
		{
			return _erasedItems.Count > 0 || _changedItems.Count > 0 || _newItems.Count > 0;
		}
        //process data as bytes to enable sending it in one block
        internal virtual byte[] GetBinaryData()
        {
			// Returns null when AnyChanges is false. The layout is the version, the increment id,
			// then the erased, changed and new ids (each group a 4-byte count followed by 16-byte
			// GUIDs), then the descriptor count and descriptors, then the profile count and
			// profile bytes.
			byte[] buff = null;

			if(AnyChanges())
			{
				int totalNumBytes = GetNumBytes();

				// profiles
				MemoryStream profilesData = new MemoryStream();
				// Profiles are written to a scratch stream first because their size is known only
				// after writing, and the total must be exact before the fixed buffer is allocated.
				foreach(ProfileType pt in _profilesData.Values)
				{
					pt.SaveTo(profilesData);
				}

				// GetBuffer can return an array longer than the data, so Position gives the real
				// number of bytes written.
				byte[] bufferedPd = profilesData.GetBuffer();
				long profilesDataBytes = profilesData.Position;

				SCAssert.Assert(profilesDataBytes < int.MaxValue, "Revit model extension error: writing too much data");
				totalNumBytes += (int)profilesDataBytes;

				// end profiles

				buff = new byte[totalNumBytes];

				// The stream wraps the fixed-size array and cannot grow, so GetNumBytes must match
				// exactly what the writes and SaveTo calls below produce.
				MemoryStream ms = new MemoryStream(buff, true);
				ms.Write(BitConverter.GetBytes(nsVersion), 0, 2);

				// ToByteArray and the Guid(byte[]) constructor used when reading share one byte
				// order, so ids round-trip unchanged.
				byte[] guidBytes = _incrementId.ToByteArray();
				ms.Write(guidBytes, 0, 16);

				//removed
				ms.Write(BitConverter.GetBytes(_erasedItems.Count), 0, 4);
				foreach(Guid id in _erasedItems)
				{
					ms.Write(id.ToByteArray(), 0, 16);
				}

				//changed
				ms.Write(BitConverter.GetBytes(_changedItems.Count), 0, 4);
				foreach(Guid id in _changedItems)
				{
					ms.Write(id.ToByteArray(), 0, 16);
				}

				//new
				ms.Write(BitConverter.GetBytes(_newItems.Count), 0, 4);
				foreach(Guid id in _newItems)
				{
					ms.Write(id.ToByteArray(), 0, 16);
				}

				// objects data
				ms.Write(BitConverter.GetBytes(_objectsData.Count), 0, 4);
				foreach(FilerObjectSaveDescriptor fosd in _objectsData.Values)
				{
					fosd.SaveTo(ms);
				}

				// The profile count is written here, after the descriptors, which is where
				// SetFromBinaryData reads it.
				ms.Write(BitConverter.GetBytes(_profilesData.Count), 0, 4);

				ms.Write(bufferedPd, 0, (int)profilesDataBytes);
			}

			return buff;
        }

		// the necessary notification needs to be added afterwards - use AddChanges
		internal void SetFromBinaryData(byte[] buff)
		{
			// Replaces the id sets and profiles; the descriptor dictionary is rebuilt in both
			// branches below, sized from the stored count when a buffer is given.
			_changedItems = new HashSet<Guid>();
			_newItems = new HashSet<Guid>();
			_erasedItems = new HashSet<Guid>();

			_profilesData = new Dictionary<string, ProfileType>();

			if(null != buff)
			{
				int index = 0;
				// Fields are read in the order GetBinaryData writes them, with index tracking the
				// position; reading past the end makes BitConverter or Array.Copy throw.
				UInt16 version = BitConverter.ToUInt16(buff, index);
				index += 2;
				SCAssert.Assert(version <= nsVersion,
					"Revit model extension error: bad model increment version");
				// One 16-byte scratch array is reused for every GUID, and each Guid is built from
				// its contents at the moment of the call.
				byte[] guidbytes = new byte[16];

				Array.Copy(buff, index, guidbytes, 0, 16);
				index += 16;
				_incrementId = new Guid(guidbytes);

				int n = BitConverter.ToInt32(buff, index);
				index += 4;
				for(int i = 0; i < n; i ++)
				{

					Array.Copy(buff, index, guidbytes, 0, 16); 
					index += 16;
					_erasedItems.Add(new Guid(guidbytes));
				}

				n = BitConverter.ToInt32(buff, index);
				index += 4;
				for(int i = 0; i < n; i ++)
				{
					Array.Copy(buff, index, guidbytes, 0, 16); 
					index += 16;
					_changedItems.Add(new Guid(guidbytes));
				}

				n = BitConverter.ToInt32(buff, index);
				index += 4;
				for(int i = 0; i < n; i ++)
				{
					Array.Copy(buff, index, guidbytes, 0, 16); 
					index += 16;
					_newItems.Add(new Guid(guidbytes));
				}

				int o = BitConverter.ToInt32(buff, index);
				index += 4;

				// Descriptors have variable length, so they are read through a stream positioned
				// at index, and index advances by the bytes each descriptor reports.
				MemoryStream ms = new MemoryStream(buff, false);
				ms.Position = index;

				_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>(o);
				for(int i = 0 ; i < o; i++)
				{
					FilerObjectSaveDescriptor fosd = new FilerObjectSaveDescriptor();
					int bytesRead = 0;

					bool bRead = fosd.LoadFrom(ms, ref bytesRead);
					SCAssert.Assert(bRead,
						"Revit model extension error: error reading filer object data");

					index += bytesRead;
					// Dictionary.Add throws if a descriptor id repeats.
					_objectsData.Add(fosd.Id, fosd);
				}

				// profiles
				if(version > 5)
				{
					// Reached only for version 6 and above; older buffers end after the
					// descriptors.
					int n2 = BitConverter.ToInt32(buff, index);
					index += 4;

					ms.Position = index;
					for(int i = 0; i < n2 ; ++i)
					{
						int bytesRead = 0;
						// A profile that fails to load is reported through SCAssert and skipped,
						// but its bytes still advance index.
						ProfileType pt = ProfileType.LoadFrom(ms, out bytesRead);
						index += bytesRead;

						if(null != pt)
						{
							_profilesData.Add(pt.InternalName, pt);
						}
						else
						{
							SCAssert.Assert(false, "Revit model extension error: error building AS (dynamic) profile");
						}
					}
				}

				// auto-fix a bug in Revit 2016 version
				if(version < 8 && version > 6 && buff.Length > index &&
					buff.Length - index > 15)
				{
					// Applies only to version 7 buffers with at least 16 bytes left after the
					// profiles, so the final length check compares against the advanced index.
					index += 16; // those 16 bytes appear somewhere without reason, skip them by adding 16 to index
				}

				// Every byte must be consumed; leftover or missing data is reported through
				// SCAssert.
				SCAssert.Assert(buff.Length == index,
					"Revit model extension error: error reading increment");
			}
			else
			{
				// Null input leaves all sets empty under a fresh id.
				_incrementId = Guid.NewGuid();
				_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();
			}
		}

		// load data and resolve object relations according to Rule resolve story and flags
		// to be called after all changes in the model have been marked
		// this is just intelligent pre-fetching
		internal void ResolveChanges(Document doc, bool bAutoResolveDependencies = false)
		{
			// Descriptors are rebuilt from scratch, so any captured earlier or merged in by
			// AddChanges are discarded. Nothing is fetched when the document has no attachments or
			// no Revit link.
			_objectsData = new Dictionary<Guid, FilerObjectSaveDescriptor>();

			SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
			if(null != attachments)
			{
				// All object data is read inside one read-only fabrication transaction that lasts
				// for the whole resolution.
				using(new FabricationReadOnlyTransaction(doc))
				{
					RvtExtLink rel = attachments.RevitLink;
					if(null != rel)
					{
						HashSet<Guid> objDependencies = null;
						if(bAutoResolveDependencies)
						{
							// Dependencies go into a separate set instead of _newItems because the
							// second loop enumerates _newItems, and a HashSet changed during
							// foreach throws; they are merged in after that loop.
							objDependencies = new HashSet<Guid>();
						}
						// sequence of operations:
						// for every code, acquire data and ensure that 
						// we have all the data needed - this may add to _newItems

						foreach(Guid id in _changedItems)
						{
							GetObjectData(id, rel, objDependencies);
						}
						// Each changed id must yield exactly one descriptor, so a blank handle or
						// a missing object leaves the counts unequal.
						SCAssert.Assert(_changedItems.Count == _objectsData.Count,
							"Revit model extension error: changed items were not properly resolved");

						// dependencies are not expected for changed objects
						if(null != objDependencies)
						{
							SCAssert.Assert(objDependencies.Count == 0,
								"Revit model extension error: dependencies acquired for changed objects could lead to problems");
						}

						// one more for new:
						// add dependencies for new elements as well
						foreach(Guid id in _newItems)
						{
							GetObjectData(id, rel, objDependencies);
						}

						if(null != objDependencies)
						{
							// Each dependency id got a descriptor when it was found, so after the
							// union every new id, dependencies included, has one.
							_newItems.UnionWith(objDependencies);
						}

						// exactly one instance per every change item
						SCAssert.Assert(_newItems.Count + _changedItems.Count == _objectsData.Count,
							"Revit model extension error: new items were not properly resolved");
					}
					else
					{
						SCAssert.Assert(false,
							"Revit model extension error: cannot get rvt id - we may fail to sync this change later");
					}
				}
			}
		}
		#region resolve auxilliary funcs

		/// <summary>
		/// Captures a rule parameter set once; ids already new, changed or captured are skipped,
		/// which also keeps repeated visits from adding it again. The captured id is added to
		/// dependencies, so callers must pass a non-null set.
		/// </summary>
		void GetRuleParameterSetData(RuleParameterSet rps, RvtExtLink rel, HashSet<Guid> dependencies)
		{
			Guid id = rps.GetUniqueId();
			if(!_newItems.Contains(id) && !_changedItems.Contains(id) &&
					!_objectsData.ContainsKey(id))
			{
				SCAssert.Assert(Guid.Empty != id,
					"Revit model extension error: rule parameter set has bad uid");
				SCAssert.Assert(!_erasedItems.Contains(id),
					"Revit model extension error: object depends on deleted rule parameter set");
				FilerObjectSaveDescriptor fosd =
					new FilerObjectSaveDescriptor(rps, rel.ExtUidDictionary);
				_objectsData[id] = fosd;
				dependencies.Add(id);
			}
		}

		/// <summary>
		/// Uses the same capture rule as parameter sets, but a null rule is ignored and the built
		/// descriptor's own id is also checked.
		/// </summary>
		void GetConstructionRuleData(ConstructionRule cr, RvtExtLink rel, HashSet<Guid> dependencies)
		{
			if(null != cr)
			{
				Guid id = cr.GetUniqueId();
				if(!_newItems.Contains(id) && !_changedItems.Contains(id) &&
						!_objectsData.ContainsKey(id))
				{
					SCAssert.Assert(Guid.Empty != id,
						"Revit model extension error: construction rule has bad uid");
					SCAssert.Assert(!_erasedItems.Contains(id),
						"Revit model extension error: object depends on deleted construction rule");
					FilerObjectSaveDescriptor fosd =
						new FilerObjectSaveDescriptor(cr, rel.ExtUidDictionary);
					SCAssert.Assert(Guid.Empty != fosd. Id,
						"Revit model extension error: incorrect object data acquired for work-sharing");

					_objectsData[id] = fosd;
					dependencies.Add(id);
				}
			}
		}

		/// <summary>
		/// Captures a passive construction object and then its parameter set and rule; the check
		/// before capture means each object is walked at most once.
		/// </summary>
		void GetPassConObjData(PassiveConstructionObject pco, RvtExtLink rel, HashSet<Guid> dependencies)
		{
			Guid id = pco.GetUniqueId();
			if(!_newItems.Contains(id) && !_changedItems.Contains(id) &&
					!_objectsData.ContainsKey(id))
			{
				SCAssert.Assert(Guid.Empty != id,
					"Revit model extension error: Pass conn obj has bad uid");
				SCAssert.Assert(!_erasedItems.Contains(id),
					"Revit model extension error: object depends on deleted passive construction object");
				FilerObjectSaveDescriptor fosd =
					new FilerObjectSaveDescriptor(pco, rel.ExtUidDictionary);
				_objectsData[id] = fosd;
				dependencies.Add(id);

				GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
				GetConstructionRuleData(pco.Rule, rel, dependencies);
			}
		}

		/// <summary>
		/// Captures a connection and walks each driven passive object by index, skipping null
		/// entries, and each of those pulls in its own parameter set and rule.
		/// </summary>
		void GetConnectionData(Connection conn, RvtExtLink rel, HashSet<Guid> dependencies)
		{
			Guid id = conn.GetUniqueId();
			if(!_newItems.Contains(id) && !_changedItems.Contains(id) &&
					!_objectsData.ContainsKey(id))
			{
				SCAssert.Assert(Guid.Empty != id,
					"Revit model extension error: rule parameter set has bad uid");
				SCAssert.Assert(!_erasedItems.Contains(id),
					"Revit model extension error: object depends on deleted connection");
				FilerObjectSaveDescriptor fosd =
					new FilerObjectSaveDescriptor(conn, rel.ExtUidDictionary);
				_objectsData[id] = fosd;
				dependencies.Add(id);

				int numPcos = conn.NumberOfDrivenConObj;
				for(int i = 0; i < numPcos; i++)
				{
					PassiveConstructionObject pco = conn.GetDrivenConObj(i);
					if(null != pco)
					{
						GetPassConObjData(pco, rel, dependencies);
					}
				}
			}
		}

		/// <summary>
		/// Finds the object through its external handle and stores a new descriptor under uid,
		/// replacing any earlier one. Dynamic beam profiles are collected once per internal name.
		/// Related objects are pulled in only when dependencies is non-null: a passive construction
		/// object brings its parameter set and rule, and an atomic element brings its connection
		/// along with that connection's driven objects. A blank handle is reported, and a handle
		/// with no object adds nothing.
		/// </summary>
		void GetObjectData(Guid uid, RvtExtLink rel, HashSet<Guid> dependencies)
		{
			string handle = rel.GetExtHandle(uid);
			if(!string.IsNullOrWhiteSpace(handle))
			{
				FilerObject fo = FilerObject.GetFilerObjectByHandle(handle);

				if(null != fo)
				{
					FilerObjectSaveDescriptor fosd = new FilerObjectSaveDescriptor(fo, rel.ExtUidDictionary);
					_objectsData[uid] = fosd; // this adds unconditionally

					// profiles are stored in ConstructionElement
					// we may have to grab not only construction rules
					// BUT ALSO Rule parameter set objects ????
					// those are never dependent on rules, as I understand
					Beam b = fo as Beam;
					if(null != b)
					{
						ProfileType pt = b.GetProfType();

						// Only dynamic profiles are stored and sent.
						if(pt.IsDynamic)
						{
							string s = pt.InternalName;

							if(!_profilesData.ContainsKey(s))
							{
								_profilesData.Add(s, pt);
							}
						}
					}
					if(null != dependencies)
					{

						// unfortunately, should the rule parameter set be acquired at this point to evade
						//  problems or these will occur anyway?
						// let's try to acquire the rule parameter sets as well
						// I think that it is safe to add dependent param sets
						// ad-hoc behavior fixing

						ConstructionElement cElement = fo as ConstructionElement;

						if(null != cElement)
						{
							PassiveConstructionObject pco = cElement as PassiveConstructionObject;
							if(null != pco)
							{
								// interesting - this info handling and the add on they are does not mark items as being changed
								// which is very good
								GetRuleParameterSetData(pco.ParameterSet, rel, dependencies);
								GetConstructionRuleData(pco.Rule, rel, dependencies);
							}
							else
							{
								AtomicElement ae = cElement as AtomicElement;
								
								if(null != ae)
								{
									Connection conn = ae.GetConnection();
									if(null != conn)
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
				SCAssert.Assert(false, "Revit model extension error: work-sharing: object data is missing");
			}
		}
		#endregion

		// This function is used to update the file system of members - data is added to db
		// but transaction are not saved to file
		private void ApplyImpl(UidDictionary asDict)
		{
			bool bChanged = false;

			foreach(ProfileType profile in _profilesData.Values)
			{
				ProfilesManager.RegisterDynamic(profile);
			}

			// erase members
			foreach(Guid id in _erasedItems)
			{
				string extHandle = asDict.GetHandle(id);
				if(!string.IsNullOrWhiteSpace(extHandle))
				{
					FilerObject fo = FilerObject.GetFilerObjectByHandle(extHandle);
					if(null != fo)
					{
						// SkipEraseEnvironment is set only for the DelFromDb call and then
						// restored to its previous value.
						bool bSkipEraseEnv = fo.SkipEraseEnvironment;
						fo.SkipEraseEnvironment = true;
						fo.DelFromDb();
						fo.SkipEraseEnvironment = bSkipEraseEnv;

						bChanged = true;
					}
				}
				else
				{
					SCAssert.Assert(false,
						"Revit model extension error: failed to erase needed object");
				}
			}


			// New objects are added before changed ones are updated, both through one proxy that
			// is disposed after the two batches.
			using (ASModelProxy asm = new ASModelProxy(asDict))
			{

				// new objects
				if (_newItems.Count > 0 && null != _objectsData)
				{
					// get data for metal members
					List<FilerObjectSaveDescriptor> descriptors = new List<FilerObjectSaveDescriptor>(_objectsData.Count);
					foreach (Guid uid in _newItems)
					{
						FilerObjectSaveDescriptor descr;
						if (_objectsData.TryGetValue(uid, out descr))
						{
							descriptors.Add(descr);
						}
						else
						{
							SCAssert.Assert(false, "Revit model extension error: cannot add new object - object data is missing");
						}
					}

					asm.AddNewObjects(descriptors);
				}

				// modified objects
				if (_changedItems.Count > 0 && null != _objectsData)
				{
					// get data for metal members
					List<FilerObjectSaveDescriptor> descriptors = new List<FilerObjectSaveDescriptor>(_objectsData.Count);
					foreach (Guid uid in _changedItems)
					{
						FilerObjectSaveDescriptor descr;
						if (_objectsData.TryGetValue(uid, out descr))
						{
							descriptors.Add(descr);
						}
						else
						{
							SCAssert.Assert(false, "Revit model extension error: cannot apply change - object data is missing");
						}
					}

					asm.UpdateObjects(descriptors);
				}
			}

			// write changed uid dictionary
			if(bChanged)
			{
				// Only erasures set bChanged, so additions and updates on their own do not mark
				// the dictionary dirty here.
				asDict.SetDirty();
			}
		}

		// apply the changes to db model, external link and Revit
		// must execute in transaction unless the transaction exists
		internal bool ApplyTo(SteelAttDocument attachments)
		{
			// The result is true on every path, including when the attachments, their Db or the
			// UID dictionary are null and nothing is applied.
			bool bSuccessfullyApplied = true;
			
			if(! this.AnyChanges()) return bSuccessfullyApplied;
            
			if (null != attachments &&
				null != attachments.Db)
			{
				UidDictionary uidDict = attachments.Db.getUidDictionary();
				if(null != uidDict)
				{
					// Inside an open write transaction the changes join that transaction;
					// otherwise a low-level access scope is opened and committed after applying.
					if (FabricationOnlyTransaction.IsWriteTransactionStarted(attachments.RvtDoc))
					{
						this.ApplyImpl(uidDict);
					}
					else
					{
						using (DocumentAccess dc = SteelModelManager.Instance.GetASLowLevelModelAccess(attachments, false, false))
						{
							this.ApplyImpl(uidDict);
							dc.Commit();
						}
					}
				}
			}

			return bSuccessfullyApplied;
		}

		/// <summary>
		/// Returns Revit ids for changed items only, leaving out new and erased items and skipping
		/// any id with no valid Revit element. Null means there are no changes or no attachments.
		/// </summary>
		public HashSet<ElementId> GetElementsToRedraw(Document doc)
		{
			if (!AnyChanges()) return null;

			// get attachments
			SteelAttDocument attachments = SteelModelManager.Instance.GetAttachments(doc);
			if (attachments == null) return null;

			// convert ids of changed elements
			HashSet<ElementId> res = new HashSet<ElementId>();
			if (this._changedItems.Count > 0)
			{
				foreach (Guid uid in this._changedItems)
				{
					ElementId eid = attachments.RevitLink.GetRevitId(uid);
					if (eid != ElementId.InvalidElementId)
						res.Add(eid);
				}
			}

			return res;
		}

		/// <summary>
		/// Returns the live changed set rather than a copy, or null when all three sets are empty;
		/// the set can be empty when only new or erased ids exist.
		/// </summary>
		public HashSet<Guid> GetChangedItemsGuids()
		{
			if(!AnyChanges()) return null;

			return _changedItems;
		}
		#region IDisposable Support
		private bool disposedValue = false;

		/// <summary>
		/// Descriptors and profiles are disposed only on an explicit Dispose, while the finalizer
		/// path only drops references. Afterwards every collection is null, so the increment must
		/// not be used again.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(!disposedValue)
			{
				if(disposing)
				{
					if(null != _objectsData)
					{
						foreach(FilerObjectSaveDescriptor fosd in _objectsData.Values)
						{
							fosd.Dispose();
						}
					}

					if(null != _profilesData)
					{
						foreach(ProfileType pt in _profilesData.Values)
						{
							pt.Dispose();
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
		/// <summary>
		/// Runs only if Dispose was never called, because Dispose calls SuppressFinalize.
		/// </summary>
		~SteelModelChangesIncrement()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}

	
}
