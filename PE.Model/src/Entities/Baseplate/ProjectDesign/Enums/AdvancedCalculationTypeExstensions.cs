namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extenions for the <see cref="AdvancedCalculationType"/> flags enum.
    /// </summary>
    public static class AdvancedCalculationTypeExstensions
    {
        /// <summary>
        /// Check if calcualtion standard is supported by IDEA.
        /// </summary>
        /// <param name="calculationType">Calculation type.</param>
        /// <returns>True if selected caluclation standard is supported by IDEA.</returns>
        public static bool IsIdea(this AdvancedCalculationType calculationType)
        {
            // Uses exact equality rather than a flag test, so a value that combines FEM or
            // Realistic with any other flag returns false.
            return calculationType == AdvancedCalculationType.FEM ||
                   calculationType == AdvancedCalculationType.Realistic;
        }
    }
}
