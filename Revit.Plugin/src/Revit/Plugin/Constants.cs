/*
 * Shared plugin constants: a resource path prefix, a minimum width for the available-designs view,
 * and fixed label texts grouped under Labels.
 */
namespace Revit.Plugin
{
    public static class Constants
    {
        public const string ProfisEngineeringUrl = "https://engineering-portal.example";
        public const string BaseResourcesPath = "pack://application:,,,/Revit.Plugin;component/";

        public const int MinimumAvailableDesignsWidth = 300;

        public static class Labels
        {
            public const string Version = "Version";
            public const string UserName = "Username";
            public const string Website = "Website";
        }
    }
}
