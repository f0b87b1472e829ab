// Stand-in for the steel kernel's database watchers: tells open databases of objects appended, changed, erased, inserted.
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.DocumentManagement;

/// <summary>The open databases that asked to be told of changes to their objects.</summary>
internal sealed class WatcherManager
{
    public readonly List<WeakReference> Watchers = new List<WeakReference>();
}

internal static unsafe partial class ObjectsApiEntry
{
    private static readonly WatcherManager watchers = new WatcherManager();

    private static IntPtr watcherManager;

    public static void* GetDatabaseWatcherManager()
    {
        if (watcherManager == IntPtr.Zero)
            watcherManager = (IntPtr)NativeHeap.New(watchers);
        return (void*)watcherManager;
    }

    public static void AddDatabaseWatcher(void* manager, OpenDatabase db)
    {
        WatcherManager m = NativeHeap.Cell<WatcherManager>(manager);
        if (m != null) lock (m) m.Watchers.Add(new WeakReference(db));
    }

    /// <summary>Raises the event on each open database of the object's database that watches it.</summary>
    internal static void Notify(IntPtr db, void* obj, Action<OpenDatabase, Autodesk.AdvanceSteel.CADLink.Database.Database, Autodesk.AdvanceSteel.CADAccess.FilerObject> raise)
    {
        List<OpenDatabase> targets = Targets(db);
        if (targets.Count == 0) return;
        Autodesk.AdvanceSteel.CADAccess.FilerObject fo = Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)obj);
        foreach (OpenDatabase o in targets)
            raise(o, new Autodesk.AdvanceSteel.CADLink.Database.Database(db), fo);
    }

    /// <summary>Raises the event on each open database of the database that watches it.</summary>
    internal static void NotifyDatabase(IntPtr db, Action<OpenDatabase> raise)
    {
        foreach (OpenDatabase o in Targets(db))
            raise(o);
    }

    /// <summary>The open databases of the database that watch it.</summary>
    private static List<OpenDatabase> Targets(IntPtr db)
    {
        List<OpenDatabase> targets = new List<OpenDatabase>();
        lock (watchers)
        {
            watchers.Watchers.RemoveAll(w => !w.IsAlive);
            foreach (WeakReference w in watchers.Watchers)
                if (w.Target is OpenDatabase o && (IntPtr)o.Native == db) targets.Add(o);
        }
        return targets;
    }

    internal static IntPtr DatabasePointer(KernelDatabase db)
    {
        return db.Self;
    }
}
