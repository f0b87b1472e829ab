/*
 * Sort order; Ascending is the default value, since it equals zero.
 */
namespace Plugins.Controls.Enums {
	public enum SortingDirectionType {
		Ascending,
		Descending,
	}
}
