/*
 * Wraps a native open database and turns native change notifications into managed events.
 * Subscribing to any public event first registers this instance once with the native
 * database-watcher manager. After that, the internal objectAppended, objectErased, objectModified,
 * objectsInserted and objectTransferred methods build argument objects and raise the matching
 * private event. The native pointer and an optional proxy-database pointer are captured at
 * construction. Native cleanup runs through FreeNative on both the Dispose and finalizer paths.
 */
#region Using directives
using System;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using ASObjectsAPI;
using FilerObject = Autodesk.AdvanceSteel.CADAccess.FilerObject;
#endregion

namespace Autodesk.AdvanceSteel.DocumentManagement
{
   public partial class OpenDatabase : IDisposable
   {
      public delegate void DatabaseEventHandler(object source, DatabaseEventArgs args);
      public delegate void IdMappingEventHandler(object source, IdMappingEventArgs args);
      public delegate void ObjectsTransferredEventHandler(object source, ObjectsTransferredEventArgs args);

      #region Public Interface

      /// <summary>
      /// Adding a handler registers the watcher before storing the handler. Removing only detaches
      /// the handler and leaves the watcher registered; the other four events follow the same
      /// pattern.
      /// </summary>
      public event DatabaseEventHandler ObjectAppended
      {
          add
          {
             AddWatcher();
              ObjectAppendedImpl += value;
          }
          remove
          {
              ObjectAppendedImpl -= value;
          }
      }
      public event DatabaseEventHandler ObjectErased
      {
          add
          {
             AddWatcher();
              ObjectErasedImpl += value;
          }
          remove
          {
              ObjectErasedImpl -= value;
          }
      }
      public event DatabaseEventHandler ObjectModified
      {
          add
          {
             AddWatcher();
              ObjectModifiedImpl += value;
          }
          remove
          {
              ObjectModifiedImpl -= value;
          }
      }
      public event IdMappingEventHandler ObjectsInserted
      {
          add
          {
             AddWatcher();
              ObjectsInsertedImpl += value;
          }
          remove
          {
              ObjectsInsertedImpl -= value;
          }
      }
      public event ObjectsTransferredEventHandler ObjectsTransferred
      {
          add
          {
             AddWatcher();
              ObjectsTransferredImpl += value;
          }
          remove
          {
              ObjectsTransferredImpl -= value;
          }
      }
      #endregion

      #region Event Logic

      /// <summary>
      /// The sender is this wrapper, not the native database; the Database argument travels inside
      /// the args.
      /// </summary>
      internal void objectAppended(Database db, FilerObject fo)
      {
         DatabaseEventArgs args = new DatabaseEventArgs(db, fo);

         raise_ObjectAppendedImpl(this, args);
      }

      internal void objectErased(Database db, FilerObject fo)
      {
         DatabaseEventArgs args = new DatabaseEventArgs(db, fo);

         raise_ObjectErasedImpl(this, args);
      }

      internal void objectModified(Database db, FilerObject fo)
      {
         DatabaseEventArgs args = new DatabaseEventArgs(db, fo);

         raise_ObjectModifiedImpl(this, args);
      }

      /// <summary>
      /// The map is passed on by reference, so handlers receive the caller's dictionary instance.
      /// </summary>
      internal void objectsInserted(Database dbSource, Database dbDest, System.Collections.Generic.Dictionary<Guid, Guid> uidMap)
      {
         IdMappingEventArgs args = new IdMappingEventArgs(dbSource, dbDest, uidMap);

         raise_ObjectsInsertedImpl(this, args);
      }

      internal void objectTransferred(Database db, FilerObject foOld, FilerObject foNew)
      {
         ObjectsTransferredEventArgs args = new ObjectsTransferredEventArgs(db, foOld, foNew);

         raise_ObjectsTransferredImpl(this, args);
      }

   #endregion

     
     #region Internal interface
       
      /// <summary>
      /// The internal pointer starts at zero. It is replaced only when pDb is non-null and
      /// GetDatabaseProxy returns a proxy, and then it holds what GetProxyDatabase returns.
      /// </summary>
      internal unsafe OpenDatabase(ASObjectsAPI.OpenDatabase* pDb)
      {
          m_pDb = pDb;
          m_bAddedWatcher = false;

          AstDatabaseProxy* proxydb;
          IntPtr intPtr;

          IntPtr ptr = new IntPtr(0);
          m_internalPtr = ptr;
          if (pDb != null)
          {
              proxydb = ObjectsApiEntry.GetDatabaseProxy(pDb);
              if (proxydb != null)
              {
                  intPtr = new IntPtr((void*)ObjectsApiEntry.GetProxyDatabase(proxydb));
                  m_internalPtr = intPtr;
              }
          }
      }
      #endregion

        /// constructor
        unsafe public OpenDatabase()
        {
            // Without a native database, Native returns null, Internal is zero and
            // isDbConnectedToMultiuser returns 0 until Native is set.
            m_pDb = null;
            m_internalPtr = (IntPtr)0;

            m_bAddedWatcher = false;
        }

        /// <summary>
        /// Returns 0 without a native database, otherwise the native result.
        /// </summary>
        unsafe public int isDbConnectedToMultiuser()
        {
            int retval = 0;
            if (m_pDb != null)
                retval = ObjectsApiEntry.IsDbConnectedToMultiuser(m_pDb);
            return retval;
        }

      #region Private/Protected Methods

        /// <summary>
        /// The flag makes repeated subscriptions, to the same event or different ones, register
        /// this instance with the watcher manager only once.
        /// </summary>
        unsafe private void AddWatcher()
        {
            if (!m_bAddedWatcher)
            {
                ObjectsApiEntry.AddDatabaseWatcher(ObjectsApiEntry.GetDatabaseWatcherManager(), this);
                m_bAddedWatcher = true;
            }
        }
        #endregion

        #region IDisposable

        /// <summary>
        /// The setter swaps the native pointer without updating Internal or the watcher flag.
        /// </summary>
        unsafe public ASObjectsAPI.OpenDatabase* Native
        {
            get { return m_pDb; }
            set { m_pDb = value; }
        }

        public IntPtr Internal
        {
            get { return m_internalPtr; }
        }

        ~OpenDatabase()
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

        /// <summary>
        /// SuppressFinalize after Dispose(true) stops the finalizer from calling FreeNative again
        /// for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        private void DisposeManaged()
        {
            FreeNative();
        }

      unsafe private ASObjectsAPI.OpenDatabase* m_pDb;

      private IntPtr m_internalPtr;
      /// <summary>
      /// Set only by AddWatcher and cleared only by the constructors.
      /// </summary>
      private bool   m_bAddedWatcher;

   } // End of class OpenDatabase

   #region OpenDatabaseProxy -> OpenDatabaseManaged Event Glue Code

   public partial class OpenDatabase
   {
      private event DatabaseEventHandler ObjectAppendedImpl;
      /// <summary>
      /// Copies the delegate to a local so the null check and the call use the same invocation
      /// list. With no subscribers nothing is raised; the four other raise methods follow the same
      /// pattern.
      /// </summary>
      private void raise_ObjectAppendedImpl(object source, DatabaseEventArgs args)
      {
         DatabaseEventHandler handler = ObjectAppendedImpl;
         if (handler != null)
            handler(source, args);
      }

      private event DatabaseEventHandler ObjectErasedImpl;
      private void raise_ObjectErasedImpl(object source, DatabaseEventArgs args)
      {
         DatabaseEventHandler handler = ObjectErasedImpl;
         if (handler != null)
            handler(source, args);
      }

      private event DatabaseEventHandler ObjectModifiedImpl;
      private void raise_ObjectModifiedImpl(object source, DatabaseEventArgs args)
      {
         DatabaseEventHandler handler = ObjectModifiedImpl;
         if (handler != null)
            handler(source, args);
      }

      private event IdMappingEventHandler ObjectsInsertedImpl;
      private void raise_ObjectsInsertedImpl(object source, IdMappingEventArgs args)
      {
         IdMappingEventHandler handler = ObjectsInsertedImpl;
         if (handler != null)
            handler(source, args);
      }

      private event ObjectsTransferredEventHandler ObjectsTransferredImpl;
      private void raise_ObjectsTransferredImpl(object source, ObjectsTransferredEventArgs args)
      {
         ObjectsTransferredEventHandler handler = ObjectsTransferredImpl;
         if (handler != null)
            handler(source, args);
      }
    }
    #endregion
}
