
namespace PE.Model.Common.Enums
{
    public static class UserLicenseFeatureExtensions
    {
        /// <summary>
        /// Result=true if UserLicenseFeature is one of base application licenses
        /// </summary>
        public static bool IsBaseApplicationLicense(this UserLicenseFeature feature)
        {
            // NoLicense counts as a base licence, so callers must not treat a true result as
            // holding any licence.
            return (feature == UserLicenseFeature.NoLicense ||
            feature == UserLicenseFeature.Basic ||
            feature == UserLicenseFeature.Free ||
            feature == UserLicenseFeature.Trial);
        }
    }
}
