// Stand-in for the steel kernel's native memory: blocks behind the pointers the managed layer holds.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Value blocks (points, vectors, matrices) are plain zeroed memory of the native size; object
/// blocks (curves, polylines, filer objects, documents) are small blocks mapped to the managed
/// cell that keeps their state.
/// </summary>
internal static unsafe class NativeHeap
{
    private static readonly Dictionary<IntPtr, object> cells = new Dictionary<IntPtr, object>();

    public static void* AllocBlock(int size)
    {
        IntPtr p = Marshal.AllocHGlobal(size);
        byte* b = (byte*)p;
        for (int i = 0; i < size; i++) b[i] = 0;
        return (void*)p;
    }

    public static void FreeBlock(void* p)
    {
        if (p != null) Marshal.FreeHGlobal((IntPtr)p);
    }

    public static void* New(object cell)
    {
        void* p = AllocBlock(16);
        lock (cells) cells[(IntPtr)p] = cell;
        return p;
    }

    public static object Cell(void* p)
    {
        if (p == null) return null;
        lock (cells)
        {
            object cell;
            cells.TryGetValue((IntPtr)p, out cell);
            return cell;
        }
    }

    public static T Cell<T>(void* p) where T : class
    {
        return Cell(p) as T;
    }

    public static List<object> Cells()
    {
        lock (cells) return new List<object>(cells.Values);
    }

    public static void* Find(object cell)
    {
        lock (cells)
            foreach (KeyValuePair<IntPtr, object> kv in cells)
                if (ReferenceEquals(kv.Value, cell)) return (void*)kv.Key;
        return null;
    }

    public static void Delete(void* p)
    {
        if (p == null) return;
        bool known;
        lock (cells) known = cells.Remove((IntPtr)p);
        if (known) FreeBlock(p);
    }

    // Value blocks: doubles at the start of the block.
    public static void* Doubles(int size, params double[] values)
    {
        double* d = (double*)AllocBlock(size);
        for (int i = 0; i < values.Length; i++) d[i] = values[i];
        return d;
    }

    public static void Copy(void* dst, void* src, int size)
    {
        if (dst == null || src == null) return;
        Buffer.MemoryCopy(src, dst, size, size);
    }
}
