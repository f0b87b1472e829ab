// Stand-in for the steel kernel's allocation entry points: memory for an object, then freeing it.
internal static unsafe partial class ObjectsApiEntry
{
    /// <summary>Room for a kernel object (its state is kept beside the block).</summary>
    public static void* @new(ulong size) { return Kernel.NewObject(); }

    public static void delete(void* p, ulong size) { NativeHeap.Delete(p); }
}

internal static unsafe partial class Native
{
    public static void* @new(int size) { return Kernel.NewObject(); }

    public static void delete(void* p, int size) { NativeHeap.Delete(p); }
}

internal static unsafe partial class ObjectsApiEntry
{
    /// <summary>Makes a save descriptor in the memory given (of the object, with its id map).</summary>
    public static ASObjectsAPI.FilerObjectSaveDescriptor* ConstructFilerObjectSaveDescriptor(ASObjectsAPI.FilerObjectSaveDescriptor* memory, ASObjectsAPI.FilerObject* fo, ASObjectsAPI.UidDictionary* dict)
    {
        Kernel.Set(memory, "Object", Kernel.P(fo));
        Kernel.Set(memory, "Dictionary", Kernel.P(dict));
        return memory;
    }

    public static ASObjectsAPI.FilerObjectSaveDescriptor* ConstructFilerObjectSaveDescriptor(ASObjectsAPI.FilerObjectSaveDescriptor* memory) { return memory; }

    /// <summary>A database is its own proxy here.</summary>
    public static AstDatabaseProxy* GetDatabaseProxy(ASObjectsAPI.OpenDatabase* db) { return (AstDatabaseProxy*)db; }

    public static void* GetProxyDatabase(AstDatabaseProxy* proxy) { return proxy; }
}

internal static unsafe partial class Native
{
    public static ASObjectsAPI.CloneController* ConstructCloneController(ASObjectsAPI.CloneController* memory) { return memory; }
}

internal static unsafe partial class Module1
{
    /// <summary>A new grating with the polyline as its outline.</summary>
    public static ASObjectsAPI.Grating* egl(AstGeomPolyline3d* poly)
    {
        PolylineCell c = NativeHeap.Cell<PolylineCell>(poly);
        if (c == null) return null;
        ASObjectsAPI.FilerObject* grating = ObjectsApiEntry.NewFilerObject((int)ASObjectsAPI.FilerObject.eObjectType.kGrating);
        Kernel.Obj(grating).Contour = (PolylineCell)c.Clone();
        return (ASObjectsAPI.Grating*)grating;
    }
}
