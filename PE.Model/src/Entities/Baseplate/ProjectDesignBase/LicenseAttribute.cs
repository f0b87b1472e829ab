using System;
using System.Collections.Generic;
using System.Linq;
using PE.Model.Common.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesignBase
{
    /// <summary>
    /// Attribute for properties and methods that need to be available only when user has proper license level
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class LicenseAttribute : Attribute
    {
        /// <summary>
        /// Immutable after construction, so one attribute instance can be read by reflection from
        /// any caller without copying.
        /// </summary>
        private readonly UserLicenseFeature _licenseFeature;
        private readonly IReadOnlyList<object> _defaultValues;
        private readonly string _translationKey;

        /// <summary>
        /// Attribute for properties and methods that need to be available only when user has proper license level
        /// </summary>
        /// <param name="licenseFeature">Features attribute allows usage of</param>
        /// <param name="defaultValues">Default values of mutable variables</param>
        /// <param name="translationKey">Key of translation to display as tooltip (without "applpages")</param>
        public LicenseAttribute(UserLicenseFeature licenseFeature, object[] defaultValues, string translationKey)
        {
            _licenseFeature = licenseFeature;
            // The prefix is added here, so callers pass the key without it; passing it with the
            // prefix yields a doubled prefix.
            _translationKey = "applpages" + translationKey;
            // A null array throws here; the list is copied, so later changes to the caller's array
            // do not reach DefaultValues.
            _defaultValues = defaultValues.ToList().AsReadOnly();
        }

        /// <summary>
        /// Attribute for properties and methods that need to be available only when user has proper license level
        /// </summary>
        /// <param name="licenseFeature">Features attribute allows usage of</param>
        /// <param name="defaultValues">Default values of mutable variables</param>
        /// <param name="translationKey">Key of translation to display as tooltip (without "applpages")</param>
        public LicenseAttribute(UserLicenseFeature licenseFeature, object defaultValues, string translationKey) :
            this(licenseFeature, new[] { defaultValues }, translationKey)
        { }
        
        public UserLicenseFeature LicenseFeature => _licenseFeature;

        /// <summary>
        /// Entries line up with the guarded members' mutable values in order; each is boxed as
        /// object and must be cast back by the reader.
        /// </summary>
        public IReadOnlyList<object> DefaultValues => _defaultValues;

        public string TranslationKey => _translationKey;
    }
}
