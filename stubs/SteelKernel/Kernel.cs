// Stand-in for the steel kernel's entry points: how arguments are kept and results handed back.
using System;

/// <summary>
/// Helpers the kernel's entry points share: an entry point that sets a value stores its arguments
/// on the object it is called for, and the entry point that reads that value returns them.
/// Values behind pointers are copied in and handed back in new blocks the caller owns.
/// </summary>
internal static unsafe class Kernel
{
    /// <summary>State of the calls made for no object (the session, the current document).</summary>
    public static readonly KernelObject Session = new KernelObject();

    public static KernelObject Obj(void* p)
    {
        return NativeHeap.Cell<KernelObject>(p) ?? Session;
    }

    public static void* NewObject()
    {
        return NativeHeap.New(new KernelObject());
    }

    public static void Set(void* self, string key, params object[] args)
    {
        KernelObject o = Obj(self);
        o.Store(key, args);
        if (o.Database != null)
            ObjectsApiEntry.Notify(ObjectsApiEntry.DatabasePointer(o.Database), self, (w, d, fo) => w.objectModified(d, fo));
    }

    public static object[] Get(void* self, string key, params object[] lead)
    {
        return Obj(self).Lookup(key, lead);
    }

    // Arguments
    public static object V(object value)
    {
        if (value is Enum)
            return Convert.ToInt64(value);
        if (value is int || value is short || value is byte || value is uint || value is ushort || value is ulong)
            return Convert.ToInt64(value);
        return value;
    }

    public static object Snap(void* p, int size)
    {
        if (p == null)
            return null;
        byte[] bytes = new byte[size];
        for (int i = 0; i < size; i++)
            bytes[i] = ((byte*)p)[i];
        return bytes;
    }

    public static object Keep(void* p)
    {
        object cell = NativeHeap.Cell(p);
        ICloneable c = cell as ICloneable;
        return c != null ? c.Clone() : (object)(IntPtr)p;
    }

    public static object P(void* p)
    {
        return (IntPtr)p;
    }

    // Results
    public static T R<T>(object[] found, T dflt)
    {
        return found == null || found.Length == 0 ? dflt : To<T>(found[0], dflt);
    }

    public static T At<T>(object[] found, int index, T dflt)
    {
        return found == null || found.Length <= index ? dflt : To<T>(found[index], dflt);
    }

    public static T To<T>(object v, T dflt)
    {
        if (v == null)
            return dflt;
        if (v is T)
            return (T)v;
        Type t = typeof(T);
        if (t.IsEnum)
            return (T)Enum.ToObject(t, Convert.ToInt64(v));
        try
        {
            return (T)Convert.ChangeType(v, t);
        }
        catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
        {
            // A value stored in another form than the getter reads (a block read as a number).
            return dflt;
        }
    }

    /// <summary>A new block of the given size holding the stored value (zeroed when none is).</summary>
    public static void* Block(object[] found, int index, int size)
    {
        void* p = NativeHeap.AllocBlock(size);
        byte[] bytes = found != null && found.Length > index ? found[index] as byte[] : null;
        if (bytes != null)
            for (int i = 0; i < Math.Min(size, bytes.Length); i++)
                ((byte*)p)[i] = bytes[i];
        return p;
    }

    /// <summary>A new object holding a copy of the stored one, or of a fresh one when none is.</summary>
    public static void* Cell<TCell>(object[] found, int index) where TCell : class, ICloneable, new()
    {
        TCell cell = found != null && found.Length > index ? found[index] as TCell : null;
        return NativeHeap.New(cell != null ? cell.Clone() : new TCell());
    }

    public static void* Ptr(object[] found, int index)
    {
        return found != null && found.Length > index && found[index] is IntPtr ? (void*)(IntPtr)found[index] : null;
    }
}
