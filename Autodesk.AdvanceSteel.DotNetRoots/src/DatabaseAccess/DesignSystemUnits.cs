namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	/// <summary>
	/// The unit system of a design code; its names end the names of the AISC_MinimumBoltEdgeDistance_ tables.
	/// </summary>
	public enum DesignSystemUnits
	{
		Metric,
		Imperial
	}
}
