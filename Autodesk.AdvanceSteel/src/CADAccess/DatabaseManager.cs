using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;

using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.CADAccess
{
	/// <summary>
	/// Holds functionality related to Advance Steel database management.
	/// </summary>
	public partial class DatabaseManager
	{
		#region Method Open
		/// <summary>
		/// Opens a document object in normal mode, i.e. open in read-only for externally referenced drawings and 
		/// in read/write for main model drawing.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static FilerObject Open(ObjectId id)
		{ return Open(id, FilerObject.eOpenMode.kNormal); }
		#endregion

		#region GetFilerObjectId methods
		/// <summary>
		/// Get owner filer object id.
		/// </summary>
		/// <param name="idCadEntity">Entity's database id.</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static ObjectId GetFilerObjectId(ObjectId idCadEntity)
		{ return GetFilerObjectId(idCadEntity, true); }
		#endregion

		#region GetAllModelObjectIds methods
		/// <summary>
		/// Return all object ids which are owned by the main model (including the main model)
		/// </summary>
		/// <param name="ids">Ids returned.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void GetModelObjectIds(out ObjectId[] ids)
		{ GetModelObjectIds(out ids, null, null); }

		/// <summary>
		/// Get all object ids which are owned by the main model (including the main model)
		/// </summary>
		/// <param name="ids">Ids returned.</param>
		/// <param name="pFilter">Filter which narrows specified selection set.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static void GetModelObjectIds(out ObjectId[] ids, ClassTypeFilter pFilter)
		{ GetModelObjectIds(out ids, pFilter, null); }
		#endregion

	}	// end DatabaseManager
}	// end namespace 
