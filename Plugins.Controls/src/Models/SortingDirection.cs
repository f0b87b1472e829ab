using Plugins.Controls.Enums;

namespace Plugins.Controls.Models {
	/// <summary>
	/// A direction the designs list can be sorted in: its key names the icon, the tooltip is shown
	/// over it.
	/// </summary>
	public class SortingDirection {
		public SortingDirection(SortingDirectionType type, string key, string tooltip) {
			Type = type;
			Key = key;
			Tooltip = tooltip;
		}

		public SortingDirectionType Type { get; }

		public string Key { get; }

		public string Tooltip { get; }
	}
}
