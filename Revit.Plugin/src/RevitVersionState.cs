/// <summary>
/// Holds the Revit version number, which Startup parses during OnStartup.
/// </summary>
internal static class RevitVersionState
{
    public static int RevitVersion;
}
