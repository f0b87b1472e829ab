/*
 * Implements RvtExtLink for one Revit document by translating between Revit ElementIds, external
 * unique ids (Guids) and external handle strings. Links between an element and a Guid are read and
 * removed through SteelElementProperties on the stored document. Converting between a Guid and a
 * handle uses a uid dictionary that is taken on first use from the document's attached steel
 * database and then cached. Warning groups a target element, an external uid and a failure
 * definition.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.Revit.DB.Steel;
namespace RvtDwgAddon
{
    internal class RvtExtLink_Std : RvtExtLink
    {
        /// <summary>
        /// Stays null until the document has attachments; each access retries until it is set, and
        /// after that the cached dictionary is kept.
        /// </summary>
        UidDictionary _asUidDict = null;
        Document _rvtDoc = null;
        internal Document RvtDoc{get {return _rvtDoc;} set { _rvtDoc = value;}}

        public UidDictionary ExtUidDictionary
        {
            // Fetches the dictionary from the attached database on first successful access;
            // without attachments it asserts and returns null, so callers check for null.
            get
            {
                if (_asUidDict == null)
                {
                    SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(RvtDoc);
                    if (attDoc != null)
                        _asUidDict = attDoc.Db.getUidDictionary();
                    else
                        SCAssert.Assert(false, "Revit model extension error: AS dictionary does not work without a valid database");
                }
                return _asUidDict;
            }
        }

        internal RvtExtLink_Std(Document doc)
        {
            RvtDoc = doc;
        }
        public void RemoveLink(ElementId rvtId)
        {
            SteelElementProperties.RemoveLink(RvtDoc, rvtId);
        }
        public void RemoveLink(Guid uid)
        {
            SteelElementProperties.RemoveLink(RvtDoc, uid);
        }
        /// <summary>
        /// Removes the links one id at a time through the single-id overload.
        /// </summary>
        public void RemoveLinks(IEnumerable<ElementId> ids)
        {
            foreach (ElementId id in ids)
            {
                RemoveLink(id);
            }
        }
        public void RemoveLinks(IEnumerable<Guid> uids)
        {
            foreach (Guid uid in uids)
            {
                RemoveLink(uid);
            }
        }
        /// <summary>
        /// Two lookups: Revit id to external Guid, then Guid to handle. Returns an empty string
        /// when the element has no external Guid or no dictionary is available.
        /// </summary>
        public string GetExtHandle(ElementId rvtId)
        {
            string strHandle = "";
            Guid extUid = SteelElementProperties.GetExternalId(RvtDoc, rvtId);
            if (extUid != Guid.Empty && ExtUidDictionary != null)
            {
                strHandle = ExtUidDictionary.GetHandle(extUid);
            }
            return strHandle;
        }
        public string GetExtHandle(Guid extUid)
        {
            string strHandle = "";
            if (ExtUidDictionary != null)
            {
                strHandle = ExtUidDictionary.GetHandle(extUid);
            }
            return strHandle;
        }
        
        /// <summary>
        /// Reverse of GetExtHandle: handle to Guid through the dictionary, then Guid to Revit id.
        /// Returns InvalidElementId when there is no dictionary or the handle maps to Guid.Empty.
        /// </summary>
        public ElementId GetRevitId(string strHandle)
        {
            ElementId rvtId = ElementId.InvalidElementId;
            if (ExtUidDictionary != null)
            {
                Guid extUid = ExtUidDictionary.GetUid(strHandle);
                if (extUid != Guid.Empty)
                {
                    rvtId = SteelElementProperties.GetRevitId(RvtDoc, extUid);
                }
            }
            return rvtId;
        }
        /// <summary>
        /// Needs no dictionary, because the Guid is resolved directly against the document's stored
        /// links.
        /// </summary>
        public ElementId GetRevitId(Guid uid)
        {
            ElementId rvtId = ElementId.InvalidElementId;
            rvtId = SteelElementProperties.GetRevitId(RvtDoc, uid);
            return rvtId;
        }
        /// <summary>
        /// Returns Guid.Empty when no dictionary is available.
        /// </summary>
        public Guid GetExtUniqueId(string strHandle)
        {
            Guid extUid = Guid.Empty;
            if (ExtUidDictionary != null)
            {
                extUid = ExtUidDictionary.GetUid(strHandle);
            }
            return extUid;
        }
        public Guid GetExtUniqueId(ElementId rvtId)
        {
            Guid extUid = SteelElementProperties.GetExternalId(RvtDoc, rvtId);
            return extUid;
        }
        public IEnumerable<Guid> GetAllExternalIds()
        {
            return SteelElementProperties.GetAllExternalIds(RvtDoc);
        }
    }

    /// <summary>
    /// Data holder for one warning, with its Revit target element, external uid and failure
    /// definition id.
    /// </summary>
    class Warning
    {
        internal ElementId _targetId;
        internal Guid _asUid;
        internal FailureDefinitionId _failId;
    }
}
