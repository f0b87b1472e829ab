/*
 * LicenseAttribute for UserLicenseFeature.Hrail; false becomes its single default value.
 */
using PE.Model.Common.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesignBase
{
    public sealed class HandrailLicenseAttribute : LicenseAttribute
    {
        public HandrailLicenseAttribute() : base(UserLicenseFeature.Hrail, false, "Handraillicense_tooltip")
        { }
    }
}
