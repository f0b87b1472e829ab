/*
 * Holds a fixed mapping between Advance Steel unique ids (Guid) and Revit element ids, and answers
 * lookups in both directions. Handles are translated to and from Guids through a UID dictionary
 * fetched lazily from the document's steel attachments. Failed lookups return an empty string,
 * Guid.Empty or InvalidElementId rather than throwing.
 */
namespace RvtDwgAddon
{
	using Autodesk.AdvanceSteel.ExternalDb;
	using Autodesk.Revit.DB;
	using Autodesk.Revit.DB.Steel;
	using RvtDwgAddon.Utils;
	using System;
	using System.Collections.Generic;
	
	class RvtExtLink_Frozen : RvtExtLink
	{
		internal Document RvtDoc { get; set; }

		private UidDictionary _asUidDict = null;

		private Dictionary<Guid, ElementId> _assoc = new Dictionary<Guid, ElementId>();
		private Dictionary<ElementId, Guid> _assocInv = new Dictionary<ElementId, Guid>();

		/// <summary>
		/// The passed dictionary is kept by reference, not copied, but the inverse map is built
		/// only here, so entries added to it later are missing from _assocInv. If two Guids map to
		/// one ElementId, the later one enumerated wins; null leaves both maps empty.
		/// </summary>
		public RvtExtLink_Frozen(Document doc, Dictionary<Guid, ElementId> assoc)
		{
			RvtDoc = doc;
			if (assoc != null)
			{
				_assoc = assoc;
				foreach (var assocMapping in assoc)
				{
					_assocInv[assocMapping.Value] = assocMapping.Key;
				}
			}
		}

		#region RvtExtLink_Frozen_ReferenceAccessMethods
		public UidDictionary ExtUidDictionary
		{
			get
			{
				// Cached after the first success; without steel attachments an assertion is
				// raised, null is returned, and the fetch is retried on the next access.
				if (_asUidDict == null)
				{
					var steelAttachments = SteelModelManager.Instance.GetAttachments(RvtDoc);
					if (steelAttachments != null)
					{
						_asUidDict = steelAttachments.Db.getUidDictionary();
					}
					else
					{
						SCAssert.Assert(false, "Revit model extension error: AS dictionary does not work without a valid database");
					}
				}
				return _asUidDict;
			}
		}
		#endregion

		#region RvtExtLink_Frozen_DeleteLinkMethods
		/// <summary>
		/// Removal isn't supported on this frozen link: each of the four overloads only raises an
		/// assertion and changes nothing.
		/// </summary>
		public void RemoveLink(ElementId rvtId)
		{
			SCAssert.Assert(false, "Revit Steel Worker: illegal call");
		}

		public void RemoveLink(Guid uid)
		{
			SCAssert.Assert(false, "Revit Steel Worker: illegal call");
		}

		public void RemoveLinks(IEnumerable<ElementId> ids)
		{
			SCAssert.Assert(false, "Revit Steel Worker: illegal call");
		}

		public void RemoveLinks(IEnumerable<Guid> uids)
		{
			SCAssert.Assert(false, "Revit Steel Worker: illegal call");
		}
		#endregion

		#region RvtExtLink_Frozen_CreateLinkMethods
		public string GetExtHandle(ElementId rvtId)
		{
			string extHandle = "";
			Guid uid;
			if (_assocInv.TryGetValue(rvtId, out uid))
			{
				extHandle = ExtUidDictionary.GetHandle(uid);
			}
			return extHandle;
		}

		/// <summary>
		/// Get external handle (used by Advance Steel) for extUid
		/// </summary>
		public string GetExtHandle(Guid extUid)
		{
			string extHandle = "";

			if (ExtUidDictionary != null)
			{
				extHandle = ExtUidDictionary.GetHandle(extUid);
			}

			return extHandle;
		}

		/// <summary>
		/// Access Revit element id by AS unique handle 
		/// </summary>
		public ElementId GetRevitId(string strHandle)
		{
			var eId = ElementId.InvalidElementId;
			if (ExtUidDictionary != null)
			{
				Guid uid = ExtUidDictionary.GetUid(strHandle);
				if (uid != Guid.Empty)
				{
					if (!_assoc.TryGetValue(uid, out eId))
						eId = ElementId.InvalidElementId;
				}
			}
			return eId;
		}

		/// <summary>
		/// Access Revit element id for extUid 
		/// </summary>
		public ElementId GetRevitId(Guid uid)
		{
			ElementId eId = null;

			if (!_assoc.TryGetValue(uid, out eId))
			{
				eId = ElementId.InvalidElementId;
			}
			return eId;
		}

		/// <summary>
		/// Return ext(AS) uid for AS element handle 
		/// </summary>
		public Guid GetExtUniqueId(string strHandle)
		{
			var uid = Guid.Empty;

			if (ExtUidDictionary != null)
				uid = ExtUidDictionary.GetUid(strHandle);

			return uid;
		}

		/// <summary>
		/// Access ext(AS) uid by Revit element id 
		/// </summary>
		public Guid GetExtUniqueId(ElementId rvtId)
		{
			// For an unmapped rvtId, TryGetValue leaves uid as Guid.Empty, which is what is
			// returned.
			Guid uid;
			_assocInv.TryGetValue(rvtId, out uid);
			return uid;
		}
		#endregion

		#region RvtExtLink_Frozen_MiscellaneousMethods
		public IEnumerable<Guid> GetAllExternalIds()
		{
			// Returns the live key collection of the forward map, not a snapshot.
			return _assoc.Keys;
		}
		#endregion
	}
}
