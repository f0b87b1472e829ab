namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
    public partial class NodeElemKey
    {
        /// <summary>
        /// A key naming no element yet (not valid until ElementIndex is set).
        /// </summary>
        public unsafe NodeElemKey()
        {
            m_pNative = (ASObjectsAPI.NodeElemKey*)Kernel.NewObject();
        }

        private unsafe void ReleaseNative()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
