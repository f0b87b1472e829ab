// Stand-in for the host's worksharing: a document made workshared (the central model), local copies of it, and their synchronization with it: the host elements other users synchronized come in, this copy's changes go out, and the steel add-in reloads the increments other users checked in, writes its local increment, and the host checks that increment in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>The central model's file of a local copy, or null.</summary>
        internal string CentralPath { get; set; }

        /// <summary>The elements (a hash of each as written, by id) this local copy last had in common with its central model.</summary>
        internal Dictionary<int, string> CentralBase { get; set; }

        /// <summary>The central model this document is or belongs to (made anew each time a document becomes a central model).</summary>
        internal string CentralId { get; set; }

        /// <summary>A workshared document's file says so and names its central model; a local copy's also names the central file and what it has in common with it.</summary>
        private JObject WriteWorksharing(JObject root, string path)
        {
            bool local = CentralPath != null && !string.Equals(Path.GetFullPath(path), CentralPath, StringComparison.OrdinalIgnoreCase);
            if (IsWorkshared)
                root["worksharing"] = local ? new JObject { ["centralId"] = CentralId, ["central"] = CentralPath, ["common"] = JObject.FromObject(CentralBase ?? new Dictionary<int, string>()) }
                    : new JObject { ["centralId"] = CentralId };
            return root;
        }

        private void ReadWorksharing(JObject root)
        {
            IsWorkshared = root["worksharing"] is JObject;
            CentralId = (string)root["worksharing"]?["centralId"];
            CentralPath = (string)root["worksharing"]?["central"];
            CentralBase = (root["worksharing"]?["common"] as JObject)?.ToObject<Dictionary<int, string>>();
        }

        /// <summary>The central model a document's file is or belongs to; null for a file that is not workshared.</summary>
        internal static string CentralIdOf(string path) => (string)JObject.Parse(File.ReadAllText(path))["worksharing"]?["centralId"];

        private static string Hash(JObject element)
        {
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                return Convert.ToBase64String(md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(element.ToString(Newtonsoft.Json.Formatting.None))));
        }

        /// <summary>Makes the document workshared (the worksets are not kept here).</summary>
        public void EnableWorksharing(string worksetNameGridLevel, string worksetName)
        {
            IsWorkshared = true;
        }

        private static Dictionary<int, JObject> ElementsOf(JObject root) => ((JArray)root["elements"]).Cast<JObject>().ToDictionary(e => (int)e["id"], e => e);

        private static bool IsSteelModelInfo(JObject element) => (string)element["class"] == nameof(ExtensibleStorage.DataStorage) && (string)element["name"] == Steel.SteelModelInfo.StorageName;

        /// <summary>The elements of the document given (this one by default) become those this copy has in common with its central model.</summary>
        internal void KeepCentralBase(Document common = null) => CentralBase = ElementsOf((common ?? this).Write()).ToDictionary(e => e.Key, e => Hash(e.Value));

        /// <summary>
        /// Reload latest: the document's elements become the central model's, with this copy's
        /// changes since it last had them in common (elements added, changed, deleted) made again
        /// on them. An element this copy added under an id another user's element took meanwhile
        /// gets a new id, and the elements of this copy that name it follow. The steel model's
        /// storage stays this copy's (its increments are merged by the steel synchronization).
        /// </summary>
        internal void ReloadLatest(Document central)
        {
            Dictionary<int, JObject> mine = ElementsOf(Write()), merged = ElementsOf(central.Write());
            Dictionary<int, string> common = CentralBase ?? new Dictionary<int, string>();
            foreach (int id in common.Keys.Where(id => !mine.ContainsKey(id)).Concat(merged.Where(e => IsSteelModelInfo(e.Value)).Select(e => e.Key)).ToList())
                merged.Remove(id);
            int next = mine.Keys.Concat(merged.Keys).DefaultIfEmpty(0).Max() + 1;
            Dictionary<int, int> renumbered = mine.Keys.Where(id => !common.ContainsKey(id) && merged.ContainsKey(id)).ToDictionary(id => id, id => next++);
            foreach (KeyValuePair<int, JObject> element in mine)
            {
                if (common.TryGetValue(element.Key, out string had) && had == Hash(element.Value) && !IsSteelModelInfo(element.Value))
                    continue;
                if (renumbered.TryGetValue(element.Key, out int id))
                    element.Value["id"] = id;
                Renumber(element.Value, renumbered);
                merged[(int)element.Value["id"]] = element.Value;
            }
            Read(new JObject { ["elements"] = new JArray(merged.OrderBy(e => e.Key).Select(e => e.Value)) });
        }

        /// <summary>The ids an element names (its type, element ids among its values, a connection's inputs), renumbered.</summary>
        private static void Renumber(JToken token, Dictionary<int, int> renumbered)
        {
            if (renumbered.Count == 0)
                return;
            foreach (JProperty property in token.Children<JProperty>().ToList())
            {
                if ((property.Name == "typeId" || property.Name == "elementId") && property.Value.Type == JTokenType.Integer
                    && renumbered.TryGetValue((int)property.Value, out int to))
                    property.Value = to;
                else if (property.Name == Structure.StructuralConnectionHandler.InputsParameter && property.Value.Type == JTokenType.String)
                    property.Value = string.Join(",", ((string)property.Value).Split(',').Select(id => renumbered.TryGetValue(int.Parse(id), out int input) ? input.ToString() : id));
                else
                    Renumber(property.Value, renumbered);
            }
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelModelInfo
    {
        /// <summary>The central model's increments of changes that this model lacks.</summary>
        internal void TakeIncrementsFrom(SteelModelInfo central)
        {
            int count = central.GetExtModelChangesIncrementsCount();
            for (int i = GetExtModelChangesIncrementsCount(); i < count; ++i)
                Write("Increment." + i, central.Read("Increment." + i));
            if (count > GetExtModelChangesIncrementsCount())
                Write("Increments", count.ToString());
        }

        /// <summary>The local increment becomes the central model's next increment of changes.</summary>
        internal void CheckInLocalIncrement()
        {
            string local = Read("LocalIncrement");
            if (string.IsNullOrEmpty(local))
                return;
            int count = GetExtModelChangesIncrementsCount();
            Write("Increment." + count, local);
            Write("Increments", (count + 1).ToString());
            ResetLocalIncrementalChanges();
        }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Steel;

    public partial class UIApplication
    {
        /// <summary>
        /// The active document becomes workshared, to be saved as the central model: the steel
        /// add-in makes its model's local increment, which the host checks in as the central
        /// model's first.
        /// </summary>
        public void MakeCentral()
        {
            Document document = SteelDocument;
            document.EnableWorksharing("Shared Levels and Grids", "Workset1");
            document.CentralId = Guid.NewGuid().ToString();
            ISteelModelCallback callback = SteelModelManager.GetInstance().Callback;
            if (callback != null && callback.ProjectBecomesCentral(document))
                SteelModelInfo.Instance(document).CheckInLocalIncrement();
        }

        /// <summary>The user's local copy of the central model, opened; made from the central model first when there is none of that central model.</summary>
        public UIDocument OpenLocal(string centralPath, string localPath)
        {
            if (!File.Exists(localPath) || Document.CentralIdOf(localPath) != Document.CentralIdOf(centralPath))
                File.Copy(centralPath, localPath, true);
            UIDocument local = OpenDocument(localPath);
            if (local.Document.CentralBase == null)
                local.Document.KeepCentralBase(Document.Load(localPath));
            local.Document.CentralPath = Path.GetFullPath(centralPath);
            local.Document.IsWorkshared = true;
            return local;
        }

        /// <summary>
        /// The host's part of a synchronization for the steel model, before the central file is
        /// written: the increments not yet applied are reloaded, the local changes are checked in.
        /// </summary>
        private static void CheckInSteelModel(Document document, Document central)
        {
            ISteelModelCallback callback = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().Callback;
            SteelModelInfo info = SteelModelInfo.Instance(document);
            if (callback == null || info == null)
                return;
            int synchronized = info.GetExtModelChangesIncrementsCount();
            string centralModelId = info.ExtModelId;
            if (central != null)
            {
                SteelModelInfo centralInfo = SteelModelInfo.Instance(central);
                info.TakeIncrementsFrom(centralInfo);
                centralModelId = centralInfo.ExtModelId;
            }
            callback.ReloadLatest(document, centralModelId, synchronized);
            if (callback.PrepareForCheckin(document))
                info.CheckInLocalIncrement();
        }
    }
}
