using System.Globalization;
using Autodesk.Revit.ApplicationServices;

namespace Revit.Plugin.Extensions
{
    public static class LanguageTypeExtensions
    {
        /// <summary>
        /// The culture of the host's UI language; a language without a culture of its own gets
        /// en-US.
        /// </summary>
        public static CultureInfo ToCultureInfo(this LanguageType language)
        {
            switch (language)
            {
                case LanguageType.German: return new CultureInfo("de-DE");
                case LanguageType.Spanish: return new CultureInfo("es-ES");
                case LanguageType.French: return new CultureInfo("fr-FR");
                case LanguageType.Italian: return new CultureInfo("it-IT");
                case LanguageType.Dutch: return new CultureInfo("nl-NL");
                case LanguageType.Chinese_Simplified: return new CultureInfo("zh-CN");
                case LanguageType.Chinese_Traditional: return new CultureInfo("zh-TW");
                case LanguageType.Japanese: return new CultureInfo("ja-JP");
                case LanguageType.Korean: return new CultureInfo("ko-KR");
                case LanguageType.Russian: return new CultureInfo("ru-RU");
                case LanguageType.Czech: return new CultureInfo("cs-CZ");
                case LanguageType.Polish: return new CultureInfo("pl-PL");
                case LanguageType.Hungarian: return new CultureInfo("hu-HU");
                case LanguageType.Brazilian_Portuguese: return new CultureInfo("pt-BR");
                case LanguageType.English_GB: return new CultureInfo("en-GB");
                default: return new CultureInfo("en-US");
            }
        }
    }
}
