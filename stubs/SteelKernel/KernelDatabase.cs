// Stand-in for the steel kernel's documents and databases: the objects written to each, by handle.
using System.Collections.Generic;

/// <summary>
/// A document's steel database: its file name and the objects written to it, by handle.
/// </summary>
internal sealed class KernelDatabase
{
    public string FileName = string.Empty;

    /// <summary>The pointer the database is known by (its OpenDatabase*).</summary>
    public System.IntPtr Self;

    public readonly Dictionary<long, IntPtrBox> Objects = new Dictionary<long, IntPtrBox>();

    public int Locks;

    public int OpenTransactions;

    /// <summary>The handle of the object with the unique id, or 0 when the database has none.</summary>
    public unsafe long HandleOf(System.Guid uid)
    {
        foreach (KeyValuePair<long, IntPtrBox> o in Objects)
        {
            KernelObject ko = NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer);
            if (ko != null && ko.UniqueId == uid)
                return o.Key;
        }
        return 0;
    }
}

/// <summary>The pointer of an object in a database.</summary>
internal sealed class IntPtrBox
{
    public System.IntPtr Pointer;
}
