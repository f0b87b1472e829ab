/*
 * License levels. Dlubal is pinned to 7, leaving 6 unused, so NoLicense is 8.
 */
namespace PE.Model.Common.Enums
{
    public enum UserLicenseFeature
    {
        None,
        Trial,
        Basic,
        Advnc,
        Hrail,
        Free,
        Dlubal = 7,
        NoLicense,
        NoFloatingLicensesAvailable
    }
}
