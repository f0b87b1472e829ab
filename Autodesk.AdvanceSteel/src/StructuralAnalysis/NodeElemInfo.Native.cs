namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
    public partial class NodeElemInfo
    {
        public unsafe NodeElemInfo()
        {
            m_pNative = (ASObjectsAPI.NodeElemInfo*)Kernel.NewObject();
        }

        /// <summary>
        /// Takes the pointer without copying; ReleaseNative later releases it, so this wrapper owns
        /// it.
        /// </summary>
        internal unsafe NodeElemInfo(ASObjectsAPI.NodeElemInfo* pNative)
        {
            m_pNative = pNative;
        }

        private unsafe void ReleaseNative()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
