/*
 * Holds a native UID dictionary pointer supplied by the caller and hands it back through
 * GetNative, which the FilerObjectSaveDescriptor constructor uses. The wrapper does not create the
 * dictionary. It still calls FreeNative from both Dispose and the finalizer, so its lifetime must
 * cover every use of GetNative.
 */
using ASObjectsAPI;
using System;

namespace Autodesk.AdvanceSteel.ExternalDb
{
    /// <summary>
    /// Purpose: UidDictionary, gives access to all ids for fast access to objects.
    /// Contents: implementation of the managed class UidDictionary.
    /// </summary>
    public partial class UidDictionary : IDisposable
    {
        // constructor
        unsafe public UidDictionary(ASObjectsAPI.UidDictionary* pNative)
        {
            // Stores the pointer as given; null is accepted.
            m_pDict = pNative;
        }

        unsafe public ASObjectsAPI.UidDictionary* GetNative()
        {
            return m_pDict;
        }
        #region IDisposable
        ~UidDictionary()
        {
            Dispose(false);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if ((!disposing))
            {
                FreeNative();
                return;
            }
            DisposeManaged();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
            FreeNative();
        }
        #endregion
        /// <summary>
        /// Read only through GetNative; set once in the constructor.
        /// </summary>
        unsafe ASObjectsAPI.UidDictionary* m_pDict;
    }
}
