/*
 * Reads the translation XML files in a folder into LanguageTranslation objects, one per file.
 * Parse picks files named translation_ plus digits plus .xml, or descriptions.xml. It hands each
 * file's text to ParseTranslationFile, which takes the language ID from Languages/ID_Languages and
 * gathers each Translations element's Key and Value into a dictionary. Nothing is caught, so one
 * failing file ends the whole Parse.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Plugins.Common.Interfaces;
using Plugins.Common.Models.Localization;

namespace Plugins.Infrastructure.Localization
{
    /// <inheritdoc />
    public class TranslationParser : ITranslationsParser
    {
        /// <inheritdoc />
        public IEnumerable<LanguageTranslation> Parse(string folder)
        {
            var languageXmlFiles =
                Directory
                    .GetFiles(folder)
                    .Where(f =>
                    {
                        var fileName = Path.GetFileName(f);

                        // The pattern is tested against the full path and is not anchored, so it
                        // matches wherever translation_, digits and .xml appear in sequence;
                        // descriptions.xml is matched on the file name alone, ignoring case.
                        return Regex.IsMatch(f, @"translation_\d+\.xml")
                               || string.Equals(fileName, "descriptions.xml",
                                   System.StringComparison.InvariantCultureIgnoreCase);
                    });

            var result = new List<LanguageTranslation>();

            foreach(var languageXmlFile in languageXmlFiles)
            {
                var xmlContent = File.ReadAllText(languageXmlFile);
                var languageTranslation = ParseTranslationFile(xmlContent);

                result.Add(languageTranslation);
            }

            return result;
        }

        private LanguageTranslation ParseTranslationFile(string translationFileContent)
        {
            var resultingDictionary = new Dictionary<string, string>();

            int? lcid = null;
            var element = XElement.Parse(translationFileContent);
            // Names are looked up in the root's default namespace, so files with or without an
            // xmlns declaration both resolve.
            XNamespace ns = element.GetDefaultNamespace();

            var lcidString = element.Element(ns + "Languages")?.Element(ns + "ID_Languages")?.Value;

            // A missing, empty or non-numeric ID leaves lcid null instead of failing.
            if (!string.IsNullOrEmpty(lcidString) && int.TryParse(lcidString, out int lcidValue))
            {
                lcid = lcidValue;
            }

            var allTranslations = element.Descendants(ns + "Translations");

            foreach (var translationElement in allTranslations)
            {
                var key = translationElement.Element(ns + "Key").Value;
                var value = translationElement.Element(ns + "Value").Value;

                // Add throws on a key repeated within one file, and a Translations element lacking
                // Key or Value throws on .Value.
                resultingDictionary.Add(key, value);
            }

            return new LanguageTranslation(lcid, resultingDictionary);
        }
    }
}
