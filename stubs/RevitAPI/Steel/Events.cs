// Stand-in for the host API's application events: the document events the host raises around its own open, create, save, close, change and synchronize.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.DB.Events
{
    public enum RevitAPIEventStatus
    {
        Cancelled = -1,
        Succeeded = 0,
        Failed = 1
    }

    public enum UndoOperation
    {
        TransactionCommitted,
        TransactionUndone,
        TransactionRedone,
        TransactionGroupRolledBack,
        TransactionRolledBack
    }

    public partial class RevitAPIEventArgs : EventArgs
    {
    }

    /// <summary>Base of the events about one document.</summary>
    public partial class DocumentEventArgs : RevitAPIEventArgs
    {
        internal DocumentEventArgs(Document document, RevitAPIEventStatus status = RevitAPIEventStatus.Succeeded)
        {
            Document = document;
            Status = status;
        }

        public Document Document { get; }
        public RevitAPIEventStatus Status { get; }
        public int DocumentId => Document != null ? Document.DocumentId : -1;
    }

    public partial class DocumentCreatingEventArgs : RevitAPIEventArgs { }
    public partial class DocumentCreatedEventArgs : DocumentEventArgs { internal DocumentCreatedEventArgs(Document d, RevitAPIEventStatus s) : base(d, s) { } }
    public partial class DocumentOpeningEventArgs : RevitAPIEventArgs
    {
        internal DocumentOpeningEventArgs(string pathName) { PathName = pathName; }
        public string PathName { get; }
    }
    public partial class DocumentOpenedEventArgs : DocumentEventArgs { internal DocumentOpenedEventArgs(Document d, RevitAPIEventStatus s) : base(d, s) { } }
    public partial class DocumentClosingEventArgs : DocumentEventArgs { internal DocumentClosingEventArgs(Document d) : base(d) { } }
    public partial class DocumentClosedEventArgs : RevitAPIEventArgs
    {
        internal DocumentClosedEventArgs(int documentId, RevitAPIEventStatus status) { DocumentId = documentId; Status = status; }
        public int DocumentId { get; }
        public RevitAPIEventStatus Status { get; }
    }
    public partial class DocumentSavingEventArgs : DocumentEventArgs { internal DocumentSavingEventArgs(Document d) : base(d) { } }
    public partial class DocumentSavingAsEventArgs : DocumentEventArgs
    {
        internal DocumentSavingAsEventArgs(Document d, string pathName) : base(d) { PathName = pathName; }
        public string PathName { get; }
    }
    public partial class DocumentSynchronizingWithCentralEventArgs : DocumentEventArgs { internal DocumentSynchronizingWithCentralEventArgs(Document d) : base(d) { } }
    public partial class DocumentSynchronizedWithCentralEventArgs : DocumentEventArgs { internal DocumentSynchronizedWithCentralEventArgs(Document d, RevitAPIEventStatus s) : base(d, s) { } }
    public partial class LinkedResourceOpeningEventArgs : RevitAPIEventArgs
    {
        internal LinkedResourceOpeningEventArgs(string pathName) { PathName = pathName; }
        public string PathName { get; }
    }
    public partial class LinkedResourceOpenedEventArgs : DocumentEventArgs { internal LinkedResourceOpenedEventArgs(Document d, RevitAPIEventStatus s) : base(d, s) { } }

    /// <summary>What a transaction (or its undo or redo) changed in a document.</summary>
    public partial class DocumentChangedEventArgs : RevitAPIEventArgs
    {
        private readonly Document _document;

        /// <summary>
        /// Only the document and the operation are kept, unlike Revit, whose DocumentChanged
        /// arguments also give the added, modified and deleted element ids and the names of the
        /// transactions.
        /// </summary>
        internal DocumentChangedEventArgs(Document document, UndoOperation operation)
        {
            _document = document;
            Operation = operation;
        }

        public UndoOperation Operation { get; }
        public Document GetDocument() => _document;
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public partial class ControlledApplication
    {
        public event EventHandler<DocumentCreatingEventArgs> DocumentCreating;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        public event EventHandler<DocumentOpeningEventArgs> DocumentOpening;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentClosingEventArgs> DocumentClosing;
        public event EventHandler<DocumentClosedEventArgs> DocumentClosed;
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving;
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs;
        public event EventHandler<DocumentChangedEventArgs> DocumentChanged;
        public event EventHandler<LinkedResourceOpeningEventArgs> LinkedResourceOpening;
        public event EventHandler<LinkedResourceOpenedEventArgs> LinkedResourceOpened;
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral;
        public event EventHandler<DocumentSynchronizedWithCentralEventArgs> DocumentSynchronizedWithCentral;

        /// <summary>The host's journal: the comments written into it, in order.</summary>
        internal readonly System.Collections.Generic.List<string> Journal = new System.Collections.Generic.List<string>();

        /// <summary>The journal's lines, as the user reads them.</summary>
        public System.Collections.Generic.IReadOnlyList<string> JournalLines => Journal.AsReadOnly();

        /// <summary>
        /// Never assigned in this stub, so it is always null, unlike Revit, where it gives the id
        /// of the add-in whose code the host is running.
        /// </summary>
        public AddInId ActiveAddInId { get; }

        public void WriteJournalComment(string comment, bool timeStamp)
        {
            // The comment goes only into this in-memory list, unlike Revit, which writes it into
            // the journal file on disk.
            Journal.Add(timeStamp ? DateTime.Now.ToString("HH:mm:ss ") + comment : comment);
        }

        internal void RaiseDocumentCreating() => DocumentCreating?.Invoke(this, new DocumentCreatingEventArgs());
        internal void RaiseDocumentCreated(Document d) => DocumentCreated?.Invoke(this, new DocumentCreatedEventArgs(d, d != null ? RevitAPIEventStatus.Succeeded : RevitAPIEventStatus.Failed));
        internal void RaiseDocumentOpening(string path) => DocumentOpening?.Invoke(this, new DocumentOpeningEventArgs(path));
        internal void RaiseDocumentOpened(Document d) => DocumentOpened?.Invoke(this, new DocumentOpenedEventArgs(d, d != null ? RevitAPIEventStatus.Succeeded : RevitAPIEventStatus.Failed));
        internal void RaiseDocumentClosing(Document d) => DocumentClosing?.Invoke(this, new DocumentClosingEventArgs(d));
        internal void RaiseDocumentClosed(int documentId) => DocumentClosed?.Invoke(this, new DocumentClosedEventArgs(documentId, RevitAPIEventStatus.Succeeded));
        internal void RaiseDocumentSaving(Document d) => DocumentSaving?.Invoke(this, new DocumentSavingEventArgs(d));
        internal void RaiseDocumentSavingAs(Document d, string path) => DocumentSavingAs?.Invoke(this, new DocumentSavingAsEventArgs(d, path));
        internal void RaiseDocumentChanged(Document d, UndoOperation operation) => DocumentChanged?.Invoke(this, new DocumentChangedEventArgs(d, operation));
        internal void RaiseLinkedResourceOpening(string path) => LinkedResourceOpening?.Invoke(this, new LinkedResourceOpeningEventArgs(path));
        internal void RaiseLinkedResourceOpened(Document d) => LinkedResourceOpened?.Invoke(this, new LinkedResourceOpenedEventArgs(d, d != null ? RevitAPIEventStatus.Succeeded : RevitAPIEventStatus.Failed));
        internal void RaiseDocumentSynchronizingWithCentral(Document d) => DocumentSynchronizingWithCentral?.Invoke(this, new DocumentSynchronizingWithCentralEventArgs(d));
        internal void RaiseDocumentSynchronizedWithCentral(Document d) => DocumentSynchronizedWithCentral?.Invoke(this, new DocumentSynchronizedWithCentralEventArgs(d, RevitAPIEventStatus.Succeeded));
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private static int s_nextDocumentId = 1;

        /// <summary>The host's number for this open document (events name it by this).</summary>
        public int DocumentId { get; } = s_nextDocumentId++;

        public bool IsValidObject { get; internal set; } = true;
        public bool IsWorkshared { get; internal set; }
        public bool IsLinked { get; internal set; }
    }

    public partial class AddInId
    {
        /// <summary>
        /// The guid is dropped in this stub, unlike Revit, where the id keeps it and GetGUID gives
        /// it back.
        /// </summary>
        public AddInId(Guid guid) { }

        /// <summary>Usage data the add-in reports; the stand-in host sends it nowhere.</summary>
        public void SendAdpData(object data) { }
    }
}
