/*
 * Releases the handler's native intermediary through the objects API, then clears the field.
 */
namespace Autodesk.AdvanceSteel.ConstructionHelper
{
    public abstract partial class WorkAreaHandler
    {
        private unsafe void ReleaseNative()
        {
            ObjectsApiEntry.Release(m_pIntermediary);
            m_pIntermediary = null;
        }
    }
}
