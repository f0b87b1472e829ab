/*
 * Frees the dictionary's native object, then sets the pointer to null.
 */
namespace Autodesk.AdvanceSteel.ExternalDb
{
    public partial class UidDictionary
    {
        private unsafe void FreeNative()
        {
            ObjectsApiEntry.Release(m_pDict);
            m_pDict = null;
        }
    }
}
