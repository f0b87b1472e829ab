// Stand-in for the host's document life cycle: new, open, save, close and synchronize raise the application's document events; a transaction runs the updaters as it commits, has the steel add-in make its undo item as it ends, and then raises DocumentChanged; undo rolls the last one back (back to the last synchronization at most); idle runs the steel add-in's queued tasks.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly Stack<KeyValuePair<string, JObject>> _undoStack = new Stack<KeyValuePair<string, JObject>>();

        /// <summary>The application the document is open in (its events are raised there).</summary>
        internal ControlledApplication Application { get; set; }

        /// <summary>
        /// While a transaction commits (still open): its changes go to the updaters whose triggers
        /// they match, and what the updaters change is part of the transaction.
        /// </summary>
        internal void RunUpdaters(JObject before)
        {
            Dictionary<int, string> old = ((JArray)before["elements"]).Cast<JObject>().ToDictionary(e => (int)e["id"], e => e.ToString());
            Dictionary<int, string> now = ((JArray)Write()["elements"]).Cast<JObject>().ToDictionary(e => (int)e["id"], e => e.ToString());
            List<ElementId> added = now.Keys.Where(k => !old.ContainsKey(k)).Select(k => new ElementId(k)).ToList();
            List<ElementId> deleted = old.Keys.Where(k => !now.ContainsKey(k)).Select(k => new ElementId(k)).ToList();
            List<ElementId> modified = now.Keys.Where(k => old.ContainsKey(k) && old[k] != now[k]).Select(k => new ElementId(k)).ToList();
            if (added.Count + deleted.Count + modified.Count > 0)
                UpdaterRegistry.Run(this, added, modified, deleted);
        }

        /// <summary>
        /// After a transaction: the steel add-in makes its undo item of the steel changes (a commit
        /// has no failures left to process, so it proceeds); a committed one is kept for undo, and
        /// DocumentChanged is raised.
        /// </summary>
        internal void TransactionEnded(string name, JObject before, TransactionStatus status)
        {
            bool committing = status == TransactionStatus.Committed;
            Steel.SteelModelManager.GetInstance().Callback?.CreateUndoItemForSteelElementsChanges(this, committing, committing ? TransactionStatus.Proceed : status);
            if (status != TransactionStatus.Committed)
                return;
            _undoStack.Push(new KeyValuePair<string, JObject>(name, before));
            _redoStack.Clear();
            Application?.RaiseDocumentChanged(this, UndoOperation.TransactionCommitted);
        }

        /// <summary>The undo and redo history is dropped (a synchronization ends it: no undo goes back across one).</summary>
        internal void ClearUndoHistory()
        {
            _undoStack.Clear();
            _redoStack.Clear();
        }

        /// <summary>Undoes the last committed transaction; false when there is none.</summary>
        internal bool Undo()
        {
            if (_undoStack.Count == 0 || IsModifiable)
                return false;
            KeyValuePair<string, JObject> last = _undoStack.Pop();
            _redoStack.Push(new KeyValuePair<string, JObject>(last.Key, Write()));
            Read(last.Value);
            Application?.RaiseDocumentChanged(this, UndoOperation.TransactionUndone);
            return true;
        }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Steel;

    public partial class UIApplication
    {
        /// <summary>A new empty document, made active (DocumentCreating, DocumentCreated).</summary>
        public UIDocument NewDocument()
        {
            ControlledApplication.RaiseDocumentCreating();
            Document document = new Document { Application = ControlledApplication };
            UIDocument active = Activate(document);
            ControlledApplication.RaiseDocumentCreated(document);
            return active;
        }

        /// <summary>Opens a document, regenerates its steel elements and makes it active (DocumentOpening, DocumentOpened).</summary>
        public UIDocument OpenDocument(string fileName)
        {
            ControlledApplication.RaiseDocumentOpening(fileName);
            Document document = Document.Load(fileName);
            document.Application = ControlledApplication;
            SteelModelManager.GetInstance().RegenerateSteelElements(document, document.Elements.Select(e => e.Id));
            UIDocument active = Activate(document);
            ControlledApplication.RaiseDocumentOpened(document);
            return active;
        }

        /// <summary>
        /// Saves the active document (DocumentSaving, or DocumentSavingAs for a new path); the steel
        /// model's data is stored in the document first.
        /// </summary>
        public void SaveActiveDocument(string fileName)
        {
            Document document = SteelDocument;
            if (string.IsNullOrEmpty(fileName) || string.Equals(System.IO.Path.GetFullPath(fileName), document.PathName, StringComparison.OrdinalIgnoreCase))
                ControlledApplication.RaiseDocumentSaving(document);
            else
                ControlledApplication.RaiseDocumentSavingAs(document, fileName);
            SteelModelManager.GetInstance().Callback?.SaveModelData(document);
            document.SaveAs(string.IsNullOrEmpty(fileName) ? document.PathName : fileName);
        }

        /// <summary>Closes the active document (DocumentClosing, DocumentClosed).</summary>
        public void CloseDocument()
        {
            Document document = SteelDocument;
            ControlledApplication.RaiseDocumentClosing(document);
            int id = document.DocumentId;
            document.IsValidObject = false;
            CloseActiveDocument();
            ControlledApplication.RaiseDocumentClosed(id);
        }

        /// <summary>
        /// Synchronizes the active document with its central model: a local copy takes the
        /// central model's elements in with its own changes, the steel model's changes are checked
        /// in, the steel add-in keeps its model as checked in, and the central and local files are
        /// written with it (DocumentSynchronizingWithCentral,
        /// DocumentSynchronizedWithCentral). The undo history ends there, the steel add-in's undo
        /// items with it.
        /// </summary>
        public void SynchronizeWithCentral()
        {
            Document document = SteelDocument;
            ControlledApplication.RaiseDocumentSynchronizingWithCentral(document);
            Document central = document.CentralPath != null ? Document.Load(document.CentralPath) : null;
            if (central != null)
                document.ReloadLatest(central);
            CheckInSteelModel(document, central);
            SteelModelManager.GetInstance().Callback?.CheckinEnded(document);
            string local = document.PathName;
            document.KeepCentralBase();
            if (central != null)
                document.SaveAs(document.CentralPath);
            if (!string.IsNullOrEmpty(local))
                document.SaveAs(local);
            document.ClearUndoHistory();
            SteelModelManager.GetInstance().ClearUndoItems(document);
            ControlledApplication.RaiseDocumentSynchronizedWithCentral(document);
        }

        /// <summary>Undoes the active document's last transaction; the steel model undoes its own item too.</summary>
        public bool Undo()
        {
            Document document = SteelDocument;
            SteelModelManager.GetInstance().Undo(document);
            return document.Undo();
        }

        /// <summary>What the host does when idle: the steel elements asked for are regenerated, and the steel model's queued tasks run.</summary>
        public void Idle()
        {
            Document document = ActiveUIDocument?.Document;
            if (document != null)
                SteelModelManager.GetInstance().RegenerateRequestedGraphics(document);
            if (document != null)
                SteelModelManager.GetInstance().OnIdling(document);
        }
    }
}
