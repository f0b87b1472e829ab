namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class AtomicElement
    {
        public unsafe string GetMainPartPositionNumber(AtomicElement.eAssemblyLocation level, string prefix)
        {
            return m_pFilerObject == null ? string.Empty : prefix + ObjectsApiEntry.GetText(m_pFilerObject, "MainPartPositionNumber");
        }

        /// <summary>
        /// How many objects of the model's database are of this object's kind.
        /// </summary>
        public unsafe int GetQuantityInModel(AtomicElement.eSingpartState singlePartState, AtomicElement.eAssemblyLocation level, string prefix)
        {
            return m_pFilerObject == null ? 0 : ObjectsApiEntry.CountOfKind(m_pFilerObject);
        }
    }
}
