using Revit.Plugin;

/// <summary>
/// Holds BaseplateAnchorBuilder's catalog, which Startup sets, while BaseplateAnchorBuilder.cs
/// stays out of the build (it needs the steel layer); this file goes when that one joins.
/// </summary>
internal sealed class BaseplateAnchorBuilder
{
    internal static AnchorManager catalog;
}
