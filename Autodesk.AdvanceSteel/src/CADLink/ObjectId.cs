using System;
using System.Globalization;

namespace Autodesk.AdvanceSteel.CADLink.Database
{
    /// <summary>
    /// Id of an object in a database, over its native value: the object's handle, a hexadecimal
    /// number, kept as that number. A null id has the number 0.
    /// </summary>
    public class ObjectId : IDisposable
    {
        private unsafe AstDbObjectId* m_pNative;

        public unsafe ObjectId()
        {
            m_pNative = (AstDbObjectId*)NativeHeap.AllocBlock(sizeof(AstDbObjectId));
        }

        public unsafe ObjectId(string handle) : this()
        {
            long value;
            if (!string.IsNullOrEmpty(handle) && long.TryParse(handle, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value))
                *(long*)m_pNative = value;
        }

        /// <summary>
        /// The id whose number (see AsOldId) is oldId.
        /// </summary>
        public unsafe ObjectId(long oldId) : this()
        {
            *(long*)m_pNative = oldId;
        }

        public static ObjectId kNull => new ObjectId();

        /// <summary>
        /// The id as a number (the handle's value).
        /// </summary>
        public unsafe long AsOldId()
        {
            return m_pNative == null ? 0 : *(long*)m_pNative;
        }

        internal unsafe ObjectId(AstDbObjectId* pNative) : this()
        {
            if (pNative != null)
                AstDbObjectId.CopyFrom(m_pNative, pNative);
        }

        unsafe ~ObjectId()
        {
            Dispose(false);
        }

        internal unsafe AstDbObjectId* Native => m_pNative;

        public unsafe string Handle => IsNull ? string.Empty : (*(long*)m_pNative).ToString("X", CultureInfo.InvariantCulture);

        public unsafe bool IsNull => m_pNative == null || *(long*)m_pNative == 0;

        public override bool Equals(object obj)
        {
            ObjectId other = obj as ObjectId;
            return other != null && other.Handle == Handle;
        }

        public override int GetHashCode()
        {
            return Handle.GetHashCode();
        }

        public override string ToString()
        {
            return Handle;
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (m_pNative != null)
                AstDbObjectId.Destroy(m_pNative);
            NativeHeap.FreeBlock(m_pNative);
            m_pNative = null;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
