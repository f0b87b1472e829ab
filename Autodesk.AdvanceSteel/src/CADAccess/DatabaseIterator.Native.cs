/*
 * Releases the iterator's kernel object and clears the pointer to it.
 */
namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class DatabaseIterator
    {
        private unsafe void _destructhelper()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
