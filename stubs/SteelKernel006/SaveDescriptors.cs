// Stand-in for the steel kernel's object save descriptors and model proxy (the objects of a steel model change, as bytes, applied to another copy of the model; a plate's outline goes with its object).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.ExternalDb
{
    /// <summary>A descriptor holds an object's bytes (see KernelObjectBytes).</summary>
    public partial class FilerObjectSaveDescriptor
    {
        private unsafe KernelObject Described()
        {
            return NativeHeap.Cell<KernelObject>(Kernel.Ptr(Kernel.Get(m_pNative, "Object"), 0));
        }

        /// <summary>The unique id of the object described.</summary>
        public unsafe Guid Id
        {
            get
            {
                KernelObject o = Described();
                return o != null ? o.UniqueId : Kernel.R(Kernel.Get(m_pNative, "Id"), Guid.Empty);
            }
        }

        private unsafe byte[] Bytes()
        {
            KernelObject o = Described();
            if (o == null)
                return Kernel.R<byte[]>(Kernel.Get(m_pNative, "Bytes"), null) ?? new byte[0];
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter w = new BinaryWriter(ms, Encoding.UTF8))
                KernelObjectBytes.Write(w, o);
            return ms.ToArray();
        }

        public int GetNumBytes()
        {
            return Bytes().Length;
        }

        public void SaveTo(MemoryStream ms)
        {
            byte[] bytes = Bytes();
            ms.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Reads a descriptor written by SaveTo; bytesRead grows by the bytes read.</summary>
        public unsafe bool LoadFrom(MemoryStream ms, ref int bytesRead)
        {
            long start = ms.Position;
            try
            {
                KernelObject read = new KernelObject();
                KernelObjectBytes.Read(new BinaryReader(ms, Encoding.UTF8), read);
                Guid id = read.UniqueId;
                int length = (int)(ms.Position - start);
                // The stream may be over a buffer it does not expose.
                byte[] bytes = new byte[length];
                Array.Copy(ms.ToArray(), start, bytes, 0, length);
                Kernel.Set(m_pNative, "Id", id);
                Kernel.Set(m_pNative, "Bytes", bytes);
                bytesRead += length;
                return true;
            }
            catch (EndOfStreamException)
            {
                return false;
            }
        }

        /// <summary>Gives the object the kind, class and values described.</summary>
        internal void ApplyTo(KernelObject o)
        {
            using (BinaryReader r = new BinaryReader(new MemoryStream(Bytes()), Encoding.UTF8))
                KernelObjectBytes.Read(r, o);
        }
    }

    /// <summary>Applies descriptors to the database of a unique-id dictionary.</summary>
    public class ASModelProxy : IDisposable
    {
        private readonly KernelDatabase _db;

        public unsafe ASModelProxy(UidDictionary dict)
        {
            UidDictionaryCell cell = NativeHeap.Cell<UidDictionaryCell>(dict.GetNative());
            _db = cell == null ? null : NativeHeap.Cell<KernelDatabase>((void*)cell.Database);
        }

        /// <summary>Adds an object for each descriptor.</summary>
        public unsafe void AddNewObjects(List<FilerObjectSaveDescriptor> descriptors)
        {
            if (_db == null)
                return;
            foreach (FilerObjectSaveDescriptor d in descriptors)
            {
                KernelObject o = new KernelObject();
                d.ApplyTo(o);
                o.Handle = KernelObject.NextHandle();
                o.Database = _db;
                _db.Objects[o.Handle] = new IntPtrBox { Pointer = (IntPtr)NativeHeap.New(o) };
            }
        }

        /// <summary>The objects with the descriptors' unique ids take the values described.</summary>
        public unsafe void UpdateObjects(List<FilerObjectSaveDescriptor> descriptors)
        {
            if (_db == null)
                return;
            foreach (FilerObjectSaveDescriptor d in descriptors)
                foreach (IntPtrBox box in _db.Objects.Values)
                {
                    KernelObject o = NativeHeap.Cell<KernelObject>((void*)box.Pointer);
                    if (o != null && o.UniqueId == d.Id)
                    {
                        d.ApplyTo(o);
                        break;
                    }
                }
        }

        public void Dispose()
        {
        }
    }
}

/// <summary>
/// An object as bytes: its unique id (16 bytes), kind, class, the handles of its drivers, then its
/// values that hold one text, number, flag or block each (other values stay behind).
/// </summary>
internal static class KernelObjectBytes
{
    public static void Write(BinaryWriter w, KernelObject o)
    {
        w.Write(o.UniqueId.ToByteArray());
        w.Write(o.Kind);
        w.Write(o.ManagedType == null ? string.Empty : o.ManagedType.AssemblyQualifiedName);
        w.Write(o.Drivers.Count);
        foreach (long h in o.Drivers)
            w.Write(h);
        List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
        foreach (KeyValuePair<string, List<object[]>> kv in o.Values)
            if (kv.Value.Count == 1 && kv.Value[0].Length == 1 && (kv.Value[0][0] is string || kv.Value[0][0] is long || kv.Value[0][0] is double || kv.Value[0][0] is bool || kv.Value[0][0] is byte[]))
                values.Add(new KeyValuePair<string, object>(kv.Key, kv.Value[0][0]));
        w.Write(values.Count);
        foreach (KeyValuePair<string, object> kv in values)
        {
            w.Write(kv.Key);
            if (kv.Value is string) { w.Write((byte)0); w.Write((string)kv.Value); }
            else if (kv.Value is long) { w.Write((byte)1); w.Write((long)kv.Value); }
            else if (kv.Value is double) { w.Write((byte)2); w.Write((double)kv.Value); }
            else if (kv.Value is bool) { w.Write((byte)3); w.Write((bool)kv.Value); }
            else { w.Write((byte)4); w.Write(((byte[])kv.Value).Length); w.Write((byte[])kv.Value); }
        }
        // A plate's outline.
        w.Write(o.Contour != null);
        if (o.Contour == null)
            return;
        w.Write(o.Contour.Closed);
        WriteDoubles(w, o.Contour.Normal);
        w.Write(o.Contour.Points.Count);
        foreach (double[] point in o.Contour.Points)
            WriteDoubles(w, point);
        w.Write(o.Contour.Infos.Count);
        foreach (KeyValuePair<int, double[]> info in o.Contour.Infos)
        {
            w.Write(info.Key);
            WriteDoubles(w, info.Value);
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

    public static void Read(BinaryReader r, KernelObject o)
    {
        o.UniqueId = new Guid(r.ReadBytes(16));
        o.Kind = r.ReadInt32();
        string type = r.ReadString();
        o.ManagedType = type.Length == 0 ? null : Type.GetType(type);
        o.Drivers.Clear();
        for (int n = r.ReadInt32(); n > 0; n--)
            o.Drivers.Add(r.ReadInt64());
        for (int n = r.ReadInt32(); n > 0; n--)
        {
            string key = r.ReadString();
            object value;
            switch (r.ReadByte())
            {
                case 0: value = r.ReadString(); break;
                case 1: value = r.ReadInt64(); break;
                case 2: value = r.ReadDouble(); break;
                case 3: value = r.ReadBoolean(); break;
                default: value = r.ReadBytes(r.ReadInt32()); break;
            }
            o.Store(key, new[] { value });
        }
        if (!r.ReadBoolean())
            return;
        o.Contour = new PolylineCell { Closed = r.ReadBoolean(), Normal = ReadDoubles(r) };
        for (int n = r.ReadInt32(); n > 0; n--)
            o.Contour.Points.Add(ReadDoubles(r));
        for (int n = r.ReadInt32(); n > 0; n--)
            o.Contour.Infos[r.ReadInt32()] = ReadDoubles(r);
    }
}
