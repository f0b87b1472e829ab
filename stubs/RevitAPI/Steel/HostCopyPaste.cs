// Stand-in for the host's copy and paste of elements within a document: the copies are made in the open transaction, and the steel add-in copies and pastes the steel objects the elements stand for.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public static partial class ElementTransformUtils
    {
        /// <summary>Copies the elements, moved by the translation; the copies' ids.</summary>
        public static ICollection<ElementId> CopyElements(Document document, ICollection<ElementId> elementsToCopy, XYZ translation)
        {
            document.AssertModifiable();
            Steel.ISteelModelCallback callback = Steel.SteelModelManager.GetInstance().Callback;
            Guid cutId = Guid.NewGuid();
            callback?.OnCopyElements(document, new HashSet<ElementId>(elementsToCopy), cutId);
            callback?.InitializeTargetDoc(document, cutId);
            Dictionary<ElementId, ElementId> idsMap = document.Paste(elementsToCopy, translation);
            callback?.OnPasteElements(document, cutId, idsMap);
            callback?.AfterReplaceDummyParents(document);
            callback?.OnCutWillBeDestroyed(cutId);
            return idsMap.Values.ToList();
        }
    }

    public partial class Document
    {
        /// <summary>Each element again under a new id, its location moved by the translation: the ids of the copies by the originals'.</summary>
        internal Dictionary<ElementId, ElementId> Paste(ICollection<ElementId> ids, XYZ translation)
        {
            JObject root = Write();
            JArray elements = (JArray)root["elements"];
            Dictionary<ElementId, ElementId> map = new Dictionary<ElementId, ElementId>();
            int next = _nextId;
            foreach (JObject item in elements.Cast<JObject>().Where(e => ids.Contains(new ElementId((int)e["id"]))).ToList())
            {
                JObject copy = (JObject)item.DeepClone();
                copy["id"] = next;
                if (copy["location"] is JArray location)
                {
                    location[0] = (double)location[0] + translation.X;
                    location[1] = (double)location[1] + translation.Y;
                    location[2] = (double)location[2] + translation.Z;
                }
                elements.Add(copy);
                map[new ElementId((int)item["id"])] = new ElementId(next++);
            }
            Read(root);
            return map;
        }
    }
}
