using Plugins.Controls.Enums;

namespace Plugins.Controls.Models {
	/// <summary>
	/// A criterion the designs list can be sorted by, with its display text.
	/// </summary>
	public class SortingCriteria {
		public SortingCriteria(SortingCriteriaType type, string text) {
			Type = type;
			Text = text;
		}

		public SortingCriteriaType Type { get; }

		public string Text { get; }

		public override string ToString() => Text;
	}
}
