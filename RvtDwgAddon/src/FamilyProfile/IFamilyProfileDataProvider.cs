/*
 * Contract for a source that supplies one structural object's data.
 */
namespace RvtDwgAddon.FamilyProfile
{
  interface IFamilyProfileDataProvider
  {
    ObjectData GetObjectData();
  }
}
