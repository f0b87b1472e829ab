// Stand-in for the steel kernel's session: documents, their databases, transactions, objects in them.
using System;
using System.Collections.Generic;

/// <summary>A document: its steel database.</summary>
internal sealed class KernelDocument
{
    public IntPtr Database;
}

/// <summary>A transaction: its document and its database's objects as they were when it started.</summary>
internal sealed class KernelTransaction
{
    public IntPtr Document;
    public bool ReadOnly;
    public KernelState Start;
}

internal static unsafe partial class Module1
{
    private static IntPtr currentDocument;

    /// <summary>
    /// The current document; the session starts with one open (an empty drawing).
    /// </summary>
    public static ASObjectsAPI.Document* ecz()
    {
        if (currentDocument == IntPtr.Zero)
            currentDocument = (IntPtr)ObjectsApiEntry.NewDocument("Drawing1.dwg");
        return (ASObjectsAPI.Document*)currentDocument;
    }

    public static void ecy(ASObjectsAPI.Document* doc) { currentDocument = (IntPtr)doc; }

    private static ASObjectsAPI.Document* Doc(ASObjectsAPI.Document* doc) { return doc != null ? doc : ecz(); }

    /// <summary>Starts a transaction on the document, telling TransactionManager's listeners.</summary>
    public static ASObjectsAPI.Transaction* ecm(ASObjectsAPI.Document* doc, bool readOnly)
    {
        KernelDatabase db = ObjectsApiEntry.Db(Doc(doc));
        Autodesk.AdvanceSteel.CADAccess.TransactionManager.TransactionAboutToStart(OpenDb(db));
        db.OpenTransactions++;
        ASObjectsAPI.Transaction* trans = (ASObjectsAPI.Transaction*)NativeHeap.New(new KernelTransaction { Document = (IntPtr)Doc(doc), ReadOnly = readOnly, Start = KernelState.Of(db) });
        Autodesk.AdvanceSteel.CADAccess.TransactionManager.TransactionStarted(OpenDb(db));
        return trans;
    }

    private static Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase OpenDb(KernelDatabase db)
    {
        return new Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase((ASObjectsAPI.OpenDatabase*)db.Self);
    }

    public static ASObjectsAPI.Transaction* ecm(long doc, bool readOnly) { return ecm((ASObjectsAPI.Document*)doc, readOnly); }

    /// <summary>Ends (commits) a transaction.</summary>
    public static void dkh(ASObjectsAPI.Transaction* trans, bool propagate)
    {
        KernelTransaction t = NativeHeap.Cell<KernelTransaction>(trans);
        if (t == null) return;
        KernelDatabase db = ObjectsApiEntry.Db((ASObjectsAPI.Document*)t.Document);
        Autodesk.AdvanceSteel.CADAccess.TransactionManager.TransactionAboutToEnd(OpenDb(db));
        db.OpenTransactions--;
        NativeHeap.Delete(trans);
        Autodesk.AdvanceSteel.CADAccess.TransactionManager.TransactionEnded(OpenDb(db));
    }

    public static int ecl(ASObjectsAPI.Document* doc) { ObjectsApiEntry.Db(Doc(doc)).Locks++; return 1; }

    public static int ecl(long doc) { return ecl((ASObjectsAPI.Document*)doc); }

    public static int ecj(ASObjectsAPI.Document* doc)
    {
        KernelDatabase db = ObjectsApiEntry.Db(Doc(doc));
        if (db.Locks == 0) return 0;
        db.Locks--;
        return 1;
    }

    public static int ecj(long doc) { return ecj((ASObjectsAPI.Document*)doc); }

    public static ASObjectsAPI.OpenDatabase* dov() { return ObjectsApiEntry.DocumentDatabase(ecz()); }

    public static int enb() { return 0; }

    /// <summary>The node is driven by the object with the id from now on; 1 when the link is new.</summary>
    public static int Node__AddDriver(ASObjectsAPI.Node* node, AstDbObjectId* id)
    {
        KernelObject o = Kernel.Obj(node);
        long handle = *(long*)id;
        if (handle == 0 || o.Drivers.Contains(handle)) return 0;
        o.Drivers.Add(handle);
        return 1;
    }

    public static int Node__RemoveDriver(ASObjectsAPI.Node* node, AstDbObjectId* id)
    {
        return Kernel.Obj(node).Drivers.Remove(*(long*)id) ? 1 : 0;
    }
}

internal static unsafe partial class ObjectsApiEntry
{
    public static void* NewDocument(string fileName)
    {
        KernelDatabase database = new KernelDatabase { FileName = fileName };
        void* db = NativeHeap.New(database);
        database.Self = (IntPtr)db;
        return NativeHeap.New(new KernelDocument { Database = (IntPtr)db });
    }

    internal static KernelDatabase Db(ASObjectsAPI.Document* doc)
    {
        return NativeHeap.Cell<KernelDatabase>(DocumentDatabase(doc));
    }

    public static ASObjectsAPI.OpenDatabase* DocumentDatabase(ASObjectsAPI.Document* doc)
    {
        KernelDocument d = NativeHeap.Cell<KernelDocument>(doc);
        return d == null ? null : (ASObjectsAPI.OpenDatabase*)d.Database;
    }

    public static string DatabaseFileName(ASObjectsAPI.OpenDatabase* db)
    {
        KernelDatabase d = NativeHeap.Cell<KernelDatabase>(db);
        return d == null ? string.Empty : d.FileName;
    }

    public static void* DatabaseFindObject(ASObjectsAPI.OpenDatabase* db, string handle)
    {
        KernelDatabase d = NativeHeap.Cell<KernelDatabase>(db);
        long h;
        IntPtrBox box;
        if (d == null || string.IsNullOrEmpty(handle) || !long.TryParse(handle, System.Globalization.NumberStyles.HexNumber, null, out h)) return null;
        return d.Objects.TryGetValue(h, out box) ? (void*)box.Pointer : null;
    }

    public static void* DatabaseFindObject(ASObjectsAPI.Document* doc, string handle) { return DatabaseFindObject(DocumentDatabase(doc), handle); }

    public static IEnumerable<string> DatabaseHandles(ASObjectsAPI.Document* doc)
    {
        List<string> handles = new List<string>();
        KernelDatabase d = Db(doc);
        if (d != null)
            foreach (long h in d.Objects.Keys) handles.Add(h.ToString("X"));
        return handles;
    }

    /// <summary>Undoes the transaction: the objects written while it ran leave the database, the others get back the values they had.</summary>
    public static void AbortTransaction(ASObjectsAPI.Transaction* trans)
    {
        KernelTransaction t = NativeHeap.Cell<KernelTransaction>(trans);
        if (t == null) return;
        KernelDatabase db = Db((ASObjectsAPI.Document*)t.Document);
        Autodesk.AdvanceSteel.CADAccess.TransactionManager.TransactionAboutToCancel(OpenDb(db));
        t.Start.RestoreTo(db);
        db.OpenTransactions--;
        NativeHeap.Delete(trans);
        Autodesk.AdvanceSteel.CADAccess.TransactionManager.TransactionCanceled(OpenDb(db));
    }

    // filer objects
    public static void FilerObjectBind(ASObjectsAPI.FilerObject* p, Type managedType, int kind)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        if (o != null && o.ManagedType == null) { o.ManagedType = managedType; o.Kind = kind; KindClasses[kind] = managedType; }
    }

    public static Type FilerObjectManagedType(ASObjectsAPI.FilerObject* p)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        return o == null ? null : o.ManagedType;
    }

    public static string FilerObjectGetHandle(ASObjectsAPI.FilerObject* p)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        return o == null || o.Handle == 0 ? string.Empty : o.Handle.ToString("X");
    }

    public static void SetUniqueId(ASObjectsAPI.FilerObject* p, Guid uniqueId)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        if (o != null) o.UniqueId = uniqueId;
    }

    public static Guid FilerObjectGetUniqueId(ASObjectsAPI.FilerObject* p)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        return o == null ? Guid.Empty : o.UniqueId;
    }

    /// <summary>Adds the object to the document's database, where it gets its handle.</summary>
    public static void FilerObjectWriteToDb(ASObjectsAPI.FilerObject* p, ASObjectsAPI.Document* doc)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        KernelDatabase db = Db(doc);
        if (o == null || db == null || o.Database != null) return;
        o.Handle = KernelObject.NextHandle();
        o.Database = db;
        db.Objects[o.Handle] = new IntPtrBox { Pointer = (IntPtr)p };
        Notify(DatabasePointer(db), p, (w, d, fo) => w.objectAppended(d, fo));
    }

    private static Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase OpenDb(KernelDatabase db)
    {
        return new Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase((ASObjectsAPI.OpenDatabase*)db.Self);
    }

    /// <summary>The object leaves its database, and with it the objects it drives or owns (the patterns that connect it, the joints it is an input of, its features), unless its SkipEraseEnvironment flag is set: then it alone leaves.</summary>
    public static void FilerObjectDelFromDb(ASObjectsAPI.FilerObject* p)
    {
        KernelDatabase db = NativeHeap.Cell<KernelObject>(p)?.Database;
        long handle = Erase(p);
        if (db == null || handle == 0 || GetFlag(p, "SkipEraseEnvironment")) return;
        foreach (IntPtrBox box in new List<IntPtrBox>(db.Objects.Values))
        {
            KernelObject other = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
            if (other != null && (other.Drivers.Contains(handle) || other.Owner == (IntPtr)p))
                FilerObjectDelFromDb((ASObjectsAPI.FilerObject*)box.Pointer);
        }
    }

    /// <summary>The object alone leaves its database; its handle, or 0 when it was in none.</summary>
    internal static long Erase(ASObjectsAPI.FilerObject* p)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        if (o == null || o.Database == null) return 0;
        Notify(DatabasePointer(o.Database), p, (w, d, fo) => w.objectErased(d, fo));
        o.Database.Objects.Remove(o.Handle);
        o.Database = null;
        return o.Handle;
    }

    /// <summary>The handles of the object's drivers, or of the objects of its database it drives.</summary>
    public static IEnumerable<string> FilerObjectLinks(ASObjectsAPI.FilerObject* p, bool drivers)
    {
        List<string> handles = new List<string>();
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        if (o == null) return handles;
        if (drivers)
            foreach (long h in o.Drivers) handles.Add(h.ToString("X"));
        else
            foreach (IntPtr driven in Driven(p, false)) handles.Add(NativeHeap.Cell<KernelObject>((void*)driven).Handle.ToString("X"));
        return handles;
    }

    /// <summary>The objects of its database the object drives (only the passive construction objects, such as joints, when asked).</summary>
    internal static List<IntPtr> Driven(void* p, bool passiveOnly)
    {
        List<IntPtr> driven = new List<IntPtr>();
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        if (o == null || o.Database == null) return driven;
        foreach (IntPtrBox box in o.Database.Objects.Values)
        {
            KernelObject other = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
            if (other != null && other.Drivers.Contains(o.Handle) && (!passiveOnly || other.ManagedType != null
                && typeof(Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject).IsAssignableFrom(other.ManagedType)))
                driven.Add(box.Pointer);
        }
        return driven;
    }

    /// <summary>An object outside any database goes with its wrapper.</summary>
    public static void FilerObjectRelease(ASObjectsAPI.FilerObject* p)
    {
        KernelObject o = NativeHeap.Cell<KernelObject>(p);
        if (o != null && o.Database == null) NativeHeap.Delete(p);
    }

    public static void Release(void* p) { NativeHeap.Delete(p); }

    // ids and contexts (value blocks)
    public static void AssignDbObjectId(AstDbObjectId* target, AstDbObjectId* source) { NativeHeap.Copy(target, source, sizeof(AstDbObjectId)); }

    public static void DestroyDbObjectId(AstDbObjectId* target) { }

    public static void AssignBodyContext(AstBodyContext* target, AstBodyContext* source) { NativeHeap.Copy(target, source, sizeof(AstBodyContext)); }

    public static void DestroyBodyContext(AstBodyContext* target) { }

    public static void ResetNativeRecordA(NativeRecordA* target) { }

    public static void ReleaseNativeRecordB(NativeRecordB* target) { }

    // values the managed halves read and write by name
    public static string GetText(void* p, string key) { return Kernel.R(Kernel.Get(p, key), string.Empty); }

    public static void SetText(void* p, string key, string value) { Kernel.Set(p, key, value); }

    public static byte[] GetXData(void* p, string appName)
    {
        byte[] data = Kernel.R<byte[]>(Kernel.Get(p, "XData", appName), null);
        return data == null ? null : (byte[])data.Clone();
    }

    public static void SetXData(void* p, string appName, byte[] data) { Kernel.Set(p, "XData", appName, data == null ? null : data.Clone()); }

    public static bool GetFlag(void* p, string key) { return Kernel.R(Kernel.Get(p, key), false); }

    public static void SetFlag(void* p, string key, bool value) { Kernel.Set(p, key, value); }

    public static double GetDouble(void* p, string key) { return Kernel.R(Kernel.Get(p, key), 0.0); }

    public static void* GetBlock(void* p, string key, int size) { return Kernel.Block(Kernel.Get(p, key), 0, size); }

    public static void GetCurve(void* p, string key, AstGeomCurve3d* curve)
    {
        object[] found = Kernel.Get(p, key);
        CurveCell c = found == null ? null : found[0] as CurveCell;
        if (c != null) Module1.AssignCurve(curve, NativeHeap.New(c.Clone()));
    }

    public static bool GetPolyline(void* p, string key, AstGeomPolyline3d* poly)
    {
        object[] found = Kernel.Get(p, key);
        PolylineCell c = found == null ? null : found[0] as PolylineCell;
        if (c == null) return false;
        mg.astgeomPolyline3d_assign(poly, (AstGeomPolyline3d*)NativeHeap.New(c.Clone()));
        return true;
    }

    public static void AddItem(void* p, void* item) { Kernel.Obj(p).Items.Add((IntPtr)item); }

    public static int ItemCount(void* p) { return Kernel.Obj(p).Items.Count; }

    public static void AddDriver(void* p, void* driver)
    {
        KernelObject d = NativeHeap.Cell<KernelObject>(driver);
        if (d != null && d.Handle != 0) Kernel.Obj(p).Drivers.Add(d.Handle);
    }

    public static void SetFilerItems(void* p, Dictionary<string, object> items) { Kernel.Set(p, "FilerItems", new Dictionary<string, object>(items)); }

    public static Dictionary<string, object> FilerItems(void* p) { return Kernel.R<Dictionary<string, object>>(Kernel.Get(p, "FilerItems"), null); }

    /// <summary>How many objects of the object's database are of its kind.</summary>
    public static int CountOfKind(void* p)
    {
        KernelObject o = Kernel.Obj(p);
        if (o.Database == null) return 0;
        int n = 0;
        foreach (IntPtrBox box in o.Database.Objects.Values)
        {
            KernelObject other = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
            if (other != null && other.Kind == o.Kind) n++;
        }
        return n;
    }
}
