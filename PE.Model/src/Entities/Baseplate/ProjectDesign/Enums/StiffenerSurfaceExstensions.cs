namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    /// <summary>
    /// Extenstions for the <see cref="StiffenerSurface"/> enum.
    /// </summary>
    public static class StiffenerSurfaceExstensions
    {
        /// <summary>
        /// Check if <see cref="StiffenerSurface"/> (equals or) contains other <see cref="StiffenerSurface"/>.
        /// </summary>
        /// <param name="stiffenerSurface">Stiffener surface part.</param>
        /// <param name="otherStiffenerSurface">Other surface part.</param>
        /// <returns>
        /// True if the surface part (equals or) contains the the other cross surface part.
        /// For example: True if <see cref="StiffenerSurface.All"/> contains <see cref="StiffenerSurface.Flange"/> surface part.
        /// </returns>
        public static bool Contains(this StiffenerSurface stiffenerSurface, StiffenerSurface otherStiffenerSurface)
        {
            // Only All contains other values; any other surface contains only itself, so
            // X.Contains(All) is false unless X is All.
            return stiffenerSurface == StiffenerSurface.All || stiffenerSurface == otherStiffenerSurface;
        }
    }
}
