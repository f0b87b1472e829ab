using System.Data;
using System.Data.Common;
using ASRepository;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	/// <summary>
	/// This is an implementation of a database access class used for read-out of Astor Details data
	/// </summary>
	public sealed class AstorDetails : DatabaseAccessBasis
	{
		private static readonly AstorDetails instance = new AstorDetails();
		private AstorDetails() : base()
		{ }
		public static AstorDetails Instance
		{
			get { return instance; }
		}

		public override eDatabase GetDatabase()
		{
			return eDatabase.AstorDetails;
		}

		/// <summary>
		/// Cached after the first read until ResetCache clears it.
		/// </summary>
		private DataTable DetObjQualifierSet = null;
		public DataTable getDetObjQualifierSetTable()
		{
			if (DetObjQualifierSet == null)
			{
				DetObjQualifierSet = this.ReadTable("DetObjQualifierSet", _SQL_SELECT_DETOBJQUALIFIERSET);
			}

			return DetObjQualifierSet;
		}

		public override void ResetCache()
		{
			base.ResetCache();
			DetObjQualifierSet = null;
		}
	}
}
