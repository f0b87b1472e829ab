/*
 * Two static calls forward to Module1 to pause and resume the material resolver; the class keeps
 * no state, so pairing each pause with a resume is left to callers.
 */
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class MaterialResolverManager
	{
		public static void PauseMaterialResolver()
		{
			Module1.MaterialResolverManager_PauseMaterialResolver();
		}

		public static void ResumeMaterialResolver()
		{
			Module1.MaterialResolverManager_ResumeMaterialResolver();
		}
	}
}
