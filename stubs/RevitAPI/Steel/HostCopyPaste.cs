// Stand-in for the host's copy and paste of elements within a document: the copies are made in the open transaction, and the steel add-in copies and pastes the steel objects the elements stand for; a connection copied with its members connects the copies, and the add-in is told of each pasted connection's new parents.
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
            foreach (KeyValuePair<ElementId, ElementId> pair in idsMap)
            {
                // A pasted connection's steel parents: each original input's uid, and the uid of the input the copy has.
                Structure.StructuralConnectionHandler original = document.GetElement(pair.Key) as Structure.StructuralConnectionHandler;
                IList<ElementId> inputs = (document.GetElement(pair.Value) as Structure.StructuralConnectionHandler)?.GetConnectedElementIds();
                if (original == null || inputs == null || Steel.SteelElementProperties.GetExternalId(document, pair.Value) == Guid.Empty)
                    continue;
                Dictionary<Guid, Guid> parents = original.GetConnectedElementIds().Zip(inputs, (from, to) => new { from, to })
                    .ToDictionary(p => Steel.SteelElementProperties.GetExternalId(document, p.from), p => Steel.SteelElementProperties.GetExternalId(document, p.to));
                callback?.OnReplaceDummyParents(document, pair.Value, true, parents);
            }
            callback?.AfterReplaceDummyParents(document);
            callback?.OnCutWillBeDestroyed(cutId);
            return idsMap.Values.ToList();
        }
    }

    public partial class Document
    {
        /// <summary>Each element again under a new id, its location (point or curve) moved by the translation: the ids of the copies by the originals'.</summary>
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
                foreach (JArray location in new[] { copy["location"] }.Concat(copy["curve"]?.Children() ?? Enumerable.Empty<JToken>()).OfType<JArray>())
                {
                    location[0] = (double)location[0] + translation.X;
                    location[1] = (double)location[1] + translation.Y;
                    location[2] = (double)location[2] + translation.Z;
                }
                elements.Add(copy);
                map[new ElementId((int)item["id"])] = new ElementId(next++);
            }
            // A copied connection connects the copies of its inputs that were copied with it.
            foreach (JObject copy in elements.Cast<JObject>().Where(e => (int)e["id"] >= _nextId))
            {
                if (copy["parameters"]?[Structure.StructuralConnectionHandler.InputsParameter] is JValue inputs)
                    copy["parameters"][Structure.StructuralConnectionHandler.InputsParameter] = string.Join(",", ((string)inputs).Split(',')
                        .Select(id => map.TryGetValue(new ElementId(int.Parse(id)), out ElementId to) ? to.IntegerValue.ToString() : id));
            }
            Read(root);
            return map;
        }
    }
}
