/*
 * Holds a single shared instance that reads three whole tables from the base database, each on
 * first request. Each DataTable stays in a field until ResetCache nulls it and clears the base
 * cache, after which the next getter call reads it again.
 */
using System.Data;
using System.Data.Common;
using ASRepository;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	/// <summary>
	/// This is an implementation of a database access class used for read-out of standard Astor Details data
	/// </summary>
	public sealed class AstorDetailsBase : DatabaseAccessBasis
	{
		/// <summary>
		/// Built once at type initialization; the private constructor leaves Instance as the only
		/// access, so all callers share the cached tables.
		/// </summary>
		private static readonly AstorDetailsBase instance = new AstorDetailsBase();
		private AstorDetailsBase() : base()
		{ }
		public static AstorDetailsBase Instance
		{
			get { return instance; }
		}

		private DataTable DetViewSystemSources = null;
		public DataTable getDetViewSystemSourcesTable()
		{
			if (DetViewSystemSources == null)
			{
				DetViewSystemSources = this.ReadTable("DetViewSystemSources", "SELECT * FROM [DetViewSystemSources]");
			}
			return DetViewSystemSources;
		}

		private DataTable BeamType = null;
		public DataTable getBeamTypeTable()
		{
			if (BeamType == null)
			{
				BeamType = this.ReadTable("BeamType", "SELECT * FROM [BeamType]");
			}
			return BeamType;
		}
        
		private DataTable NecessaryViewsRules = null;
		public DataTable getNecessaryViewsRulesTable()
		{
			if (NecessaryViewsRules == null)
			{
				NecessaryViewsRules = this.ReadTable("NecessaryViewsRules", "SELECT * FROM [NecessaryViewsRules]");
			}
			return NecessaryViewsRules;
		}

		public override void ResetCache()
		{
			base.ResetCache();
			DetViewSystemSources = null;
			BeamType = null;
			NecessaryViewsRules = null;
		}

		public override eDatabase GetDatabase()
		{
			return eDatabase.AstorBase;
		}
    }
}
