// Stand-in for the host's steel services: the steel model manager (registered callback and library, graphics and task requests, undo items), the steel model data kept in each document, a steel input member, and the external DB application interface.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Autodesk.Revit.DB
{
    public enum ExternalDBApplicationResult
    {
        Succeeded,
        Failed,
        Cancelled
    }

    /// <summary>An add-in the host starts without a user interface.</summary>
    public interface IExternalDBApplication
    {
        ExternalDBApplicationResult OnStartup(ControlledApplication application);
        ExternalDBApplicationResult OnShutdown(ControlledApplication application);
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelModelManager
    {
        private static SteelModelManager s_instance;

        public static SteelModelManager GetInstance()
        {
            if (s_instance == null)
                s_instance = new SteelModelManager(new SteelModelManagerProxy());
            return s_instance;
        }

        internal ISteelModelCallback Callback { get; private set; }
        internal ISteelModelLibrary Library { get; private set; }

        /// <summary>Steel elements whose graphics the host is asked to regenerate, per document.</summary>
        internal readonly Dictionary<Document, HashSet<ElementId>> GraphicsRequests = new Dictionary<Document, HashSet<ElementId>>();
        /// <summary>Tasks the add-in has queued with the host, per document, in order.</summary>
        internal readonly Dictionary<Document, List<Guid>> QueuedTasks = new Dictionary<Document, List<Guid>>();
        /// <summary>Undo items the add-in has made, per document, in order.</summary>
        internal readonly Dictionary<Document, List<Guid>> UndoItems = new Dictionary<Document, List<Guid>>();

        public void RegisterExtModelCallback(ISteelModelCallback callback) { Callback = callback; }
        public void RegisterExtModelLibrary(ISteelModelLibrary library) { Library = library; }
        public void UnregisterExtModelLibrary() { Library = null; }

        /// <summary>This host runs no worker processes: it is always the master process.</summary>
        public bool IsMasterProcess() => true;

        public void RequestGraphicalUpdateForSteelElements(Document doc, ISet<ElementId> elementIds, ISet<ElementId> linkInstanceIds)
        {
            if (!GraphicsRequests.TryGetValue(doc, out var ids))
                GraphicsRequests[doc] = ids = new HashSet<ElementId>();
            ids.UnionWith(elementIds);
            ids.UnionWith(linkInstanceIds);
        }

        /// <summary>This host draws no sub-elements, so it keeps no cache of their transforms.</summary>
        public void ClearSubElementsCacheForExternalEntities(Document doc, IList<Guid> uids) { }

        public void RequestCacheTransform(Document doc, Guid uid, Transform trf) { }

        public void EnqueueTask(Document doc, Guid taskId, string description, string additionalInfo)
        {
            if (!QueuedTasks.TryGetValue(doc, out var tasks))
                QueuedTasks[doc] = tasks = new List<Guid>();
            tasks.Add(taskId);
        }

        public void CancelTask(Document doc, Guid taskId)
        {
            if (QueuedTasks.TryGetValue(doc, out var tasks))
                tasks.Remove(taskId);
        }

        /// <summary>The host's worker runs nothing here: the task stays to run in this process.</summary>
        public void ExecuteTask(Document doc, Guid taskId) { }

        public void DelayedTaskExecuted(Document doc, int journalCode, string journalMessage)
        {
            if (QueuedTasks.TryGetValue(doc, out var tasks) && tasks.Count > 0)
                tasks.RemoveAt(0);
        }

        public void CreateSteelElementsUndoItem(Document doc, Guid undoItemId)
        {
            if (!UndoItems.TryGetValue(doc, out var items))
                UndoItems[doc] = items = new List<Guid>();
            items.Add(undoItemId);
        }

        public void ClearUndoStack(Document doc) { UndoItems.Remove(doc); }

        public bool IsAnySteelTaskSecondaryData(Document doc) => false;

        public void ConnectionUpdateRequested(Document doc, string connectionUid, string data) { }

        /// <summary>What the host does when idle: it asks the add-in to run the next queued task.</summary>
        internal void OnIdling(Document doc)
        {
            if (Callback != null && QueuedTasks.TryGetValue(doc, out var tasks) && tasks.Count > 0)
                Callback.ExecuteDelayedTask(doc);
        }

        /// <summary>The host's undo of its last undo item: the add-in is told which one.</summary>
        internal bool Undo(Document doc)
        {
            if (Callback == null || !UndoItems.TryGetValue(doc, out var items) || items.Count == 0)
                return false;
            Guid uid = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            RedoItems(doc).Add(uid);
            Callback.OnUndo(doc, uid);
            return true;
        }
    }

    /// <summary>
    /// The steel model data a document keeps: the model id, the full model data of each flavour with
    /// its hash, and the increments of changes. Kept on a data storage element, so it is saved and
    /// loaded with the document.
    /// </summary>
    public partial class SteelModelInfo
    {
        internal const string StorageName = "SteelModelInfo";
        private DataStorage _storage;

        public static SteelModelInfo Instance(Document doc)
        {
            if (doc == null)
                return null;
            DataStorage storage = doc.Elements.OfType<DataStorage>().FirstOrDefault(e => e.Name == StorageName);
            if (storage == null)
            {
                storage = new DataStorage { Name = StorageName };
                doc.AddHostElement(storage);
            }
            return new SteelModelInfo(new SteelModelInfoProxy()) { _storage = storage };
        }

        private string Read(string name) => _storage.LookupParameter(name)?.AsString();
        private void Write(string name, string value) => _storage.SetParameterValue(name, value ?? string.Empty);

        public string ExtModelId
        {
            get => Read("ExtModelId") ?? string.Empty;
            set => Write("ExtModelId", value);
        }

        /// <summary>The model data of each flavour saved; the latest saved is also the latest model.</summary>
        public void SetExtModelData(SteelModelFlavour flavour, IntPtr data, int size, Guid hash)
        {
            string bytes = Convert.ToBase64String(ToBytes(data, size));
            foreach (SteelModelFlavour f in new[] { flavour, SteelModelFlavour.Latest }.Distinct())
            {
                Write("Data." + f, bytes);
                Write("Hash." + f, hash.ToString());
            }
        }

        public bool GetExtModelDataHash(SteelModelFlavour flavour, out Guid hash)
        {
            string value = Read("Hash." + flavour);
            hash = string.IsNullOrEmpty(value) ? Guid.Empty : new Guid(value);
            return !string.IsNullOrEmpty(value);
        }

        public int GetExtModelDataSize(SteelModelFlavour flavour) => Data("Data." + flavour).Length;

        public bool GetExtModelData(SteelModelFlavour flavour, IntPtr buffer, int size) => CopyTo(Data("Data." + flavour), buffer, size);

        /// <summary>Increments of changes that other users synchronized (central model).</summary>
        public int GetExtModelChangesIncrementsCount() => int.TryParse(Read("Increments"), out int n) ? n : 0;
        public int GetExtModelChangesIncrementSize(int index) => Data("Increment." + index).Length;
        public bool GetExtModelChangesIncrement(int index, IntPtr buffer, int size) => CopyTo(Data("Increment." + index), buffer, size);

        public int GetExtModelLocalChangesIncrementSize() => Data("LocalIncrement").Length;
        public bool GetExtModelLocalChangesIncrement(IntPtr buffer, int size) => CopyTo(Data("LocalIncrement"), buffer, size);

        public void SetExtModelLocalChangesIncrement(Guid incrementId, IntPtr data, int size)
        {
            Write("LocalIncrement", Convert.ToBase64String(ToBytes(data, size)));
            Write("LocalIncrementId", incrementId.ToString());
        }

        public void ResetLocalIncrementalChanges()
        {
            Write("LocalIncrement", string.Empty);
            Write("LocalIncrementId", string.Empty);
        }

        private byte[] Data(string name)
        {
            string value = Read(name);
            return string.IsNullOrEmpty(value) ? new byte[0] : Convert.FromBase64String(value);
        }

        /// <summary>The bytes of an unmanaged buffer of that size.</summary>
        internal static byte[] ToBytes(IntPtr data, int size)
        {
            byte[] bytes = new byte[Math.Max(size, 0)];
            if (size > 0)
                Marshal.Copy(data, bytes, 0, size);
            return bytes;
        }

        private static bool CopyTo(byte[] bytes, IntPtr buffer, int size)
        {
            if (bytes.Length == 0 || size < bytes.Length)
                return false;
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            return true;
        }
    }

    /// <summary>A steel element's input element: the Revit element and the steel object it stands for.</summary>
    public partial class SteelInputMemberInfo
    {
        public SteelInputMemberInfo(ElementId elementId, Guid guid) { ElementId = elementId; GUID = guid; }
        public ElementId ElementId { get; }
        public Guid GUID { get; }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>Adds an element the host keeps for itself (no transaction needed).</summary>
        internal void AddHostElement(Element element)
        {
            element.Document = this;
            element.Id = new ElementId(_nextId++);
            _elements[element.Id.IntegerValue] = element;
        }
    }
}
