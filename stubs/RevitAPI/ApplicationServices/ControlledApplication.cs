// Stand-in for the host API's application services: the host's version and language.
namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        Unknown = -1,
        English_USA,
        German,
        Spanish,
        French,
        Italian,
        Dutch,
        Chinese_Simplified,
        Chinese_Traditional,
        Japanese,
        Korean,
        Russian,
        Czech,
        Polish,
        Hungarian,
        Brazilian_Portuguese,
        English_GB,
    }

    public partial class ControlledApplication
    {
        /// <summary>
        /// Revit gives no public constructor; the host creates this object, whereas the stub takes
        /// both values.
        /// </summary>
        public ControlledApplication(string versionNumber, LanguageType language)
        {
            VersionNumber = versionNumber;
            Language = language;
        }

        public string VersionNumber { get; }
        public LanguageType Language { get; }
    }
}
