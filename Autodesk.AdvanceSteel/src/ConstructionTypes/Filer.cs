/*
 * Holds a joint's named parameter values and a version number in a managed dictionary behind
 * IFiler. The kernel-backed constructor copies the native filer's items in once; after that, reads
 * and writes touch only this dictionary.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>
    /// Named values a joint reads and writes (its parameters), with a version number.
    /// </summary>
    public interface IFiler : IDisposable
    {
        Dictionary<string, object> GetItems();

        int Length();

        object ReadItem(string itemName);

        int ReadVersion();

        void WriteItem(object value, string itemName);

        void WriteVersion(int nVersion);
    }

    /// <summary>
    /// A filer kept in memory; one made from a kernel filer starts with the items it holds.
    /// </summary>
    public class Filer : IFiler, IDisposable
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();

        private int version;

        public Filer()
        {
        }

        internal unsafe Filer(void* pNative)
        {
            // The version is not read from the native filer, so it stays 0 until WriteVersion is
            // called. A null item map leaves the filer empty.
            Dictionary<string, object> stored = ObjectsApiEntry.FilerItems(pNative);
            if (stored != null)
                foreach (KeyValuePair<string, object> item in stored)
                    items[item.Key] = item.Value;
        }

        public Dictionary<string, object> GetItems()
        {
            // Returns a copy, so callers can add or remove entries without changing the filer,
            // though the values themselves are shared.
            return new Dictionary<string, object>(items);
        }

        public int Length()
        {
            return items.Count;
        }

        public object ReadItem(string itemName)
        {
            object value;
            // A missing name gives null, just as a name stored with a null value does.
            return items.TryGetValue(itemName, out value) ? value : null;
        }

        public int ReadVersion()
        {
            return version;
        }

        public void WriteItem(object value, string itemName)
        {
            // Writing an existing name replaces its value instead of throwing.
            items[itemName] = value;
        }

        public void WriteVersion(int nVersion)
        {
            version = nVersion;
        }

        /// <summary>
        /// The native pointer is not kept after construction, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
