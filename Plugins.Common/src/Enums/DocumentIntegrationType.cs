namespace Plugins.Common.Enums
{
    /// <summary>
    /// Type of document integration.
    /// </summary>
    public enum DocumentIntegrationType
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Profis engineer.
        /// </summary>
        ProfisEngineer = 2,

        /// <summary>
        /// Revit.
        /// </summary>
        Revit = 3
    }
}
