namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extenstions for the <see cref="StiffenerLocation"/> enum.
    /// </summary>
    public static class StiffenerLocationExstensions
    {
        /// <summary>
        /// Check if <see cref="StiffenerLocation"/> (equals or) contains other <see cref="StiffenerLocation"/>.
        /// </summary>
        /// <param name="stiffenerLocation">Stiffener location.</param>
        /// <param name="otherStiffenerLocation">Other stiffener location.</param>
        /// <returns>
        /// True if the stiffener location (equals or) contains the the other stiffener location.
        /// For example: True if <see cref="StiffenerLocation.All"/> contains <see cref="StiffenerLocation.Both"/> stiffener location.
        /// </returns>
        public static bool Contains(this StiffenerLocation stiffenerLocation, StiffenerLocation otherStiffenerLocation)
        {
            // Only All contains other values, so Both contains only Both, and X.Contains(All) is
            // false unless X is All.
            return stiffenerLocation == StiffenerLocation.All || stiffenerLocation == otherStiffenerLocation;
        }
    }
}
