// Stand-in for the steel kernel's object save descriptors and model proxy (the objects of a steel model change, as bytes, applied to another copy of the model).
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
            return KernelObjectBytes.Bytes(o);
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
                KernelObjectBytes.Read(new BinaryReader(ms, Encoding.UTF8), read, new KernelLinks());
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

        /// <summary>Gives the object the kind, class and all else described (its links once they are resolved).</summary>
        internal void ApplyTo(KernelObject o, KernelLinks links)
        {
            KernelObjectBytes.Read(Bytes(), o, links);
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
            KernelLinks links = new KernelLinks();
            foreach (FilerObjectSaveDescriptor d in descriptors)
            {
                KernelObject o = new KernelObject();
                d.ApplyTo(o, links);
                o.Handle = KernelObject.NextHandle();
                o.Database = _db;
                _db.Objects[o.Handle] = new IntPtrBox { Pointer = (IntPtr)NativeHeap.New(o) };
            }
            links.Resolve(_db);
        }

        /// <summary>The objects with the descriptors' unique ids take the values described.</summary>
        public unsafe void UpdateObjects(List<FilerObjectSaveDescriptor> descriptors)
        {
            if (_db == null)
                return;
            KernelLinks links = new KernelLinks();
            foreach (FilerObjectSaveDescriptor d in descriptors)
            {
                long handle = _db.HandleOf(d.Id);
                if (handle != 0)
                    d.ApplyTo(NativeHeap.Cell<KernelObject>((void*)_db.Objects[handle].Pointer), links);
            }
            links.Resolve(_db);
        }

        public void Dispose()
        {
        }
    }
}
