// Stand-in for members of the steel kernel's document layer that the steel add-in (006) calls and 001/002 lack.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.AdvanceSteel.Modelling;
using CadDatabase = Autodesk.AdvanceSteel.CADLink.Database.Database;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;

/// <summary>
/// A CAD database is known by the pointer of its steel database (OpenDatabase.Native, Database.UnmanagedObject);
/// a document holds the databases registered with it and one current database.
/// </summary>
public static unsafe class DocumentMembers
{
    private static readonly Dictionary<IntPtr, List<IntPtr>> registered = new Dictionary<IntPtr, List<IntPtr>>();

    private static KernelDatabase Kdb(IntPtr p)
    {
        return NativeHeap.Cell<KernelDatabase>((void*)p);
    }

    private static List<IntPtr> Registered(Document doc)
    {
        List<IntPtr> list;
        if (!registered.TryGetValue((IntPtr)doc.Native, out list))
            registered[(IntPtr)doc.Native] = list = new List<IntPtr>();
        return list;
    }

    extension(CadDatabase db)
    {
        /// <summary>A new, empty database (kept in memory until saved).</summary>
        public static CadDatabase CreateDatabase(bool buildDefaultDrawing, bool noDocument)
        {
            KernelDatabase kdb = new KernelDatabase();
            kdb.Self = (IntPtr)NativeHeap.New(kdb);
            return new CadDatabase(kdb.Self);
        }

        public IntPtr Internal => db.UnmanagedObject;

        public string FileName => Kdb(db.UnmanagedObject)?.FileName ?? string.Empty;

        /// <summary>Reads the database's file: true when it is there.</summary>
        public bool Open(string fileName)
        {
            KernelDatabase kdb = Kdb(db.UnmanagedObject);
            if (kdb == null || !File.Exists(fileName))
                return false;
            kdb.FileName = fileName;
            return true;
        }

        /// <summary>The file is read whole by Open: nothing stays to close.</summary>
        public void CloseInput(bool closeFile)
        {
        }

        public void Save()
        {
            db.SaveAs(db.FileName);
        }

        /// <summary>Writes the handles and kinds of the database's objects, one a line.</summary>
        public bool SaveAs(string fileName)
        {
            KernelDatabase kdb = Kdb(db.UnmanagedObject);
            if (kdb == null || string.IsNullOrEmpty(fileName))
                return false;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<long, IntPtrBox> o in kdb.Objects)
            {
                KernelObject ko = NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer);
                lines.Add(o.Key.ToString("X") + "\t" + (ko != null && ko.ManagedType != null ? ko.ManagedType.Name : string.Empty));
            }
            File.WriteAllLines(fileName, lines);
            kdb.FileName = fileName;
            return true;
        }

        public void ReleaseDatabase()
        {
            if (Kdb(db.UnmanagedObject) != null)
                NativeHeap.Delete((void*)db.UnmanagedObject);
        }
    }

    extension(OpenDatabase db)
    {
        public unsafe CadDatabase CADDatabase => db.Native == null ? null : new CadDatabase((IntPtr)db.Native);

        public ObjectId getObjectIdFromHandle(string handle)
        {
            return db.getFilerObjectIdFromHandle(handle);
        }

        public UidDictionary getUidDictionary()
        {
            return new UidDictionary((ASObjectsAPI.UidDictionary*)NativeHeap.New(new UidDictionaryCell { Database = (IntPtr)db.Native }));
        }

        public Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet Units => new Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet();

        /// <summary>Nothing is kept in a database that no object uses: there is nothing to purge.</summary>
        public void purge()
        {
        }
    }

    extension(Document doc)
    {
        public CadDatabase CurrentCADDatabase
        {
            get { return doc.CurrentDatabase.CADDatabase; }
            set
            {
                KernelDocument d = NativeHeap.Cell<KernelDocument>(doc.Native);
                if (d != null && value != null)
                {
                    d.Database = value.UnmanagedObject;
                    doc.registerDatabase(value);
                }
            }
        }

        public IEnumerable<OpenDatabase> Databases
        {
            get
            {
                List<OpenDatabase> list = new List<OpenDatabase> { doc.CurrentDatabase };
                foreach (IntPtr p in Registered(doc))
                    if (Kdb(p) != null && p != (IntPtr)list[0].Native)
                        list.Add(new OpenDatabase((ASObjectsAPI.OpenDatabase*)p));
                return list;
            }
        }

        public void registerDatabase(CadDatabase db)
        {
            if (db != null && !Registered(doc).Contains(db.UnmanagedObject))
                Registered(doc).Add(db.UnmanagedObject);
        }

        /// <summary>Tells the database's watchers that an undo or redo ended: the stand-in keeps no undo history.</summary>
        public void UndoRedoEnded()
        {
        }
    }

    extension(DocumentManager)
    {
        public static CadDatabase GetCurrentDatabase()
        {
            return DocumentManager.GetCurrentDocument().CurrentCADDatabase;
        }

        /// <summary>Takes the database out of every document that registered it.</summary>
        public static void DestroyDatabase(CadDatabase db)
        {
            if (db == null)
                return;
            foreach (List<IntPtr> list in registered.Values)
                list.Remove(db.UnmanagedObject);
        }

        public static List<Document> GetAllDocuments()
        {
            List<Document> docs = new List<Document>();
            foreach (object cell in NativeHeap.Cells())
                if (cell is KernelDocument)
                {
                    Document doc = new Document();
                    doc.setDocument((ASObjectsAPI.Document*)NativeHeap.Find(cell));
                    docs.Add(doc);
                }
            return docs;
        }
    }

    extension(DatabaseManager)
    {
        /// <summary>The id of the entity that draws the object: here, the object itself.</summary>
        public static ObjectId GetReprId(FilerObject fo)
        {
            return fo.GetObjectId();
        }
    }

    extension(UidDictionary dict)
    {
        public string GetHandle(Guid uid)
        {
            KernelDatabase kdb = dict.Db();
            if (kdb != null)
                foreach (KeyValuePair<long, IntPtrBox> o in kdb.Objects)
                {
                    KernelObject ko = NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer);
                    if (ko != null && ko.UniqueId == uid)
                        return o.Key.ToString("X");
                }
            return string.Empty;
        }

        public Guid GetUid(string handle)
        {
            KernelDatabase kdb = dict.Db();
            long h;
            IntPtrBox box;
            if (kdb != null && long.TryParse(handle, System.Globalization.NumberStyles.HexNumber, null, out h) && kdb.Objects.TryGetValue(h, out box))
            {
                KernelObject ko = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
                if (ko != null)
                    return ko.UniqueId;
            }
            return Guid.Empty;
        }

        public void SetDirty()
        {
            UidDictionaryCell cell = NativeHeap.Cell<UidDictionaryCell>(dict.GetNative());
            if (cell != null)
                cell.Dirty = true;
        }

        private KernelDatabase Db()
        {
            UidDictionaryCell cell = NativeHeap.Cell<UidDictionaryCell>(dict.GetNative());
            return cell == null ? null : Kdb(cell.Database);
        }
    }

    extension(ProjectData pd)
    {
        public string GetProjectId()
        {
            return ObjectsApiEntry.GetText(pd.GetNative(), "ProjectId");
        }

        public void SetProjectId(string id)
        {
            ObjectsApiEntry.SetText(pd.GetNative(), "ProjectId", id);
        }
    }
}

/// <summary>The unique-id dictionary of a database: its objects' ids and handles.</summary>
internal sealed class UidDictionaryCell
{
    public IntPtr Database;

    public bool Dirty;
}

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public partial class DocumentAccess
    {
        /// <summary>Commits what was done so far; disposing then commits nothing more.</summary>
        public void Commit()
        {
            if (null != _trans)
            {
                _trans.Commit(_bPropagateChanges);
                _trans.Dispose();
                _trans = null;
            }
        }
    }
}

internal static unsafe partial class ObjectsApiEntry
{
    /// <summary>Makes the database the document's current one.</summary>
    public static void SetDocumentDatabase(ASObjectsAPI.Document* doc, ASObjectsAPI.OpenDatabase* db)
    {
        KernelDocument d = NativeHeap.Cell<KernelDocument>(doc);
        if (d != null && db != null)
            d.Database = (IntPtr)db;
    }
}
