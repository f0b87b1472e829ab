using System.Collections.Generic;
using System.Globalization;
using Plugins.Common.Models.Localization;

namespace Plugins.Common.Interfaces.Services
{
	/// <summary>
	/// Represents a type responsible for providing localization capabilities.
	/// </summary>
	public interface ILocalizationService
	{
		/// <summary>
		/// Gets or sets the selected culture.
		/// </summary>
		CultureInfo SelectedCulture { get; set; }

		/// <summary>
		/// Gets the default culture.
		/// </summary>
		CultureInfo DefaultCulture { get; }

		/// <summary>
		/// Initializes the specified LanguageTranslation data.
		/// </summary>
		/// <param name="data">The language translation data.</param>
		/// <param name="culture">The culture.</param>
		void Initialize(IEnumerable<LanguageTranslation> data, CultureInfo culture);

		/// <summary>
		/// Gets the localized string.
		/// </summary>
		/// <param name="key">The key.</param>
		string GetLocalizedString(string key);
	}
}
