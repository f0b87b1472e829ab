namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extenstions of <see cref="AllowedUsages"/>.
    /// </summary>
    public static class AllowedUsagesExtensions
    {
        /// <summary>
        /// Combines usages based on the machine that is using the library.
        /// </summary>
        /// <param name="source">Source usage.</param>
        /// <param name="plate">True whether plate supported.</param>
        /// <param name="profile">True whether profile supported.</param>
        /// <param name="weld">True whether weld supported.</param>
        /// <returns>Combined source and additional usage.</returns>
        public static AllowedUsages ApplyBooleans(this AllowedUsages source, bool plate, bool profile, bool weld)
        {
            // Flags are only added, never cleared. A false argument keeps whatever source already
            // had, so passing all false returns source unchanged. The order of the three checks
            // does not affect the result.
            if (weld)
            {
                source |= AllowedUsages.Weld;
            }

            if (plate)
            {
                source |= AllowedUsages.Plate;
            }

            if (profile)
            {
                source |= AllowedUsages.Profile;
            }

            return source;
        }
    }
}
