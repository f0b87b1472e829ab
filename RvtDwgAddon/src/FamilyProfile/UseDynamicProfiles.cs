using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

namespace RvtDwgAddon.FamilyProfile
{
    /// <summary>
    /// Framing elements whose section the host describes itself (a definition along the element's
    /// curve, with justifications, offsets and shortenings): the steel beam follows that definition.
    /// </summary>
    internal static class UseDynamicProfiles
    {
        /// <summary>The element's section definition; null when the host has none for it.</summary>
        internal static StructuralElementDefinitionData GetStructuralElementDefinitionData(Document doc, ElementId id)
        {
            StructuralElementDefinitionData data;
            return StructuralSectionUtils.GetStructuralElementDefinitionData(doc, id, out data) == StructuralElementDefinitionErrors.OK
                ? data : null;
        }
    }
}
