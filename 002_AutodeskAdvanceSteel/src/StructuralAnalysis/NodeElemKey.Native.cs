namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
    public partial class NodeElemKey
    {
        private unsafe void ReleaseNative()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
