using System.Linq;

using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;

namespace RvtDwgAddon.FamilyProfile
{
    /// <summary>
    /// The Revit family types of steel sections: a beam's Revit element gets the type of its
    /// section's class (the family) and size (the type), as the beam's profile data reads them back,
    /// made (in the open transaction) when the document has none.
    /// </summary>
    internal static class SymbolsManager
    {
        internal static Element GetOrCreateSymbol(Document doc, Beam beam)
        {
            ProfileType profile = beam?.GetProfType();
            if (profile == null)
                return null;
            profile.GetSectionClass(out string sectionClass, out string sectionSize);
            FamilySymbol symbol = new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>()
                .FirstOrDefault(s => s.FamilyName == sectionClass && s.Name == sectionSize);
            if (symbol == null && doc.IsModifiable)
                symbol = doc.AddElement(new FamilySymbol { FamilyName = sectionClass, Name = sectionSize });
            return symbol;
        }

        /// <summary>Sections made by the user (dynamic) are drawn from their own shape.</summary>
        internal static bool IsPSDynamic(ProfileType.eProfType type)
        {
            return type == ProfileType.eProfType.ASDynamicProf;
        }
    }
}
