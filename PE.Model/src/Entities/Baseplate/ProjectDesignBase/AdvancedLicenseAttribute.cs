/*
 * LicenseAttribute for UserLicenseFeature.Advnc, defaulting to Rigid, with the tooltip key
 * "applpagesAdvancedlicense_tooltip".
 */
using PE.Model.Common.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesignBase
{
    public sealed class AdvancedLicenseAttribute : LicenseAttribute
    {
        public AdvancedLicenseAttribute() : base(UserLicenseFeature.Advnc, ProjectDesign.Enums.AdvancedCalculationType.Rigid, "Advancedlicense_tooltip")
        { }
    }
}
