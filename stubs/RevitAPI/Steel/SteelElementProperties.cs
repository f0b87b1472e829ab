// Stand-in for the host's steel data on elements: the steel object's uid an element stands for (saved with the document), its warnings and the steel materials' Revit materials.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelElementProperties
    {
        private const string UidParameter = "SteelElementUid";
        private const string DetachedParameter = "SteelElementDetachedFromFamily";
        private const string MaterialKeyParameter = "SteelMaterialKey";

        private static readonly Dictionary<Document, Dictionary<ElementId, HashSet<FailureDefinitionId>>> s_pendingWarnings =
            new Dictionary<Document, Dictionary<ElementId, HashSet<FailureDefinitionId>>>();
        private static readonly Dictionary<Document, Dictionary<ElementId, HashSet<FailureDefinitionId>>> s_postedWarnings =
            new Dictionary<Document, Dictionary<ElementId, HashSet<FailureDefinitionId>>>();

        private readonly Element _element;

        private SteelElementProperties(Element element) { _element = element; }

        public Guid UniqueID
        {
            get => Guid.TryParse(_element.LookupParameter(UidParameter)?.AsString(), out Guid uid) ? uid : Guid.Empty;
            set => _element.SetParameterValue(UidParameter, value.ToString());
        }

        public bool IsDetachedFromFamily => _element.LookupParameter(DetachedParameter)?.AsInteger() == 1;

        /// <summary>Whether the host has graphics for the element: always, for a member given steel as for a steel element the add-in draws (drawn when first shown).</summary>
        public bool HasGraphics => true;

        /// <summary>The element's steel changed: the host regenerates its graphics when next idle.</summary>
        public void SetChanged(Autodesk.Revit.DB.Structure.SteelElementRegenChangeType change)
        {
            if (_element.Document != null)
                SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(_element.Document, new HashSet<ElementId> { _element.Id }, new HashSet<ElementId>());
        }

        public static SteelElementProperties GetSteelElementProperties(Element element)
        {
            return element != null && element.LookupParameter(UidParameter) != null && !string.IsNullOrEmpty(element.LookupParameter(UidParameter).AsString())
                ? new SteelElementProperties(element) : null;
        }

        /// <summary>Elements that can stand for a steel object: framing, columns, foundations, connections, walls and floors.</summary>
        public static bool CanHaveCell(Element element)
        {
            if (element == null || element is ElementType)
                return false;
            int category = element.Category?.Id.IntegerValue ?? 0;
            return category == (int)BuiltInCategory.OST_StructuralFraming || category == (int)BuiltInCategory.OST_StructuralColumns
                || category == (int)BuiltInCategory.OST_StructuralFoundation || category == (int)BuiltInCategory.OST_StructConnections
                || category == (int)BuiltInCategory.OST_Walls || category == (int)BuiltInCategory.OST_Floors;
        }

        public static bool AddToElement(Element element, Guid uid, bool detachedFromFamily)
        {
            if (element == null || uid == Guid.Empty)
                return false;
            element.SetParameterValue(UidParameter, uid.ToString());
            element.SetParameterValue(DetachedParameter, detachedFromFamily ? 1 : 0);
            return true;
        }

        public static void RemoveFromElement(Element element)
        {
            element?.SetParameterValue(UidParameter, string.Empty);
        }

        public static Guid GetExternalId(Document doc, ElementId id)
        {
            SteelElementProperties properties = GetSteelElementProperties(doc.GetElement(id));
            return properties != null ? properties.UniqueID : Guid.Empty;
        }

        public static ElementId GetRevitId(Document doc, Guid uid)
        {
            Element element = uid == Guid.Empty ? null : doc.Elements.FirstOrDefault(e => GetSteelElementProperties(e)?.UniqueID == uid);
            return element != null ? element.Id : ElementId.InvalidElementId;
        }

        public static IEnumerable<Guid> GetAllExternalIds(Document doc)
        {
            return doc.Elements.Select(e => GetSteelElementProperties(e)).Where(p => p != null).Select(p => p.UniqueID).ToList();
        }

        public static Reference GetReference(Document doc, Guid uid)
        {
            Element element = doc.GetElement(GetRevitId(doc, uid));
            return element != null ? new Reference(element) : null;
        }

        public static Guid GetFabricationUniqueID(Document doc, Reference reference)
        {
            return reference != null ? GetExternalId(doc, reference.ElementId) : Guid.Empty;
        }

        public static void RemoveLink(Document doc, ElementId id) => RemoveFromElement(doc.GetElement(id));

        public static void RemoveLink(Document doc, Guid uid) => RemoveFromElement(doc.GetElement(GetRevitId(doc, uid)));

        #region warnings

        private static HashSet<FailureDefinitionId> Warnings(Dictionary<Document, Dictionary<ElementId, HashSet<FailureDefinitionId>>> store, Document doc, ElementId id)
        {
            if (!store.TryGetValue(doc, out var perDoc))
                store[doc] = perDoc = new Dictionary<ElementId, HashSet<FailureDefinitionId>>();
            if (!perDoc.TryGetValue(id, out var set))
                perDoc[id] = set = new HashSet<FailureDefinitionId>();
            return set;
        }

        /// <summary>Adds a warning to the element; false when it already has it.</summary>
        public static bool PostWarning(Document doc, ElementId id, FailureDefinitionId failure)
        {
            return !Warnings(s_postedWarnings, doc, id).Contains(failure) && Warnings(s_pendingWarnings, doc, id).Add(failure);
        }

        public static void RemoveWarning(Document doc, ElementId id, FailureDefinitionId failure)
        {
            Warnings(s_pendingWarnings, doc, id).Remove(failure);
            Warnings(s_postedWarnings, doc, id).Remove(failure);
        }

        public static void ClearWarnings(Document doc, ElementId id)
        {
            Warnings(s_pendingWarnings, doc, id).Clear();
            Warnings(s_postedWarnings, doc, id).Clear();
        }

        public static IList<FailureDefinitionId> GetWarnings(Document doc, ElementId id)
        {
            return Warnings(s_postedWarnings, doc, id).Concat(Warnings(s_pendingWarnings, doc, id)).Distinct().ToList();
        }

        public static int CountOfAsyncWarnings(Document doc, ElementId id) => GetWarnings(doc, id).Count;

        /// <summary>Moves the element's new warnings to the document's posted ones.</summary>
        public static void FlushWarnings(Document doc, ElementId id, bool bSilent)
        {
            HashSet<FailureDefinitionId> pending = Warnings(s_pendingWarnings, doc, id);
            Warnings(s_postedWarnings, doc, id).UnionWith(pending);
            pending.Clear();
        }

        public static ICollection<ElementId> FlushWarnings(Document doc, bool bSilent)
        {
            List<ElementId> flushed = new List<ElementId>();
            if (s_pendingWarnings.TryGetValue(doc, out var perDoc))
            {
                foreach (ElementId id in perDoc.Where(p => p.Value.Count > 0).Select(p => p.Key).ToList())
                {
                    FlushWarnings(doc, id, bSilent);
                    flushed.Add(id);
                }
            }
            return flushed;
        }

        #endregion

        #region materials

        /// <summary>Names the Revit material that stands for a steel material (by its key).</summary>
        public static void RegisterMaterial(Document doc, ElementId materialId, string key)
        {
            doc.GetElement(materialId)?.SetParameterValue(MaterialKeyParameter, key);
        }

        public static ElementId GetRevitMaterialId(Document doc, string key)
        {
            Element material = doc.Elements.OfType<Material>().FirstOrDefault(m => m.LookupParameter(MaterialKeyParameter)?.AsString() == key || m.UniqueId == key);
            return material != null ? material.Id : ElementId.InvalidElementId;
        }

        public static string GetExternalMaterial(Document doc, ElementId materialId)
        {
            return doc.GetElement(materialId)?.LookupParameter(MaterialKeyParameter)?.AsString() ?? string.Empty;
        }

        public static IList<ElementId> GetAllRevitMaterialsIds(Document doc)
        {
            return doc.Elements.OfType<Material>().Where(m => m.LookupParameter(MaterialKeyParameter) != null).Select(m => m.Id).ToList();
        }

        #endregion
    }
}
