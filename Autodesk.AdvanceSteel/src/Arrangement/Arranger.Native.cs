namespace Autodesk.AdvanceSteel.Arrangement
{
    public partial class Arranger
    {
        /// <summary>
        /// The managed arranger of a kernel arranger's kind; null for a null pointer.
        /// </summary>
        internal static unsafe Arranger GetArranger(ASObjectsAPI.Arranger* pNative)
        {
            if (pNative == null)
                return null;
            return (Arranger)ObjectsApiEntry.WrapArranger(pNative);
        }

        private unsafe void ffr()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
