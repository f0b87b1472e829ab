namespace PE.Model.Common.Utils
{
    public static class Constants
    {
        /// <summary>
        /// current project design version
        /// </summary>
        public const int C_ProjectDesignVersion = 3900;

        /// <summary>
        /// Number of points used when a circle is turned into a polygon.
        /// </summary>
        public const int C_CircleTesselationNumberOfPoints = 64;

    }
}
