namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extenstions for the <see cref="StiffenerCrossSectionPart"/> enum.
    /// </summary>
    public static class StiffenerCrossSectionPartExstensions
    {
        /// <summary>
        /// Check if <see cref="StiffenerCrossSectionPart"/> (equals or) contains other <see cref="StiffenerCrossSectionPart"/>.
        /// </summary>
        /// <param name="stiffenerCrossSectionPart">Cross section part.</param>
        /// <param name="otherStiffenerCrossSectionPart">Other cross section part.</param>
        /// <returns>
        /// True if the cross section part (equals or) contains the the other cross section part.
        /// For example: True if <see cref="StiffenerCrossSectionPart.All"/> contains <see cref="StiffenerCrossSectionPart.Web"/> cross section part.
        /// </returns>
        public static bool Contains(this StiffenerCrossSectionPart stiffenerCrossSectionPart, StiffenerCrossSectionPart otherStiffenerCrossSectionPart)
        {
            // This is not a bitwise test. Only All contains other values; any other value contains
            // only itself, so X.Contains(All) is false unless X is All.
            return stiffenerCrossSectionPart == StiffenerCrossSectionPart.All || stiffenerCrossSectionPart == otherStiffenerCrossSectionPart;
        }
    }
}
