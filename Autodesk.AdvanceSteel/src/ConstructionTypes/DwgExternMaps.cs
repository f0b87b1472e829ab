/*
 * Declares a public type with no members and no behaviour.
 */
namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class DwgExternMaps
	{
	}
}
