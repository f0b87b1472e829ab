using System.Collections.ObjectModel;

namespace AstorBase.Controller
{
    /// <summary>
    /// Builds the list of the technical database's languages from its folder names.
    /// </summary>
    static class LanguageLoader
    {
        /// <summary>
        /// Adds a language (a folder's name) that the list does not hold yet.
        /// </summary>
        public static void AddLanguage(string language, ObservableCollection<string> languages)
        {
            if (!string.IsNullOrEmpty(language) && !languages.Contains(language))
            {
                languages.Add(language);
            }
        }
    }
}
