/*
 * Releases the kernel object this tree data holds and clears the pointer.
 */
namespace Autodesk.AdvanceSteel.BuildingStructure
{
    public partial class BuildingStructureTreeObjectData
    {
        private unsafe void ReleaseNode()
        {
            ObjectsApiEntry.Release(m_pTrueObj);
            m_pTrueObj = null;
        }
    }
}
