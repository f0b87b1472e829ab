/*
 * Gives one shared instance that reads and caches tables from the project database and writes to
 * it. Two tables are read lazily on first request and kept in fields until ResetCache sets them to
 * null, so the next getter rereads them; deleting an extract also clears the extracts table this
 * way. Writes and the key lookup each open their own connection from DatabaseFactory and run one
 * parameterized command. Exceptions from that command become a false or -1 result. Inserting a
 * report type clears the base cache rather than these fields.
 */
using System;
using System.Data;
using System.Data.Common;

using ASRepository;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	/// <summary>
	/// This is an implementation of a database access class used for read-out of Astor current project data
	/// </summary>
	public sealed class AstorCurrentProject : DatabaseAccessBasis
	{
		/// <summary>
		/// Created once when the type is initialized; the private constructor leaves Instance as
		/// the only way in, so the cached tables below are shared by all callers.
		/// </summary>
		private static readonly AstorCurrentProject instance = new AstorCurrentProject();
		private AstorCurrentProject() : base()
		{ }
		public static AstorCurrentProject Instance
		{
			get { return instance; }
		}

		#region Accessor functions
		/// <summary>
		/// Null means not loaded yet; getModelExtractsTable fills it, and deleteModelExtract and
		/// ResetCache clear it.
		/// </summary>
		private DataTable ModelExtracts = null;
		public DataTable getModelExtractsTable()
		{
			if (ModelExtracts == null)
			{
				// Runs only on the first call after a clear; later calls return the same DataTable
				// object as it was read, even if the database has changed since.
				ModelExtracts = this.ReadTable("ModelExtracts",
				"SELECT [Key],[FileName],[SelectionApplication],[Date] " +
				"FROM [ModelExtracts] " +
                "ORDER BY [Date]");
			}

			return ModelExtracts;
		}

		private DataTable ModelSelectionApplications = null;
		public DataTable getModelSelectionApplicationsTable()
		{
			if (ModelSelectionApplications == null)
			{
				ModelSelectionApplications = this.ReadTable("ModelSelectionApplications",
				"SELECT * FROM [ModelSelectionApplications]");
			}
			return ModelSelectionApplications;
		}

		/// <summary>
		/// Inserts one ReportTypes row and returns true only if the insert and the cache reset both
		/// ran without exception; a failure while opening the connection is outside the try and
		/// reaches the caller.
		/// </summary>
		public bool addReportType(int key, string runName, int category)
		{
			bool addSuccessful = false;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection dbConnection = database.CreateConnection(eDatabase.AstorProject))
            {
                dbConnection.Open();

                string cmdString = "INSERT INTO [ReportTypes] ([Key],[RunName],[Category]) VALUES (@Key,@RunName,@Category)";

                DbCommand dbCommand = database.CreateCommand(cmdString, dbConnection);
                try
                {
                    DbParameter dbParameter0 = dbCommand.CreateParameter();
                    dbParameter0.ParameterName = "@Key";
                    dbParameter0.Value = key.ToString();
                    dbCommand.Parameters.Add(dbParameter0);

                    DbParameter dbParameter1 = dbCommand.CreateParameter();
                    dbParameter1.ParameterName = "@RunName";
                    dbParameter1.Value = runName;
                    dbCommand.Parameters.Add(dbParameter1);

                    DbParameter dbParameter2 = dbCommand.CreateParameter();
                    dbParameter2.ParameterName = "@Category";
                    dbParameter2.Value = category;
                    dbCommand.Parameters.Add(dbParameter2);

                    dbCommand.ExecuteNonQuery();

                    // Cleared after the insert so the report types, which the base cache holds,
                    // are reread on the next request.
                    resetReportTypeTable();
                    
                    addSuccessful = true;
                }
                catch (Exception) { }
            }

			return addSuccessful;
		}

		public int getReportsKey(int reportTemplateKey)
		{
			// -1 is the result when no Reports row has the given template or when anything inside
			// the try fails.
			int reportsKey = -1;

			string cmdString = "SELECT[Key] FROM [Reports] WHERE ReportTemplate = @reportTemplateKey";

            IDatabase database = DatabaseFactory.CreateDatabase();
            
            using (DbConnection dbConnection = database.CreateConnection(eDatabase.AstorProject))
            {
				DbCommand dbCommand = database.CreateCommand(cmdString, dbConnection);

                DbParameter dbParameter0 = dbCommand.CreateParameter();
                dbParameter0.ParameterName = "@reportTemplateKey";
                dbParameter0.Value = reportTemplateKey;
                dbCommand.Parameters.Add(dbParameter0);

                // Opening happens inside the try here, so unlike the write methods a connection
                // failure also yields -1.
                try
				{
					// read
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					// Only the first matching row is used; if several reports share the template,
					// which key comes back depends on the order the database returns them.
					if (dbReader.Read())
					{
						
						reportsKey = dbReader.GetInt32(0);

					}

					dbReader.Close();

				}
				catch (Exception) { }
			}

			return reportsKey;
		}

		/// <summary>
		/// Deletes the extract with the given key and returns false if the command fails; the
		/// cached extracts are dropped only when the delete ran.
		/// </summary>
		public bool deleteModelExtract(int modelExtractKey)
		{
			bool deleteSuccessful = false;

            IDatabase database = DatabaseFactory.CreateDatabase();

            // GetDatabase returns AstorProject, so this is the same database that addReportType
            // names directly.
            using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
            {
                dbConnection.Open();

                string cmdString = "DELETE FROM [ModelExtracts] WHERE [Key]=@Key";

                DbCommand dbCommand = database.CreateCommand(cmdString, dbConnection);

                DbParameter dbParameter0 = dbCommand.CreateParameter();
                dbParameter0.ParameterName = "@Key";
                dbParameter0.Value = modelExtractKey;
                dbCommand.Parameters.Add(dbParameter0);

                try
                {
                    dbCommand.ExecuteNonQuery();

                    ModelExtracts = null;

                    deleteSuccessful = true;
                }
                catch (Exception) { }
            }

			return deleteSuccessful;
		}

		/// <summary>
		/// Clears the base cache and both local tables, so every getter rereads on its next call.
		/// </summary>
		public override void ResetCache()
		{
			base.ResetCache();
			ModelExtracts = null;
			ModelSelectionApplications = null;
		}

		/// <summary>
		/// The report types are read through GetTable, whose tables the base cache keeps.
		/// </summary>
		private void resetReportTypeTable()
		{
			// Unlike ResetCache, this leaves ModelExtracts and ModelSelectionApplications cached.
			base.ResetCache();
		}

		#endregion

		public override eDatabase GetDatabase()
		{
			return eDatabase.AstorProject;
		}

	}
}
