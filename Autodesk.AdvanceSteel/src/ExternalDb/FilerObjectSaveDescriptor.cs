/*
 * Owns a native save descriptor that it allocates and constructs itself, either bound to a filer
 * object and a UidDictionary or empty. Each constructor allocates, constructs, and frees the
 * memory again if construction throws. The resulting pointer is exposed through Native and
 * released via FreeNative when the object is disposed or finalized.
 */
using System;
using ASObjectsAPI;
using Autodesk.AdvanceSteel.CADAccess;
using FilerObject = Autodesk.AdvanceSteel.CADAccess.FilerObject;

namespace Autodesk.AdvanceSteel.ExternalDb
{
    public partial class FilerObjectSaveDescriptor : IDisposable
    {
        // constructor
        public unsafe FilerObjectSaveDescriptor(FilerObject fo, UidDictionary dict)
        {
            // The native filer object and dict.GetNative() feed the native constructor. The memory
            // is deleted, with the same size as allocated, only if construction throws. If
            // allocation returns null, construction is skipped and Native stays null.
            ASObjectsAPI.FilerObjectSaveDescriptor* pMemory = (ASObjectsAPI.FilerObjectSaveDescriptor*)ObjectsApiEntry.@new(216ul);
            bool bConstructed = false;
            ASObjectsAPI.FilerObjectSaveDescriptor* pNative = null;
            try
            {
                if (pMemory != null)
                    pNative = ObjectsApiEntry.ConstructFilerObjectSaveDescriptor(pMemory, fo.GetFilerObject(), dict.GetNative());
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                    ObjectsApiEntry.delete((void*)pMemory, 216ul);
            }
            m_pNative = pNative;
        }
 
        public unsafe FilerObjectSaveDescriptor()
        {
            // Same allocate, construct, delete-on-throw sequence as the other constructor, without
            // an object or dictionary.
            ASObjectsAPI.FilerObjectSaveDescriptor* pMemory = (ASObjectsAPI.FilerObjectSaveDescriptor*)ObjectsApiEntry.@new(216ul);
            bool bConstructed = false;
            ASObjectsAPI.FilerObjectSaveDescriptor* pNative = null;
            try
            {
                if (pMemory != null)
                    pNative = ObjectsApiEntry.ConstructFilerObjectSaveDescriptor(pMemory);
                bConstructed = true;
            }
            finally
            {
                if (!bConstructed)
                    ObjectsApiEntry.delete((void*)pMemory, 216ul);
            }
            m_pNative = pNative;
        }

        public unsafe ASObjectsAPI.FilerObjectSaveDescriptor* Native
        {
            get { return m_pNative; }
        }
        unsafe private ASObjectsAPI.FilerObjectSaveDescriptor* m_pNative;

        #region IDisposable
        ~FilerObjectSaveDescriptor()
        {
            Dispose(false);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both paths end in FreeNative, directly on the finalizer path or via DisposeManaged.
            if ((!disposing))
            {
                FreeNative();
                return;
            }
            DisposeManaged();
        }

        /// <summary>
        /// SuppressFinalize keeps the finalizer from repeating the release.
        /// </summary>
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
    }

}
