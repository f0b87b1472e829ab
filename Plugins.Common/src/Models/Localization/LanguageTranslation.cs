using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;

namespace Plugins.Common.Models.Localization
{
	/// <summary>
	/// Encapsulates a set of translations for a given culture.
	/// </summary>
	public class LanguageTranslation
	{
		/// <summary>
		/// Gets the culture.
		/// </summary>
		public CultureInfo Culture { get; }

		/// <summary>
		/// Gets the translations.
		/// </summary>
		public IReadOnlyDictionary<string, string> Translations { get; }

		/// <summary>
		/// Initializes a new instance of the LanguageTranslation class.
		/// </summary>
		/// <param name="cultureId">The culture identifier.</param>
		/// <param name="translations">The translations.</param>
		public LanguageTranslation(int? cultureId, IDictionary<string, string> translations)
		{
			// A null culture id leaves Culture null, which callers must allow for. An id that
			// names no culture makes the CultureInfo constructor throw.
			Culture = cultureId == null ? null : new CultureInfo(cultureId.Value);
			if (translations == null)
			{
				throw new ArgumentNullException(nameof(translations));
			}
			// The wrapper does not copy the dictionary, so later changes the caller makes to it
			// show through Translations.
			Translations = new ReadOnlyDictionary<string, string>(translations);
		}
	}
}
