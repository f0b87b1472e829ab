/*
 * DisposeManaged releases the native grid element and sets the field to null.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class GridElement
    {
        private unsafe void DisposeManaged()
        {
            ObjectsApiEntry.Release(m_natGridElement);
            m_natGridElement = null;
        }
    }
}
