namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class Transaction
    {
        /// <summary>
        /// Ends the transaction keeping what was done in it; bPropagateChanges tells the kernel to
        /// update the objects that depend on the changed ones.
        /// </summary>
        public unsafe void Commit(bool bPropagateChanges)
        {
            Module1.dkh(m_pTransaction, bPropagateChanges);
            m_pTransaction = null;
        }

        /// <summary>
        /// Ends the transaction undoing what was done in it.
        /// </summary>
        public unsafe void Abort()
        {
            ObjectsApiEntry.AbortTransaction(m_pTransaction);
            m_pTransaction = null;
        }

        /// <summary>
        /// A transaction neither committed nor aborted is committed when it goes.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (m_pTransaction != null)
                Commit(true);
        }
    }
}
