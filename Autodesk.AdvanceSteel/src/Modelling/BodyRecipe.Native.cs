/*
 * Destroy releases the recipe's native object and nulls the pointer.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    internal partial class BodyRecipe
    {
        private unsafe void Destroy()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}
