/*
 * Field to sort by: title, modification date or creation date.
 */
namespace Plugins.Controls.Enums {
	public enum SortingCriteriaType {
		ByTitle,
		ByDateModified,
		ByDateCreated,
	}
}
