namespace Autodesk.Revit.UI
{
    ///////////////////////////////////////////////////////////////////
    // Modeless UI

    /// <summary>
    /// Represents an interface for a Modeless User Interface.
    /// </summary>
    public interface IModelessUI
    {
        /// <summary>
        /// Notifications from the host to a modeless window, which cannot reach the model directly.
        /// </summary>
        void SelectionChanged();

        void AccessGranted();
    }
}
