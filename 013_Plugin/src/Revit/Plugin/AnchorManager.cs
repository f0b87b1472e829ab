namespace Revit.Plugin
{
    /// <summary>
    /// The anchor catalog of the session, keyed by the host's version and UI culture name.
    /// </summary>
    public class AnchorManager
    {
        private readonly string _version;
        private readonly string _culture;

        public AnchorManager(string version, string culture)
        {
            _version = version;
            _culture = culture;
        }
    }
}
