using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public partial class OpenDatabase
    {
        /// <summary>
        /// The file the database is kept in.
        /// </summary>
        public unsafe string getFileName()
        {
            return ObjectsApiEntry.DatabaseFileName(m_pDb);
        }

        /// <summary>
        /// The id of the object with the given handle, or null when the database holds none.
        /// </summary>
        public unsafe ObjectId getFilerObjectIdFromHandle(string handle)
        {
            if (ObjectsApiEntry.DatabaseFindObject(m_pDb, handle) == null)
                return null;
            return new ObjectId(handle);
        }

        private void FreeNative()
        {
        }
    }
}
