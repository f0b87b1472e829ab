// Stand-in for the steel kernel's objects: the state of each object behind a native pointer.
using System;
using System.Collections.Generic;

/// <summary>
/// One kernel object. What a setter stores under a name, the getter of that name returns; a value
/// set with leading arguments (an index, a side) is found again by the same leading arguments.
/// </summary>
internal sealed class KernelObject
{
    private static long lastHandle;

    public readonly Dictionary<string, List<object[]>> Values = new Dictionary<string, List<object[]>>();

    /// <summary>The managed class the object was made as (set by the wrapper that made it).</summary>
    public Type ManagedType;

    public int Kind;

    public Guid UniqueId = Guid.NewGuid();

    /// <summary>The database the object was written to, or null.</summary>
    public KernelDatabase Database;

    public long Handle;

    /// <summary>Handles of the objects that drive this one.</summary>
    public readonly List<long> Drivers = new List<long>();

    /// <summary>Objects this one holds (the features of a part, the folds of a plate, ...).</summary>
    public readonly List<object> Items = new List<object>();

    /// <summary>The part a feature belongs to.</summary>
    public IntPtr Owner;

    /// <summary>The outline of a plate.</summary>
    public PolylineCell Contour;

    /// <summary>Where the elements of a bolt pattern, or the holes of a hole feature, go (an ArrangerCell).</summary>
    public IntPtr Arranger;

    public static long NextHandle()
    {
        return System.Threading.Interlocked.Increment(ref lastHandle) + 0x1FF;
    }

    public void Store(string key, object[] args)
    {
        List<object[]> list;
        if (!Values.TryGetValue(key, out list))
            Values[key] = list = new List<object[]>();
        list.RemoveAll(e => e.Length == args.Length && Prefix(e, args, args.Length - 1));
        list.Add(args);
    }

    /// <summary>
    /// The values stored after the given leading arguments by the last matching setter, or null.
    /// </summary>
    public object[] Lookup(string key, object[] lead)
    {
        List<object[]> list;
        if (!Values.TryGetValue(key, out list))
            return null;
        for (int i = list.Count - 1; i >= 0; i--)
            if (list[i].Length > lead.Length && Prefix(list[i], lead, lead.Length))
            {
                object[] rest = new object[list[i].Length - lead.Length];
                Array.Copy(list[i], lead.Length, rest, 0, rest.Length);
                return rest;
            }
        return null;
    }

    private static bool Prefix(object[] a, object[] b, int n)
    {
        for (int i = 0; i < n; i++)
            if (!Equals(a[i], b[i]))
                return false;
        return true;
    }
}
