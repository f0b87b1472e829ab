namespace Plugins.Common.Utility
{
    /// <summary>
    /// Supplementary constants.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Blank url.
        /// </summary>
        public const string BlankURL = "about:blank";
    }
}
