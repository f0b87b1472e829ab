// Stand-in for members of the steel kernel's document layer that the steel add-in calls and Autodesk.AdvanceSteel(.Geometry) lack.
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

    private static readonly Dictionary<IntPtr, Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet> unitsOf = new Dictionary<IntPtr, Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet>();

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

        /// <summary>Reads the database's file (written by SaveAs): its objects join the database under their handles.</summary>
        public bool Open(string fileName)
        {
            KernelDatabase kdb = Kdb(db.UnmanagedObject);
            if (kdb == null || !File.Exists(fileName))
                return false;
            KernelLinks links = new KernelLinks();
            using (BinaryReader r = new BinaryReader(File.OpenRead(fileName), System.Text.Encoding.UTF8))
            {
                if (r.BaseStream.Length < 4)
                    return false;
                for (int n = r.ReadInt32(); n > 0; n--)
                {
                    KernelObject o = new KernelObject { Handle = r.ReadInt64(), Database = kdb };
                    KernelObjectBytes.Read(r, o, links);
                    kdb.Objects[o.Handle] = new IntPtrBox { Pointer = (IntPtr)NativeHeap.New(o) };
                    // New objects take handles after the ones read.
                    while (KernelObject.NextHandle() < o.Handle)
                    {
                    }
                }
            }
            links.Resolve(kdb);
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

        /// <summary>Writes the database's objects: their number, then each one's handle and bytes.</summary>
        public bool SaveAs(string fileName)
        {
            KernelDatabase kdb = Kdb(db.UnmanagedObject);
            if (kdb == null || string.IsNullOrEmpty(fileName))
                return false;
            using (BinaryWriter w = new BinaryWriter(File.Create(fileName), System.Text.Encoding.UTF8))
            {
                List<KeyValuePair<long, KernelObject>> objects = new List<KeyValuePair<long, KernelObject>>();
                foreach (KeyValuePair<long, IntPtrBox> o in kdb.Objects)
                {
                    KernelObject ko = NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer);
                    if (ko != null)
                        objects.Add(new KeyValuePair<long, KernelObject>(o.Key, ko));
                }
                w.Write(objects.Count);
                foreach (KeyValuePair<long, KernelObject> o in objects)
                {
                    w.Write(o.Key);
                    KernelObjectBytes.Write(w, o.Value);
                }
            }
            kdb.FileName = fileName;
            return true;
        }

        /// <summary>A new database with copies of the objects (all, or those with the handles given), under their handles.</summary>
        public CadDatabase Wblock(IEnumerable<long> handles)
        {
            CadDatabase copy = CadDatabase.CreateDatabase(true, true);
            Copy(Kdb(db.UnmanagedObject), Kdb(copy.UnmanagedObject), handles == null ? null : new HashSet<long>(handles), false);
            return copy;
        }

        /// <summary>
        /// Copies of the source's objects join the database under new handles and unique ids; the
        /// database's watchers are told of each copy appended, and which copy each unique id became.
        /// </summary>
        public void Insert(CadDatabase source)
        {
            Dictionary<Guid, Guid> uids = new Dictionary<Guid, Guid>();
            KernelDatabase to = Kdb(db.UnmanagedObject);
            HashSet<long> before = new HashSet<long>(to?.Objects.Keys ?? Enumerable.Empty<long>());
            Copy(Kdb(source.UnmanagedObject), to, null, true, uids);
            foreach (KeyValuePair<long, IntPtrBox> o in to?.Objects.Where(o => !before.Contains(o.Key)).ToList() ?? new List<KeyValuePair<long, IntPtrBox>>())
                ObjectsApiEntry.Notify(ObjectsApiEntry.DatabasePointer(to), (void*)o.Value.Pointer, (w, d, fo) => w.objectAppended(d, fo));
            ObjectsApiEntry.NotifyDatabase(db.UnmanagedObject, o => o.objectsInserted(source, db, uids));
        }

        public void ReleaseDatabase()
        {
            if (Kdb(db.UnmanagedObject) != null)
                NativeHeap.Delete((void*)db.UnmanagedObject);
        }
    }

    private static void Copy(KernelDatabase from, KernelDatabase to, HashSet<long> handles, bool newHandles, Dictionary<Guid, Guid> newUids = null)
    {
        if (from == null || to == null)
            return;
        // An object copied takes what it owns (its features) along.
        foreach (KeyValuePair<long, IntPtrBox> o in handles == null ? new List<KeyValuePair<long, IntPtrBox>>() : from.Objects.ToList())
        {
            KernelObject owner = NativeHeap.Cell<KernelObject>((void*)(NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer)?.Owner ?? IntPtr.Zero));
            if (owner != null && handles.Contains(owner.Handle))
                handles.Add(o.Key);
        }
        KernelLinks links = new KernelLinks();
        foreach (KeyValuePair<long, IntPtrBox> o in from.Objects.ToList())
        {
            KernelObject source = NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer);
            if (source == null || (handles != null && !handles.Contains(o.Key)))
                continue;
            KernelObject copy = new KernelObject { Database = to, Handle = newHandles ? KernelObject.NextHandle() : o.Key };
            KernelObjectBytes.Read(KernelObjectBytes.Bytes(source), copy, links);
            if (newUids != null)
                newUids[source.UniqueId] = copy.UniqueId = Guid.NewGuid();
            to.Objects[copy.Handle] = new IntPtrBox { Pointer = (IntPtr)NativeHeap.New(copy) };
        }
        // The copies link to each other, and to the objects of the database they join.
        links.Resolve(to, newUids);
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

        /// <summary>The database's units: distances in millimetres, as the kernel keeps them, until set otherwise.</summary>
        public unsafe Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet Units
        {
            get
            {
                Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet units;
                if (!unitsOf.TryGetValue((IntPtr)db.Native, out units))
                {
                    units = new Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet();
                    units.SetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance, Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eBasisUnit.kMeter,
                        0, Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eSystemRepresentation.kDecimal, 1.0, "mm");
                    unitsOf[(IntPtr)db.Native] = units;
                }
                return units;
            }
        }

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

        /// <summary>Tells the database's watchers that an undo or redo ended: none of them waits for it.</summary>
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

        /// <summary>
        /// Takes the database out of every document that registered it; a document whose current
        /// database it was goes on with another one it registered, or with a new empty one.
        /// </summary>
        public static void DestroyDatabase(CadDatabase db)
        {
            if (db == null)
                return;
            foreach (List<IntPtr> list in registered.Values)
                list.Remove(db.UnmanagedObject);
            foreach (object cell in NativeHeap.Cells())
            {
                KernelDocument d = cell as KernelDocument;
                if (d == null || d.Database != db.UnmanagedObject)
                    continue;
                List<IntPtr> others;
                registered.TryGetValue((IntPtr)NativeHeap.Find(d), out others);
                IntPtr next = others == null ? IntPtr.Zero : others.FirstOrDefault(p => Kdb(p) != null);
                if (next == IntPtr.Zero)
                    next = CadDatabase.CreateDatabase(true, false).UnmanagedObject;
                d.Database = next;
            }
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
            long handle = kdb == null ? 0 : kdb.HandleOf(uid);
            return handle == 0 ? string.Empty : handle.ToString("X");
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
