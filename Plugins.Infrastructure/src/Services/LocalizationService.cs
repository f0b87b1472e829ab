/*
 * Resolves UI strings by key from translation sets supplied once through Initialize. Initialize
 * keeps the set whose Culture is null as the fallback and selects either the given culture or
 * en-US. GetLocalizedString then tries the selected culture's set, then the fallback, then returns
 * a marker. It needs Initialize to have run first, since Data is null before that.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Plugins.Common.Exceptions;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Models.Localization;

namespace Plugins.Infrastructure.Services
{
    /// <inheritdoc />
    public class LocalizationService : ILocalizationService
    {
        private bool _initialized;

        /// <inheritdoc />
        public CultureInfo SelectedCulture { get; set; }

        /// <inheritdoc />
        public CultureInfo DefaultCulture => new CultureInfo(1033);

        private IEnumerable<LanguageTranslation> Data { get; set; }

        private LanguageTranslation DefaultLanguageTranslation { get; set; }

        /// <inheritdoc />
        public void Initialize(IEnumerable<LanguageTranslation> data, CultureInfo culture = null)
        {
            if (_initialized)
            {
                return;
            }

            // The flag is set before the checks, so a first call that throws still makes every
            // later call return without effect.
            _initialized = true;

            if (data == null)
            {
                throw new ArgumentNullException(nameof(data), "Localization data must be provided");
            }

            DefaultLanguageTranslation = data.FirstOrDefault(lt => lt.Culture == null) ??
                                         throw new PluginException("Default translations must be provided.");

            Data = data;

            SelectedCulture = culture ?? DefaultCulture;
        }

        /// <inheritdoc />
        public string GetLocalizedString(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Sets are matched by LCID and not by CultureInfo reference, because DefaultCulture
            // builds a new instance on each access; the fallback set has no Culture and never
            // matches here.
            var translationDictionary = Data.FirstOrDefault(lt => lt.Culture?.LCID == SelectedCulture.LCID);

            if (translationDictionary != null &&
                translationDictionary.Translations.ContainsKey(key) &&
                !string.IsNullOrEmpty(translationDictionary.Translations[key]))
            {
                return translationDictionary.Translations[key];
            }

            if (DefaultLanguageTranslation.Translations.ContainsKey(key) &&
                !string.IsNullOrEmpty(DefaultLanguageTranslation.Translations[key]))
            {
                return DefaultLanguageTranslation.Translations[key];
            }

            // An entry that is missing or empty in both sets yields a marker; for example, key
            // Save gives #Save#?.
            return $"#{key}#?";
        }
    }
}
