/*
 * Frees the descriptor's native object through the objects API and clears its pointer.
 */
namespace Autodesk.AdvanceSteel.ExternalDb
{
    public partial class FilerObjectSaveDescriptor
    {
        private unsafe void FreeNative()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
