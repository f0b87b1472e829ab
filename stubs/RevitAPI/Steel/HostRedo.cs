// Stand-in for the host's redo: the last undone transaction is done again, and the steel model redoes its undo item; undo items the host drops are told to the steel add-in.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Events;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly Stack<KeyValuePair<string, JObject>> _redoStack = new Stack<KeyValuePair<string, JObject>>();

        /// <summary>Redoes the last undone transaction; false when there is none.</summary>
        internal bool Redo()
        {
            if (_redoStack.Count == 0 || IsModifiable)
                return false;
            KeyValuePair<string, JObject> last = _redoStack.Pop();
            _undoStack.Push(new KeyValuePair<string, JObject>(last.Key, Write()));
            Read(last.Value);
            Application?.RaiseDocumentChanged(this, UndoOperation.TransactionRedone);
            return true;
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelModelManager
    {
        /// <summary>Undo items the host has undone, per document, the last undone last.</summary>
        private readonly Dictionary<Document, List<Guid>> _redoItems = new Dictionary<Document, List<Guid>>();

        private List<Guid> RedoItems(Document doc)
        {
            if (!_redoItems.TryGetValue(doc, out var items))
                _redoItems[doc] = items = new List<Guid>();
            return items;
        }

        /// <summary>The host drops its undo and redo items of the document: the add-in is told of each.</summary>
        internal void ClearUndoItems(Document doc)
        {
            List<Guid> items = RedoItems(doc);
            if (UndoItems.TryGetValue(doc, out var undoItems))
                items.AddRange(undoItems);
            foreach (Guid uid in items)
                Callback?.ClearUndoItemInfo(doc, uid);
            items.Clear();
            UndoItems.Remove(doc);
        }

        /// <summary>The host's redo of its last undone undo item: the add-in is told which one.</summary>
        internal bool Redo(Document doc)
        {
            List<Guid> items = RedoItems(doc);
            if (Callback == null || items.Count == 0)
                return false;
            Guid uid = items[items.Count - 1];
            items.RemoveAt(items.Count - 1);
            CreateSteelElementsUndoItem(doc, uid);
            Callback.OnRedo(doc, uid);
            return true;
        }
    }
}

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        /// <summary>Redoes the active document's last undone transaction; the steel model redoes its own item too.</summary>
        public bool Redo()
        {
            Autodesk.Revit.DB.Document document = SteelDocument;
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().Redo(document);
            return document.Redo();
        }
    }
}
