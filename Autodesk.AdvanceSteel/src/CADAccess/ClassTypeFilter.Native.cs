namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class ClassTypeFilter
    {
        private unsafe void _destructhelper()
        {
            ObjectsApiEntry.Release(m_pNative);
            m_pNative = null;
        }
    }
}

namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class ClassTypeFilter
    {
        public unsafe ClassTypeFilter()
        {
            m_pNative = ObjectsApiEntry.CreateClassTypeFilter();
        }

        /// <summary>
        /// Whether the filter lets the object through, by its class and its base classes.
        /// </summary>
        internal unsafe bool Accepts(FilerObject fo)
        {
            return ObjectsApiEntry.ClassTypeFilterAccepts(m_pNative, t => fo.IsKindOf((FilerObject.eObjectType)t), (int)fo.Type());
        }
    }
}
