/*
 * Owns one native clone-controller object for its lifetime. The constructor allocates an 8-byte
 * block through Native.@new and constructs the native object in it, and DestroyObject destructs
 * and frees that same block with the same size. The pointer field is the only state. DestroyObject
 * clears it after freeing, so a second Dispose finds null and does nothing.
 */
using System;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.CADAccess
{
    public class CloneController : IDisposable
    {
        #region NOT EXPOSED TO .NET API - CloneController
        unsafe public CloneController()
        {
            // The size 8 given here must equal the size passed to Native.delete whenever this
            // pointer is freed.
            ASObjectsAPI.CloneController* pCloneCtl = (ASObjectsAPI.CloneController*)Native.@new(8);
            bool constructed = false;
            ASObjectsAPI.CloneController* pCreated;
            try
            {
                if (pCloneCtl != null)
                    pCreated = Native.ConstructCloneController(pCloneCtl);
                else
                    pCreated = null;
                constructed = true;
            }
            finally
            {
                // This runs only if ConstructCloneController threw, so the raw block is released
                // instead of kept; the exception still propagates.
                if (!constructed)
                    Native.delete((void*)pCloneCtl, 8);
            }
            // When the allocation returned null, the field stays null and DestroyObject later has
            // nothing to free.
            m_pCloneController = pCreated;
        }
        #endregion

        #region DestroyObject()
        private unsafe void DestroyObject()
        {
            ASObjectsAPI.CloneController* ptrToDelete;
            ASObjectsAPI.CloneController* intPointerToDelete = m_pCloneController;
            if (intPointerToDelete != null)
            {
                ptrToDelete = intPointerToDelete;

                Native.DestructCloneController(ptrToDelete);
                Native.delete((void*)ptrToDelete, 8);

                m_pCloneController = null;
            }
        }
        #endregion

        #region Destructor
        private void Destructor()
        {
            DestroyObject();
        }
        #endregion DestructorDestructor

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Both branches destroy the native object, so it is released whether Dispose runs with
            // disposing true or false.
            if (disposing)
                this.DestroyObject();
            else
            {
                DestroyObject();
            }

        }

        // NOT EXPOSED TO .NET API!
        unsafe private ASObjectsAPI.CloneController* m_pCloneController;

        // Implement IDisposable.
        // Do not make this method virtual.
        // A derived class should not be able to override this method.
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
