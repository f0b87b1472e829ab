namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public partial class Document
    {
        /// <summary>
        /// The steel database of this document (a new wrapper on each call).
        /// </summary>
        public unsafe OpenDatabase CurrentDatabase
        {
            get
            {
                OpenDatabase db = new OpenDatabase();
                db.Native = ObjectsApiEntry.DocumentDatabase(m_pDocument);
                return db;
            }
            set
            {
                ObjectsApiEntry.SetDocumentDatabase(m_pDocument, value.Native);
            }
        }

        private void ReleaseNative()
        {
        }
    }
}
