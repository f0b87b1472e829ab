namespace Plugins.Common.ViewModels
{
    /// <summary>
    /// Encapsulates the Selected Document Model.
    /// </summary>
    public static class SelectedDocument
    {
        /// <summary>
        /// Static property to hold Selected Document Model.
        /// </summary>
        public static string SelectedDocumentModel { get; set; }
    }
}
