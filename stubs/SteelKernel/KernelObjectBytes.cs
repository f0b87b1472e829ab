// Stand-in for the steel kernel's filing of objects: an object as bytes (a saved database, copies,
// save descriptors) and a database's objects as they were (undo steps, aborted transactions).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Autodesk.AdvanceSteel.Geometry;

/// <summary>
/// Links between objects read from bytes. Once all the objects are read, each link goes to the
/// object of the database with the unique id it names (a copy's new id where the ids were given new
/// ones; none when the database has no such object).
/// </summary>
internal sealed class KernelLinks
{
    private readonly List<KeyValuePair<Guid, Action<IntPtr>>> pending = new List<KeyValuePair<Guid, Action<IntPtr>>>();

    public void Add(Guid uid, Action<IntPtr> link)
    {
        pending.Add(new KeyValuePair<Guid, Action<IntPtr>>(uid, link));
    }

    public unsafe void Resolve(KernelDatabase db, Dictionary<Guid, Guid> newUids = null)
    {
        Dictionary<Guid, IntPtr> byUid = new Dictionary<Guid, IntPtr>();
        if (db != null)
            foreach (IntPtrBox box in db.Objects.Values)
            {
                KernelObject o = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
                if (o != null)
                    byUid[o.UniqueId] = box.Pointer;
            }
        foreach (KeyValuePair<Guid, Action<IntPtr>> link in pending)
        {
            Guid uid;
            if (newUids == null || !newUids.TryGetValue(link.Key, out uid))
                uid = link.Key;
            IntPtr p;
            byUid.TryGetValue(uid, out p);
            link.Value(p);
        }
        pending.Clear();
    }
}

/// <summary>
/// An object as bytes: its unique id (16 bytes), kind, class, drivers, every value stored on it, the
/// objects it holds (features, folds), its owner, its arranger and its outline. A link to an object
/// of a database is written as its unique id (a driver with its handle); an object of no database, an arranger, a
/// curve or a polyline behind a pointer is written whole; pointers to other kernel state stay
/// pointers (valid in this process only). Values of other classes than those written here read back
/// as null.
/// </summary>
internal static unsafe class KernelObjectBytes
{
    private enum Tag : byte { Null, Text, Long, Double, Bool, Bytes, Doubles, Guid, Int, Enum, RawPointer, Link, PointerTo, Arranger, Polyline, Curve, Point, Vector, Vector2, Effort, Dictionary, List, Object }

    public static void Write(BinaryWriter w, KernelObject o)
    {
        w.Write(o.UniqueId.ToByteArray());
        w.Write(o.Kind);
        w.Write(o.ManagedType == null ? string.Empty : o.ManagedType.AssemblyQualifiedName);
        w.Write(o.Drivers.Count);
        foreach (long h in o.Drivers)
        {
            IntPtrBox box;
            KernelObject driver = o.Database != null && o.Database.Objects.TryGetValue(h, out box) ? NativeHeap.Cell<KernelObject>((void*)box.Pointer) : null;
            w.Write(h);
            w.Write((driver == null ? Guid.Empty : driver.UniqueId).ToByteArray());
        }
        w.Write(o.Values.Count);
        foreach (KeyValuePair<string, List<object[]>> kv in o.Values)
        {
            w.Write(kv.Key);
            w.Write(kv.Value.Count);
            foreach (object[] args in kv.Value)
            {
                w.Write(args.Length);
                foreach (object v in args)
                    WriteValue(w, v);
            }
        }
        w.Write(o.Items.Count);
        foreach (object item in o.Items)
            WriteValue(w, item);
        WriteValue(w, o.Owner);
        WriteValue(w, o.Arranger);
        WriteValue(w, o.Contour);
    }

    /// <summary>The object takes what the bytes hold, and nothing else it held before.</summary>
    public static void Read(BinaryReader r, KernelObject o, KernelLinks links)
    {
        o.UniqueId = new Guid(r.ReadBytes(16));
        o.Kind = r.ReadInt32();
        string type = r.ReadString();
        o.ManagedType = type.Length == 0 ? null : Type.GetType(type);
        if (o.ManagedType != null) ObjectsApiEntry.KindClasses[o.Kind] = o.ManagedType;
        o.Drivers.Clear();
        for (int n = r.ReadInt32(); n > 0; n--)
        {
            long handle = r.ReadInt64();
            int index = o.Drivers.Count;
            o.Drivers.Add(handle);
            links.Add(new Guid(r.ReadBytes(16)), p =>
            {
                KernelObject driver = NativeHeap.Cell<KernelObject>((void*)p);
                if (driver != null && driver.Handle != 0)
                    o.Drivers[index] = driver.Handle;
            });
        }
        o.Values.Clear();
        for (int n = r.ReadInt32(); n > 0; n--)
        {
            List<object[]> list = o.Values[r.ReadString()] = new List<object[]>();
            for (int m = r.ReadInt32(); m > 0; m--)
            {
                object[] args = new object[r.ReadInt32()];
                for (int i = 0; i < args.Length; i++)
                {
                    int at = i;
                    args[i] = ReadValue(r, links, v => args[at] = v);
                }
                list.Add(args);
            }
        }
        o.Items.Clear();
        for (int n = r.ReadInt32(); n > 0; n--)
        {
            int at = o.Items.Count;
            o.Items.Add(ReadValue(r, links, v => o.Items[at] = v));
        }
        o.Owner = (IntPtr)ReadValue(r, links, v => o.Owner = (IntPtr)v);
        o.Arranger = (IntPtr)ReadValue(r, links, v => o.Arranger = (IntPtr)v);
        o.Contour = (PolylineCell)ReadValue(r, links, null);
        // Objects that are gone leave the object's list of what it holds.
        links.Add(Guid.Empty, p => o.Items.RemoveAll(item => item is IntPtr && (IntPtr)item == IntPtr.Zero));
    }

    private static void WriteValue(BinaryWriter w, object v)
    {
        switch (v)
        {
            case null: w.Write((byte)Tag.Null); break;
            case string s: w.Write((byte)Tag.Text); w.Write(s); break;
            case long l: w.Write((byte)Tag.Long); w.Write(l); break;
            case double d: w.Write((byte)Tag.Double); w.Write(d); break;
            case bool b: w.Write((byte)Tag.Bool); w.Write(b); break;
            case byte[] bytes: w.Write((byte)Tag.Bytes); w.Write(bytes.Length); w.Write(bytes); break;
            case double[] ds: w.Write((byte)Tag.Doubles); WriteDoubles(w, ds); break;
            case Guid g: w.Write((byte)Tag.Guid); w.Write(g.ToByteArray()); break;
            case int i: w.Write((byte)Tag.Int); w.Write(i); break;
            case Enum e: w.Write((byte)Tag.Enum); w.Write(e.GetType().AssemblyQualifiedName); w.Write(Convert.ToInt64(e)); break;
            case IntPtr p: WritePointer(w, p); break;
            case ArrangerCell a:
                w.Write((byte)Tag.Arranger);
                foreach (int n in new[] { a.Type, a.Nx, a.Ny, a.Number, a.BoundedSide }) w.Write(n);
                WriteDoubles(w, new[] { a.Dx, a.Dy, a.Wx, a.Wy, a.Radius });
                WriteDoubles(w, a.Matrix);
                break;
            case PolylineCell c:
                w.Write((byte)Tag.Polyline);
                w.Write(c.Closed);
                w.Write(c.Validity);
                WriteDoubles(w, c.Normal);
                w.Write(c.Points.Count);
                foreach (double[] point in c.Points) WriteDoubles(w, point);
                w.Write(c.Infos.Count);
                foreach (KeyValuePair<int, double[]> info in c.Infos) { w.Write(info.Key); WriteDoubles(w, info.Value); }
                break;
            case CurveCell c:
                w.Write((byte)Tag.Curve);
                w.Write(c.Kind);
                w.Write(c.Clockwise);
                foreach (double[] ds in new[] { c.P, c.Q, c.N, c.Ref, new[] { c.R, c.R2, c.A0, c.A1 } }) WriteDoubles(w, ds);
                w.Write(c.Curves.Count);
                foreach (CurveCell part in c.Curves) WriteValue(w, part);
                break;
            case Point3d p: w.Write((byte)Tag.Point); WriteDoubles(w, new[] { p.x, p.y, p.z }); break;
            case Vector3d vec: w.Write((byte)Tag.Vector); WriteDoubles(w, new[] { vec.x, vec.y, vec.z }); break;
            case Vector2d vec: w.Write((byte)Tag.Vector2); WriteDoubles(w, new[] { vec.x, vec.y }); break;
            case Autodesk.AdvanceSteel.StructuralAnalysis.Effort e: w.Write((byte)Tag.Effort); WritePointer(w, (IntPtr)e.Native); break;
            case IDictionary<string, object> dict:
                w.Write((byte)Tag.Dictionary);
                w.Write(dict.Count);
                foreach (KeyValuePair<string, object> kv in dict) { w.Write(kv.Key); WriteValue(w, kv.Value); }
                break;
            case IList list:
                w.Write((byte)Tag.List);
                w.Write(list.GetType().AssemblyQualifiedName);
                w.Write(list.Count);
                foreach (object item in list) WriteValue(w, item);
                break;
            case KernelObject o: w.Write((byte)Tag.Object); Write(w, o); break;
            default: w.Write((byte)Tag.Null); break;
        }
    }

    // The objects of no database being written whole, so that one that holds its holder is written once.
    [ThreadStatic]
    private static HashSet<KernelObject> writing;

    /// <summary>An object of a database as a link; an object of none, and cells, whole.</summary>
    private static void WritePointer(BinaryWriter w, IntPtr p)
    {
        object cell = NativeHeap.Cell((void*)p);
        KernelObject o = cell as KernelObject;
        if (writing == null)
            writing = new HashSet<KernelObject>();
        if (o != null && o.Handle != 0)
        {
            w.Write((byte)Tag.Link);
            w.Write(o.UniqueId.ToByteArray());
        }
        else if ((o != null && writing.Add(o)) || cell is ArrangerCell || cell is PolylineCell || cell is CurveCell)
        {
            w.Write((byte)Tag.PointerTo);
            WriteValue(w, cell);
            if (o != null)
                writing.Remove(o);
        }
        else
        {
            w.Write((byte)Tag.RawPointer);
            w.Write((long)p);
        }
    }

    /// <summary>A value; a link is null until the links are resolved, when link gets it.</summary>
    private static object ReadValue(BinaryReader r, KernelLinks links, Action<object> link)
    {
        switch ((Tag)r.ReadByte())
        {
            case Tag.Text: return r.ReadString();
            case Tag.Long: return r.ReadInt64();
            case Tag.Double: return r.ReadDouble();
            case Tag.Bool: return r.ReadBoolean();
            case Tag.Bytes: return r.ReadBytes(r.ReadInt32());
            case Tag.Doubles: return ReadDoubles(r);
            case Tag.Guid: return new Guid(r.ReadBytes(16));
            case Tag.Int: return r.ReadInt32();
            case Tag.Enum: { Type t = Type.GetType(r.ReadString()); long n = r.ReadInt64(); return t == null ? (object)n : Enum.ToObject(t, n); }
            case Tag.RawPointer: return (IntPtr)r.ReadInt64();
            case Tag.Link:
                {
                    links.Add(new Guid(r.ReadBytes(16)), p => link?.Invoke(p));
                    return IntPtr.Zero;
                }
            case Tag.PointerTo: return (IntPtr)NativeHeap.New(ReadValue(r, links, null));
            case Tag.Arranger:
                {
                    ArrangerCell a = new ArrangerCell { Type = r.ReadInt32(), Nx = r.ReadInt32(), Ny = r.ReadInt32(), Number = r.ReadInt32(), BoundedSide = r.ReadInt32() };
                    double[] d = ReadDoubles(r);
                    a.Dx = d[0]; a.Dy = d[1]; a.Wx = d[2]; a.Wy = d[3]; a.Radius = d[4];
                    a.Matrix = ReadDoubles(r);
                    return a;
                }
            case Tag.Polyline:
                {
                    PolylineCell c = new PolylineCell { Closed = r.ReadBoolean(), Validity = r.ReadInt32(), Normal = ReadDoubles(r) };
                    for (int n = r.ReadInt32(); n > 0; n--) c.Points.Add(ReadDoubles(r));
                    for (int n = r.ReadInt32(); n > 0; n--) c.Infos[r.ReadInt32()] = ReadDoubles(r);
                    return c;
                }
            case Tag.Curve:
                {
                    CurveCell c = new CurveCell { Kind = r.ReadString(), Clockwise = r.ReadBoolean(), P = ReadDoubles(r), Q = ReadDoubles(r), N = ReadDoubles(r), Ref = ReadDoubles(r) };
                    double[] d = ReadDoubles(r);
                    c.R = d[0]; c.R2 = d[1]; c.A0 = d[2]; c.A1 = d[3];
                    for (int n = r.ReadInt32(); n > 0; n--) c.Curves.Add((CurveCell)ReadValue(r, links, null));
                    return c;
                }
            case Tag.Point: { double[] d = ReadDoubles(r); return new Point3d(d[0], d[1], d[2]); }
            case Tag.Vector: { double[] d = ReadDoubles(r); return new Vector3d(d[0], d[1], d[2]); }
            case Tag.Vector2: { double[] d = ReadDoubles(r); return new Vector2d(d[0], d[1]); }
            case Tag.Effort:
                {
                    IntPtr p = (IntPtr)ReadValue(r, links, null);
                    return new Autodesk.AdvanceSteel.StructuralAnalysis.Effort((ASObjectsAPI.Effort*)p);
                }
            case Tag.Dictionary:
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    for (int n = r.ReadInt32(); n > 0; n--)
                    {
                        string key = r.ReadString();
                        dict[key] = ReadValue(r, links, v => dict[key] = v);
                    }
                    return dict;
                }
            case Tag.List:
                {
                    Type t = Type.GetType(r.ReadString());
                    int count = r.ReadInt32();
                    IList list = t == null ? new List<object>() : t.IsArray ? Array.CreateInstance(t.GetElementType(), count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < count; i++)
                    {
                        int at = i;
                        object item = ReadValue(r, links, v => list[at] = v);
                        if (t != null && t.IsArray) list[i] = item; else list.Add(item);
                    }
                    return list;
                }
            case Tag.Object:
                {
                    KernelObject o = new KernelObject();
                    Read(r, o, links);
                    return o;
                }
            default: return null;
        }
    }

    private static void WriteDoubles(BinaryWriter w, double[] values)
    {
        w.Write(values.Length);
        foreach (double v in values)
            w.Write(v);
    }

    private static double[] ReadDoubles(BinaryReader r)
    {
        double[] values = new double[r.ReadInt32()];
        for (int i = 0; i < values.Length; i++)
            values[i] = r.ReadDouble();
        return values;
    }

    public static byte[] Bytes(KernelObject o)
    {
        MemoryStream ms = new MemoryStream();
        using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8))
            Write(w, o);
        return ms.ToArray();
    }

    public static void Read(byte[] bytes, KernelObject o, KernelLinks links)
    {
        using (BinaryReader r = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
            Read(r, o, links);
    }
}

/// <summary>A database's objects as they were: each one's pointer and bytes, by handle.</summary>
internal sealed class KernelState : Dictionary<long, KeyValuePair<IntPtr, byte[]>>
{
    public static unsafe KernelState Of(KernelDatabase db)
    {
        KernelState state = new KernelState();
        if (db != null)
            foreach (KeyValuePair<long, IntPtrBox> o in db.Objects)
            {
                KernelObject ko = NativeHeap.Cell<KernelObject>((void*)o.Value.Pointer);
                if (ko != null)
                    state[o.Key] = new KeyValuePair<IntPtr, byte[]>(o.Value.Pointer, KernelObjectBytes.Bytes(ko));
            }
        return state;
    }

    /// <summary>
    /// The database's objects become those of the state, each with the values it had: objects made
    /// since leave the database, erased ones come back.
    /// </summary>
    public unsafe void RestoreTo(KernelDatabase db)
    {
        if (db == null)
            return;
        foreach (KeyValuePair<long, IntPtrBox> o in new List<KeyValuePair<long, IntPtrBox>>(db.Objects))
            if (!ContainsKey(o.Key))
                ObjectsApiEntry.Erase((ASObjectsAPI.FilerObject*)o.Value.Pointer);
        KernelLinks links = new KernelLinks();
        foreach (KeyValuePair<long, KeyValuePair<IntPtr, byte[]>> o in this)
        {
            IntPtr pointer = o.Value.Key;
            KernelObject ko = NativeHeap.Cell<KernelObject>((void*)pointer);
            if (ko == null)
            {
                ko = new KernelObject();
                pointer = (IntPtr)NativeHeap.New(ko);
            }
            KernelObjectBytes.Read(o.Value.Value, ko, links);
            ko.Handle = o.Key;
            ko.Database = db;
            db.Objects[o.Key] = new IntPtrBox { Pointer = pointer };
        }
        links.Resolve(db);
    }
}
