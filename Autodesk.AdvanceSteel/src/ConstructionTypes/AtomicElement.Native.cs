using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class AtomicElement
    {
        /// <summary>
        /// The feature (a shortening, a notch, holes) works on this part from now on.
        /// </summary>
        public unsafe void AddFeature(FeatureObject feature)
        {
            if (m_pFilerObject != null && feature != null)
                ObjectsApiEntry.AddFeature(m_pFilerObject, feature.GetFilerObject());
        }

        /// <summary>
        /// This pattern (bolts, anchors, a weld) joins the objects, which drive it from then on.
        /// </summary>
        public unsafe void Connect(IEnumerable<FilerObject> objectsToConnect, eAssemblyLocation location)
        {
            if (m_pFilerObject == null)
                return;
            foreach (FilerObject fo in objectsToConnect)
                ObjectsApiEntry.Connect(m_pFilerObject, fo.GetFilerObject());
            Kernel.Set(m_pFilerObject, "AssemblyLocation", Kernel.V(location));
        }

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
