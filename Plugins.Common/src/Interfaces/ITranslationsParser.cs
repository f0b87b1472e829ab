using System.Collections.Generic;
using Plugins.Common.Models.Localization;

namespace Plugins.Common.Interfaces
{
	/// <summary>
	/// Represents a type which contains a parse function to convert an asset type into an internal typed data structure.
	/// </summary>
	public interface ITranslationsParser
	{
		/// <summary>
		/// Parses the specified folder to the translations.
		/// </summary>
		/// <param name="folder">The folder.</param>
		/// <returns>A list of key translation pairs.</returns>
		IEnumerable<LanguageTranslation> Parse(string folder);
	}
}
