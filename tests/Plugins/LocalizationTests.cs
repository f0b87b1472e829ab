/*
 * Checks how translations are loaded and looked up. TranslationParser reads the translations
 * folder copied next to the test binaries. LocalizationService is initialized with the parsed sets
 * and a culture. A lookup falls back from that culture to the set with no culture, and then to a
 * marker; initialization refuses input without such a default set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Plugins.Common.Exceptions;
using Plugins.Common.Models.Localization;
using Plugins.Infrastructure.Localization;
using Plugins.Infrastructure.Services;
using Xunit;

namespace Tests.Plugins
{
    public class LocalizationTests
    {
        /// <summary>
        /// Builds a service from the same folder the parse test reads, so lookups see exactly the
        /// two parsed sets.
        /// </summary>
        private static LocalizationService ServiceFor(CultureInfo culture)
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "translations");
            var service = new LocalizationService();
            service.Initialize(new TranslationParser().Parse(folder), culture);
            return service;
        }

        [Fact]
        public void Parse_ReadsOnlyTranslationAndDescriptionFiles()
        {
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "translations");

            var parsed = new TranslationParser().Parse(folder).ToList();

            Assert.Equal(2, parsed.Count);
            Assert.Equal("Hallo", parsed.Single(p => p.Culture?.LCID == 1031).Translations["Greeting"]);
            Assert.Equal("Hello", parsed.Single(p => p.Culture == null).Translations["Greeting"]);
        }

        [Fact]
        public void GetLocalizedString_SelectedCultureThenDefaultThenMarker()
        {
            var service = ServiceFor(new CultureInfo(1031));

            Assert.Equal("Hallo", service.GetLocalizedString("Greeting"));
            Assert.Equal("Goodbye", service.GetLocalizedString("Farewell"));
            // A key found in neither set comes back as the key wrapped in hashes with a question
            // mark, here "#Unknown#?".
            Assert.Equal("#Unknown#?", service.GetLocalizedString("Unknown"));
            Assert.Throws<ArgumentNullException>(() => service.GetLocalizedString(""));
        }

        [Fact]
        public void Initialize_WithoutDefaultSet_Throws()
        {
            var german = new LanguageTranslation(1031, new Dictionary<string, string> { ["Greeting"] = "Hallo" });

            // Only a German set is given, so there is no set with a null culture to fall back on.
            Assert.Throws<PluginException>(() => new LocalizationService().Initialize(new[] { german }));
            Assert.Throws<ArgumentNullException>(() => new LocalizationService().Initialize(null));
        }
    }
}
