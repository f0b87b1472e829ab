// Stand-in for the family mapping library (steel sections to host families); the steel add-in only keeps one per document.
namespace RvtFamilyMapping
{
    public class FamilyMappingUtils
    {
    }
}
