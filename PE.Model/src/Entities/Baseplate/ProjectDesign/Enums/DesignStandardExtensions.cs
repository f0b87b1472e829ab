using System.Collections.Generic;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extensions providing more meaning to the <see cref="DesignStandard"/> enum.
    /// </summary>
    public static class DesignStandardExtensions
    {
        /// <summary>
        /// Only the standards listed here return true. A new standard must be added here to be
        /// treated as JALLALIA based.
        /// </summary>
        private static readonly HashSet<DesignStandard> JallaliaBasedDesignStandards =
            new HashSet<DesignStandard>
            {
                DesignStandard.ACI,
                DesignStandard.CSA,
                DesignStandard.TW401,
                DesignStandard.KR,
                DesignStandard.TH
            };

        /// <summary>
        /// Is JALLALIA API extension used.
        /// </summary>
        public static bool IsJALLALIABased(this DesignStandard designStandard)
        {
            return JallaliaBasedDesignStandards.Contains(designStandard);
        }

        /// <summary>
        /// Is JALLALIA API extension used.
        /// </summary>
        public static bool IsJALLALIABased(this DesignStandard? designStandard)
        {
            // Null returns false rather than throwing.
            return designStandard.HasValue && IsJALLALIABased(designStandard.Value);
        }
    }
}
