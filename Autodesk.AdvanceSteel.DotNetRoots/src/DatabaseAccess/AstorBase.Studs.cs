/*
 * Moves bolt and stud (connector) definitions between the program's main database and separate
 * database files, and gives a stud editor read and write access to the ConnectorStandard,
 * ConnectorDiameters, ConnectorDistances, ConnectorMaterial and ConnectorRelations tables. Most
 * write methods follow one pattern. They get a database from DatabaseFactory and open a connection
 * to GetDatabase(). They load rows through a data adapter whose command builder quotes names in
 * brackets, change the rows, then send deletions, modifications and additions in that order. The
 * grid-style helpers work as a set: a Get*Table method returns a full table with its stored
 * schema, a Create*Row method fills a row from NewRow, the CreateFind and CreateSearch helpers
 * build lookups, and a Save*Table method writes the pending changes back. Export gathers rows into
 * DataTables, writes them into a DbFile and detaches it. Import updates the file, then copies its
 * tables into the main database.
 */
using ASRepository;
using ASRepository.Migration;
using System;
using System.Collections.Generic;
using System.Data;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	public sealed partial class AstorBase : DatabaseAccessBasis
	{
		/// <summary>
		/// ExportBoltEditorBolts
		/// Export data from the Bolt editor
		/// </summary>
		/// <param name="DatabaseName"></param>
		/// <param name="Name"></param>
		/// <param name="Grade"></param>
		/// <param name="Diameter"></param>
		public void ExportBoltEditorBolts(string DatabaseName, string Name, string Grade, double Diameter)
		{
			// The standard row is looked up by name alone, and the next three tables are narrowed
			// by name, grade and diameter. Every table after them is derived from the SetOfBolts
			// rows in tbSoB, so tbSoB must be built before those calls.
			DataTable tbStd = GetBoltFromStandard(Name);
			DataTable tbSB = GetSetBoltsRows(Name, Grade, Diameter);
			DataTable tbSoB = GetSetOfBoltsRows(Name, Grade, Diameter);
			DataTable tbS = GetScrewNewRows(Name, Grade, Diameter);
			DataTable tbStr = GetGradeRowsBolts(tbSoB);
			DataTable tbSources = GetSourcesRows(tbSoB);
			DataTable tbD = GetDiameterRows(tbSoB);
			DataTable tbSets = GetBoltSetsRows(tbSoB);
			DataTable tbDP = GetDiameterParameterRows(tbSoB);
			// The set-nuts rows need the grade, source, diameter and diameter-parameter tables
			// already built, so this call comes after all of them.
			DataTable tbSetNutsBolts = GetBoltSetNutsRows(tbSoB, tbStr, tbSources, tbD, tbDP);

			// The target file is opened as a separate database, and every table gathered above is
			// written into it.
			DbFile dbData = new DbFile(DatabaseName);
			try
			{
				SaveTable(dbData, tbStd);
				SaveTable(dbData, tbSB);
				SaveTable(dbData, tbSoB);
				SaveTable(dbData, tbS);
				SaveTable(dbData, tbD);
				SaveTable(dbData, tbDP);
				SaveTable(dbData, tbSetNutsBolts);
				SaveTable(dbData, tbSets);
				SaveTable(dbData, tbSources);
				SaveTable(dbData, tbStr);
			}
			catch (Exception)
			{
			}
			finally
			{
				// This runs whether or not the saves succeed, so the export file is detached even
				// after a failure.
				var dbA = DatabaseFactory.CreateDatabase();
				dbA.DetachDatabase(dbData);
			}
		}

		/// <summary>
		/// ImportBoltEditorBolts
		/// Import data to the Bolt editor
		/// </summary>
		/// <param name="DatabaseName"></param>
		public void ImportBoltEditorBolts(string DatabaseName)
		{
			// UpdateDatabase runs on the file before it is opened as a DbFile, so whatever it
			// changes is already in place when the tables are read.
			DatabaseUpdater.Instance.UpdateDatabase(DatabaseName);
			DbFile dbData = new DbFile(DatabaseName);

			try
			{
				// Each named table is read whole from the file; each is then saved into the
				// database returned by GetDatabase().
				DataTable tbStd = OpenTable(dbData, "Standard");
				DataTable tbSB = OpenTable(dbData, "SetBolts");
				DataTable tbSoB = OpenTable(dbData, "SetOfBolts");
				DataTable tbS = OpenTable(dbData, "ScrewNew");
				DataTable tbStr = OpenTable(dbData, "StrengthClass");
				DataTable tbSources = OpenTable(dbData, "Sources");
				DataTable tbD = OpenTable(dbData, "BoltsDiameters");
				DataTable tbSets = OpenTable(dbData, "Sets");
				DataTable tbDP = OpenTable(dbData, "BoltsDistances");
				DataTable tbSetNutsBolts = OpenTable(dbData, "SetNutsBolts");


				SaveTable(GetDatabase(), tbStd);
				SaveTable(GetDatabase(), tbSB);
				SaveTable(GetDatabase(), tbSoB);
				SaveTable(GetDatabase(), tbS);
				SaveTable(GetDatabase(), tbD);
				SaveTable(GetDatabase(), tbDP);
				SaveTable(GetDatabase(), tbSetNutsBolts);
				SaveTable(GetDatabase(), tbSets);
				SaveTable(GetDatabase(), tbSources);
				SaveTable(GetDatabase(), tbStd);
				SaveTable(GetDatabase(), tbStr);
			}
			catch (Exception)
			{
				// Unlike the export path, a failure here reaches the caller, after the finally
				// block has detached the file.
				throw;
			}
			finally
			{
				var dbA = DatabaseFactory.CreateDatabase();
				dbA.DetachDatabase(dbData);
			}
		}

		#region stud editor support methods

		/// <summary>
		/// Read from database stud names
		/// </summary>
		/// <param name="displayColName">displayColName</param>
		/// <param name="keyColName">keyColName</param>
		/// <returns></returns>
		public DataTable getStudStandard(out String displayColName, out String keyColName)
		{
			// The out names are assigned before the try so they are set even when the catch
			// returns null, as C# requires for out parameters.
			keyColName = "Key";
			displayColName = "RunName";
			try
			{
				string sSQL = "SELECT * FROM [ConnectorStandard]";
				// Any failure in the read yields null instead of an exception, so callers must
				// check for null.
				return ReadTable("Standard", sSQL);
			}
			catch (Exception)
			{
				return null;
			}
		}


		/// <summary>
		/// Adds Stud Name to the standard table
		/// </summary>
		/// <param name="anchorName">new bolt name</param>
		/// <param name="author"></param>
		public void AddStudToStandard(string anchorName, string author)
		{
			// Each call opens its own connection and adapter, and both are disposed when the using
			// blocks end.
			var dbA = DatabaseFactory.CreateDatabase();
			using(var cn = dbA.CreateConnection(GetDatabase()))
			{
				var dtA = new DataTable("ConnectorStandard");
				var sSql = "SELECT * FROM ConnectorStandard";
				using(var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					// The command builder generates the insert, update and delete statements from
					// the select. Bracket quoting keeps column names such as Key usable as
					// identifiers.
					var cb = dbA.CreateCommandBuilder(da);

					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					// FillSchema loads column types and key constraints from the source before
					// Fill, so NewRow gives a row with the stored layout.
					da.FillSchema(dtA, SchemaType.Source);
					da.Fill(dtA);

					var sSQL = "SELECT * FROM [ConnectorStandard]";
					var findKey = new Dictionary<string, object>();
					findKey.Add("Key", anchorName);
					// The existence check goes through ReadTable against the database rather than
					// through dtA. A row is added only when no row has this Key, so calling this
					// twice with one name adds one row.
					if (ReadTable("ConnectorStandard", sSQL, findKey, "", "").Rows.Count == 0)
					{
						DataRow newRow = dtA.NewRow();
						// Key and display name both start as the given name;
						// RenameStudFromStandard later changes only RunName.
						newRow["Key"] = anchorName;
						newRow["RunName"] = anchorName;
						newRow["OwnerText"] = author;
						dtA.Rows.Add(newRow);

						// Pending changes are sent deletions first, then modifications, then
						// additions. Here only the one added row is pending, so the first two
						// calls send nothing.
						da.Update(dtA.Select(null, null, DataViewRowState.Deleted));
						da.Update(dtA.Select(null, null, DataViewRowState.ModifiedCurrent));
						da.Update(dtA.Select(null, null, DataViewRowState.Added));
					}
				}
			}
		}

		/// <summary>
		/// Deletes row from the standard table
		/// </summary>
		/// <param name="name">stud name</param>
		public void DeleteStudFromStandard(string name)
		{
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var dtA = new DataTable("ConnectorStandard");
				var sSql = "SELECT * FROM ConnectorStandard";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);

					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(dtA, SchemaType.Source);
					da.Fill(dtA);

					// The stud name is put into a DataTable filter expression between single
					// quotes, with any quote in the name doubled so it stays one literal.
					string sFilter = @"Key = '" + EscapeFilterValue(name) + "'";
					// Select returns every row whose Key matches. Each is marked deleted, and only
					// those rows are sent to the database.
					DataRow[] dra = dtA.Select(sFilter);
					foreach (DataRow DR in dra)
					{
						DR.Delete();
					}
					da.Update(dtA.Select(null, null, DataViewRowState.Deleted));
				}
			}
		}


		/// <summary>
		/// Get row from the standard table
		/// </summary>
		/// <param name="boltKey">stud name</param>
		public DataTable GetStudFromStandard(string boltKey)
		{
			try
			{
				string sSQL = "SELECT * FROM [ConnectorStandard]";
				var findKey = new Dictionary<string, object>();
				findKey.Add("Key", boltKey);
				// An empty table means no standard has that key; null means the read itself
				// failed.
				return ReadTable("ConnectorStandard", sSQL, findKey, "", "");
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Rename stud name in standard table
		/// </summary>
		/// <param name="key">name to rename</param>
		/// <param name="newName">new name</param>
		public void RenameStudFromStandard(string key, string newName)
		{
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var dtA = new DataTable("ConnectorStandard");
				var sSql = "SELECT * FROM ConnectorStandard";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);

					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(dtA, SchemaType.Source);
					da.Fill(dtA);

					// Only RunName changes and Key stays, so lookups by Key still find the row
					// after renaming. With no match nothing is marked modified and the update
					// sends nothing.
					string sFilter = @"Key = '" + EscapeFilterValue(key) + "'";
					DataRow[] dra = dtA.Select(sFilter);
					foreach (DataRow DR in dra)
					{
						DR["RunName"] = newName;
					}
					da.Update(dtA.Select(null, null, DataViewRowState.ModifiedCurrent));
				}
			}
		}


		#region diameters

		/// <summary>
		/// Get stud Diameters
		/// </summary>
		/// <param name="keyColName">Key</param>
		/// <param name="displayColName">Key</param>
		/// <returns></returns>
		public DataTable getStudDiameters(out String keyColName, out String displayColName)
		{
			// Both out names are Key because the select returns only the Key column, which serves
			// as both value and display text.
			keyColName = "Key";
			displayColName = "Key";

			try
			{
				// Diameters come back sorted ascending by Key.
				string sSQL = "SELECT [Key] FROM [ConnectorDiameters] ORDER BY [Key]";
				return ReadTable("ConnectorDiameters", sSQL);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Gets DataTable for diameters
		/// </summary>
		/// <returns>DataTable bolt diameter</returns>
		public DataTable GetStudDiametersTable()
		{
			// Unlike getStudDiameters, this returns every column plus the source schema. The
			// caller can then add rows with CreateStudDiametersRow and pass the table to
			// SaveStudDiametersTable.
			var tbD = new DataTable("ConnectorDiameters");
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var sSql = "SELECT * FROM ConnectorDiameters";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(tbD, SchemaType.Source);
					da.Fill(tbD);
				}
			}
			return tbD;
		}

		/// <summary>
		/// Prepares DataTable row with new Stud diameter data 
		/// </summary>
		/// <param name="newRow">row to fill with new data</param>
		/// <param name="key">stud diameter to create</param>
		/// <param name="display">stud diameter display value</param>
		public void CreateStudDiametersRow(DataRow newRow, Double key, String display)
		{
			// The row is only filled, not added: the caller creates it with NewRow on the table
			// from GetStudDiametersTable and adds it. Description is set to a single space.
			newRow["Key"] = key;
			newRow["RunName"] = display;
			newRow["Description"] = " ";
		}

		/// <summary>
		/// Gets table with stud diameters that are found in 
		/// the stud diameter parameters table for the filter
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		public DataTable GetFilteredStudDiameters(DataTable filter)
		{
			string keyColumnName = "Key";
			string displayColumnName = "RunName";
			try
			{
				// The result has its own two columns, a Double Key and a String RunName, in the
				// order the lookup below selects them, so a found row's ItemArray can be added
				// directly.
				DataTable tbResult = new DataTable();
				DataColumn key = new DataColumn();
				key.DataType = System.Type.GetType("System.Double");
				key.ColumnName = keyColumnName;
				tbResult.Columns.Add(key);

				DataColumn display = new DataColumn();
				display.DataType = System.Type.GetType("System.String");
				display.ColumnName = displayColumnName;
				tbResult.Columns.Add(display);

				string filterColumName = "Diameter";
				// A null filter gives an empty result table; an exception anywhere gives null.
				if (filter != null)
				{
					foreach (DataRow dr in filter.Rows)
					{
						// Each filter row must have a Diameter column that converts to double. A
						// DBNull there throws, and the method then returns null.
						double diameter = Convert.ToDouble(dr[filterColumName]);
						string sSQL = "SELECT [Key], [RunName] FROM [ConnectorDiameters]";
						var findKey = new Dictionary<string, object>();
						findKey.Add("Key", diameter.ToString());
						var tbRes = ReadTable("ConnectorDiameters", sSQL, findKey, "", "");
						if (tbRes.Rows.Count > 0)
						{
							string sFilter = "Key = " + diameter ?? "";
							// A diameter already in the result is skipped, so repeats in the
							// filter collapse: filter diameters 19, 22, 19 that all exist in
							// ConnectorDiameters give two result rows.
							if (tbResult.Select(sFilter).Length == 0)
							{
								tbResult.Rows.Add(tbRes.Rows[0].ItemArray);
							}
						}

					} /*foreach*/
				}
				return tbResult;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Creates array object for DataTable.Find method
		/// </summary>
		/// <param name="Diameter">Diameter value</param>
		/// <returns>array of parameters</returns>
		public Object[] CreateFindParameters4StudDiameters(double Diameter)
		{
			// DataRowCollection.Find expects key values in primary-key column order; here the
			// single value is the diameter.
			Object[] res = { Diameter };
			return res;
		}

		/// <summary>
		/// CreateSearchParameters4StudDiameters
		/// Creates string for search criteria for SelectRows method
		/// </summary>
		/// <param name="Diameter">Diameter value</param>
		/// <returns>row search criteria</returns>
		public string CreateSearchParameters4StudDiameters(double Diameter)
		{
			// Builds an unquoted numeric comparison: a diameter of 19 gives "Key = 19".
			return "Key = " + Diameter;
		}

		/// <summary>
		/// Saves DataTable Stud Diameters to database
		/// </summary>
		/// <param name="newTable">Stud Diameters DataTable</param>
		public void SaveStudDiametersTable(DataTable newTable)
		{
			// No Fill is done; the adapter is used only for its generated commands. newTable
			// should carry the ConnectorDiameters layout, as the table from GetStudDiametersTable
			// does, and rows still Unchanged are not sent.
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var sSql = "SELECT * FROM ConnectorDiameters";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					// Deletions go first, then edits, then additions, so a diameter removed and
					// added again in one session is deleted before its new row is inserted.
					da.Update(newTable.Select(null, null, DataViewRowState.Deleted));
					da.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
					da.Update(newTable.Select(null, null, DataViewRowState.Added));
				}
			}
		}

		#endregion

		#region diameterParameters

		/// <summary>
		/// Gets DataTable for diameters parameters
		/// </summary>
		/// <returns>DataTable bolt diameter parameters</returns>
		public DataTable GetStudDiameterParametersTable()
		{
			// Same pattern as GetStudDiametersTable, for ConnectorDistances, whose rows hold hole
			// tolerance and along and across values keyed by diameter.
			var tbDP = new DataTable("ConnectorDistances");
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var sSql = "SELECT * FROM ConnectorDistances";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(tbDP, SchemaType.Source);
					da.Fill(tbDP);
				}
			}
			return tbDP;
		}

		/// <summary>
		/// Prepares DataTable row with new stud diameter parameters
		/// </summary>
		/// <param name="newRow">row to fill with new data</param>
		/// <param name="diameter">stud diameter</param>
		/// <param name="tolerance">diameter tolerance</param>
		/// <param name="along">along</param>
		/// <param name="across">across</param>
		public void CreateStudDiameterParametersRow(DataRow newRow, double diameter,
			double tolerance, double along, double across)
		{
			// Key holds the diameter. Together with HoleTolerance it is what the find and search
			// helpers below look up by.
			newRow["Key"] = diameter;
			newRow["HoleTolerance"] = tolerance;
			newRow["along"] = along;
			newRow["across"] = across;
			newRow["Description"] = " ";
		}

		/// <summary>
		/// Creates array object for DataTable.Find method
		/// </summary>
		/// <param name="diameter">Diameter value</param>
		/// <param name="tolerance">tolerance</param>
		/// <returns>array of parameters</returns>
		public Object[] CreateFindParameters4StudDiameterParameters(double diameter,
			double tolerance)
		{
			// The order, diameter then tolerance, must match the table's primary-key columns for
			// DataRowCollection.Find. The search helper below pairs the same two columns.
			Object[] res = { diameter, tolerance };
			return res;
		}

		/// <summary>
		/// CreateSearchParameters4StudDiameterParameters
		/// Creates string for search criteria for SelectRows method
		/// </summary>
		/// <param name="Diameter">Diameter value</param>
		/// <param name="tolerance">hole tolerance</param>
		/// <returns>row search criteria</returns>
		public string CreateSearchParameters4StudDiameterParameters(double Diameter, double tolerance)
		{
			// Diameter 19 and tolerance 2 give "Key = 19 AND HoleTolerance = 2"; both values are
			// written unquoted as numbers.
			return "Key = " + Diameter
				+ " AND HoleTolerance = " + tolerance;
		}

		/// <summary>
		/// Saves DataTable stud Diameter Parameters to database
		/// </summary>
		/// <param name="newTable">stud Diameter Parameters DataTable</param>
		public void SaveStudDiameterParametersTable(DataTable newTable)
		{
			// Same write pattern as SaveStudDiametersTable, against ConnectorDistances.
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var sSql = "SELECT * FROM ConnectorDistances";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.Update(newTable.Select(null, null, DataViewRowState.Deleted));
					da.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
					da.Update(newTable.Select(null, null, DataViewRowState.Added));
				}
			}
		}
		#endregion

		#region copyStudRows from one DB to another

		/// <summary>
		/// Builds an empty ConnectorDiameters table with the stored schema, then copies in the
		/// stored rows for each Diameter value in tbAncNames. An empty input gives null rather than
		/// an empty table.
		/// </summary>
		public DataTable GetStudDiameterRows(DataTable tbAncNames)
		{
			if (tbAncNames.Rows.Count > 0)
			{
				DataTable tbD = new DataTable("ConnectorDiameters");
				var dbA = DatabaseFactory.CreateDatabase();
				using (var cn = dbA.CreateConnection(GetDatabase()))
				{
					var sSql = "SELECT * FROM ConnectorDiameters";
					using (var da = dbA.CreateDataAdapter())
					{
						da.SelectCommand = dbA.CreateCommand(sSql, cn);
						var cb = dbA.CreateCommandBuilder(da);
						cb.QuotePrefix = "[";
						cb.QuoteSuffix = "]";
						// Only the schema is loaded, not the rows, so the table holds only what
						// the loop below copies.
						da.FillSchema(tbD, SchemaType.Source);
					}
				}

				foreach (DataRow dr in tbAncNames.Rows)
				{
					string sSQL = "SELECT * FROM [ConnectorDiameters]";
					var findKey = new Dictionary<string, object>();
					// Each input row must have a Diameter column; its string form is the lookup
					// key passed to ReadTable.
					findKey.Add("Key", dr["Diameter"].ToString());
					foreach (DataRow drFill in ReadTable("ConnectorDiameters", sSQL, findKey, "", "").Rows)
					{
						try
						{
							// If adding breaks a constraint loaded by FillSchema, for instance a
							// repeated key, the exception is dropped and the row is skipped.
							DataRow newRow = tbD.NewRow();
							newRow.ItemArray = drFill.ItemArray;
							tbD.Rows.Add(newRow);
						}
						catch (Exception)
						{
						}
					}

				}

				return tbD;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Copies the ConnectorDiameters rows that ReadTable returns for one diameter into tbDia,
		/// skipping any row that cannot be added.
		/// </summary>
		private void AddStudDiameterRow(DataTable tbDia, Double diam)
		{
			string sSQL = "SELECT * FROM [ConnectorDiameters]";
			var findKey = new Dictionary<string, object>();
			findKey.Add("Key", diam.ToString());
			foreach (DataRow drFill in ReadTable("ConnectorDiameters", sSQL, findKey, "", "").Rows)
			{
				try
				{
					DataRow newRow = tbDia.NewRow();
					newRow.ItemArray = drFill.ItemArray;
					tbDia.Rows.Add(newRow);
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Same as GetStudDiameterRows, for ConnectorDistances. Every row that ReadTable returns
		/// for an input Diameter is copied, so one diameter can bring several rows.
		/// </summary>
		public DataTable GetStudDiameterParameterRows(DataTable tbAncNames)
		{
			if (tbAncNames.Rows.Count > 0)
			{
				DataTable tbDP = new DataTable("ConnectorDistances");
				var dbA = DatabaseFactory.CreateDatabase();
				using (var cn = dbA.CreateConnection(GetDatabase()))
				{
					var sSql = "SELECT * FROM ConnectorDistances";
					using (var da = dbA.CreateDataAdapter())
					{
						da.SelectCommand = dbA.CreateCommand(sSql, cn);
						var cb = dbA.CreateCommandBuilder(da);
						cb.QuotePrefix = "[";
						cb.QuoteSuffix = "]";
						da.FillSchema(tbDP, SchemaType.Source);
					}
				}

				foreach (DataRow dr in tbAncNames.Rows)
				{
					string sSQL = "SELECT * FROM [ConnectorDistances]";
					var findKey = new Dictionary<string, object>();
					findKey.Add("Key", dr["Diameter"].ToString());
					foreach (DataRow drFill in ReadTable("ConnectorDistances", sSQL, findKey, "", "").Rows)
					{
						try
						{
							DataRow newRow = tbDP.NewRow();
							newRow.ItemArray = drFill.ItemArray;
							tbDP.Rows.Add(newRow);
						}
						catch (Exception)
						{
						}
					}

				}

				return tbDP;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Copies the ConnectorDistances rows that ReadTable returns for one diameter into tbDis,
		/// skipping any row that cannot be added.
		/// </summary>
		private void AddStudDiamParameterRow(DataTable tbDis, Double diam)
		{
			string sSQL = "SELECT * FROM [ConnectorDistances]";
			var findKey = new Dictionary<string, object>();
			findKey.Add("Diameter", diam.ToString());
			foreach (DataRow drFill in ReadTable("ConnectorDistances", sSQL, findKey, "", "").Rows)
			{
				try
				{
					DataRow newRow = tbDis.NewRow();
					newRow.ItemArray = drFill.ItemArray;
					tbDis.Rows.Add(newRow);
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion


		#endregion


		#region stud editor grade

		/// <summary>
		/// Read all materials form database
		/// </summary>
		/// <param name="keyColName">keyColName</param>
		/// <param name="displayColName">displayColName</param>
		/// <returns></returns>
		public DataTable getStudGrades(out String keyColName, out String displayColName)
		{
			// Same contract as getStudStandard: the out names are set first, and any failure
			// returns null.
			keyColName = "Key";
			displayColName = "RunName";

			try
			{
				string sSQL = "SELECT [Key], [RunName] FROM [ConnectorMaterial]";
				return ReadTable("ConnectorMaterial", sSQL);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Gets DataTable for Materials
		/// </summary>
		/// <returns>DataTable Materials</returns>
		public DataTable GetStudGradeTable()
		{
			// Returns the full ConnectorMaterial table with its schema, for adding rows through
			// CreateStudGradeRow and writing them back with SaveStudGradeTable.
			var tbS = new DataTable("ConnectorMaterial");
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var sSql = "SELECT * FROM ConnectorMaterial";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(tbS, SchemaType.Source);
					da.Fill(tbS);
				}
			}
			return tbS;
		}

		/// <summary>
		/// Prepares DataTable row with new Material data 
		/// </summary>
		/// <param name="newRow">row to fill with new data</param>
		/// <param name="key">bolt Material to create</param>
		/// <param name="author"></param>
		public void CreateStudGradeRow(DataRow newRow, String key, string author)
		{
			// Key and display name are both the given grade, weight starts at 0 and OwnerText
			// records the author. The row is filled but not added.
			newRow["Key"] = key;
			newRow["RunName"] = key;
			newRow["weight"] = 0;
			newRow["OwnerText"] = author;
		}

		/// <summary>
		/// Creates array object for DataTable.Find method
		/// </summary>
		/// <param name="key">Material name</param>
		/// <returns>array of parameters</returns>
		public Object[] CreateFindParameters4StudGrade(string key)
		{
			// Holds a single value, for DataRowCollection.Find on a table with a one-column
			// primary key.
			Object[] res = { key };
			return res;
		}

		/// <summary>
		/// Creates string for search criteria for SelectRows method
		/// </summary>
		/// <param name="key">Material name</param>
		/// <returns>row search criteria</returns>
		public string CreateSearchParameters4StudGrade(String key)
		{
			// The key is wrapped in single quotes in the filter expression, with any quote in it
			// doubled.
			return "Key = '" + EscapeFilterValue(key) + "'";
		}

		/// <summary>
		/// Gets table with Materials that are found in 
		/// the bolt material properties table for the filter
		/// </summary>
		/// <param name="filter"></param>
		/// <returns></returns>
		public DataTable GetFilteredStudGrades(DataTable filter)
		{
			string keyColumnName = "Key";
			string displayColumnName = "RunName";
			try
			{
				// Both result columns are strings here, unlike the Double key in
				// GetFilteredStudDiameters, because material keys are compared as text.
				DataTable tbResult = new DataTable();
				DataColumn key = new DataColumn();
				key.DataType = System.Type.GetType("System.String");
				key.ColumnName = keyColumnName;
				tbResult.Columns.Add(key);

				DataColumn display = new DataColumn();
				display.DataType = System.Type.GetType("System.String");
				display.ColumnName = displayColumnName;
				tbResult.Columns.Add(display);

				string filterColumName = "Material";
				if (filter != null)
				{
					foreach (DataRow dr in filter.Rows)
					{
						// Each filter row must have a Material column. Its string form is both the
						// lookup key and, escaped, the duplicate check below.
						string material = dr[filterColumName].ToString();
						string sSQL = "SELECT [Key], [RunName] FROM [ConnectorMaterial]";
						var findKey = new Dictionary<string, object>();
						findKey.Add("Key", material);
						var tbRes = ReadTable("ConnectorMaterial", sSQL, findKey, "", "");
						if (tbRes.Rows.Count > 0)
						{
							string sFilter = "Key = '" + EscapeFilterValue(material) + "'";
							// A material already in the result is skipped, so each found material
							// appears once however often the filter lists it. Materials not in
							// ConnectorMaterial are left out.
							if (tbResult.Select(sFilter).Length == 0)
							{
								tbResult.Rows.Add(tbRes.Rows[0].ItemArray);
							}
						}

					} /*foreach*/
				}
				return tbResult;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Saves DataTable stud grades to database
		/// </summary>
		/// <param name="newTable">bolt Grades DataTable</param>
		public void SaveStudGradeTable(DataTable newTable)
		{
			// Same write pattern as SaveStudDiametersTable, against ConnectorMaterial.
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var sSql = "SELECT * FROM ConnectorMaterial";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.Update(newTable.Select(null, null, DataViewRowState.Deleted));
					da.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
					da.Update(newTable.Select(null, null, DataViewRowState.Added));
				}
			}
		}

		#region copyStudRows from one DB to another
		/// <summary>
		/// Copies the stored ConnectorMaterial rows for each Material value in tbBoltsNames into a
		/// table with the stored schema. Empty input gives null, and rows that cannot be added are
		/// skipped.
		/// </summary>
		public DataTable GetStudGradeRows(DataTable tbBoltsNames)
		{
			if (tbBoltsNames.Rows.Count > 0)
			{
				DataTable tbGrade = new DataTable("ConnectorMaterial");
				var dbA = DatabaseFactory.CreateDatabase();
				using (var cn = dbA.CreateConnection(GetDatabase()))
				{
					var sSql = "SELECT * FROM ConnectorMaterial";
					using (var da = dbA.CreateDataAdapter())
					{
						da.SelectCommand = dbA.CreateCommand(sSql, cn);
						var cb = dbA.CreateCommandBuilder(da);
						cb.QuotePrefix = "[";
						cb.QuoteSuffix = "]";
						da.FillSchema(tbGrade, SchemaType.Source);
					}
				}

				foreach (DataRow dr in tbBoltsNames.Rows)
				{
					string sSQL = "SELECT * FROM [ConnectorMaterial]";
					var findKey = new Dictionary<string, object>();
					findKey.Add("Key", dr["Material"].ToString());
					foreach (DataRow drFill in ReadTable("ConnectorMaterial", sSQL, findKey, "", "").Rows)
					{
						try
						{
							DataRow newRow = tbGrade.NewRow();
							newRow.ItemArray = drFill.ItemArray;
							tbGrade.Rows.Add(newRow);
						}
						catch (Exception)
						{
						}
					}

				}

				return tbGrade;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Copies the ConnectorMaterial rows for one grade into tbGrade, skipping any that cannot
		/// be added.
		/// </summary>
		private void AddStudGradeRow(DataTable tbGrade, string grade)
		{
			string sSQL = "SELECT * FROM [ConnectorMaterial]";
			var findKey = new Dictionary<string, object>();
			findKey.Add("Key", grade);
			foreach (DataRow drFill in ReadTable("ConnectorMaterial", sSQL, findKey, "", "").Rows)
			{
				try
				{
					DataRow newRow = tbGrade.NewRow();
					newRow.ItemArray = drFill.ItemArray;
					tbGrade.Rows.Add(newRow);
				}
				catch (Exception)
				{
				}
			}
		}
		#endregion


		#endregion

		#region Add Stud to relation table

		/// <summary>
		/// Adds bolt name, grade and diameter to the relation table
		/// </summary>
		/// <param name="name">bolt name</param>
		/// <param name="material">bolt grade</param>
		/// <param name="diameter">bolt diameter</param>
		public void AddStudToRelation(string name, string material, double diameter)
		{
			var dbA = DatabaseFactory.CreateDatabase();
			using(var cn = dbA.CreateConnection(GetDatabase()))
			{
				var dtA = new DataTable("ConnectorRelations");
				// Rows are ordered by Key so that the last filled row holds the highest key, from
				// which the new key is derived.
				var sSql = "SELECT * FROM ConnectorRelations " +
					"ORDER BY [Key]";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(dtA, SchemaType.Source);
					da.Fill(dtA);


					string sSQL = "SELECT * FROM [ConnectorRelations]";
					var findKey = new Dictionary<string, object>();
					findKey.Add("ConnectorStandard", name);
					findKey.Add("ConnectorMaterial", material);
					findKey.Add("ConnectorDiameter", diameter.ToString());
					// A row is added only when no relation already links this name, material and
					// diameter. The diameter is matched through its string form.
					if (ReadTable("ConnectorRelations", sSQL, findKey, "", "").Rows.Count == 0)
					{
						// The new key is one more than the last key: stored keys 3, 5 and 7 give
						// 8. With an empty table id stays 1, so the first key written is 2.
						int id = 1;
						if (dtA.Rows.Count > 0)
							id = Convert.ToInt32(dtA.Rows[dtA.Rows.Count - 1]["Key"]);
						DataRow newRow = dtA.NewRow();
						newRow["Key"] = id + 1;
						newRow["ConnectorStandard"] = name;
						newRow["ConnectorMaterial"] = material;
						// The diameter is stored as a number here, although it was matched above
						// as a string.
						newRow["ConnectorDiameter"] = diameter;
						dtA.Rows.Add(newRow);

						da.Update(dtA.Select(null, null, DataViewRowState.Deleted));
						da.Update(dtA.Select(null, null, DataViewRowState.ModifiedCurrent));
						da.Update(dtA.Select(null, null, DataViewRowState.Added));
					}
				}
			}

		}
		#endregion

		#region deleteStudFromRelation

		/// <summary>
		/// delete row from relation table
		/// </summary>
		/// <param name="name">stud name in row</param>
		public void DeleteStudFromRelation(string name)
		{
			var dbA = DatabaseFactory.CreateDatabase();
			using (var cn = dbA.CreateConnection(GetDatabase()))
			{
				var dtA = new DataTable("ConnectorRelations");
				var sSql = "SELECT * FROM ConnectorRelations";
				using (var da = dbA.CreateDataAdapter())
				{
					da.SelectCommand = dbA.CreateCommand(sSql, cn);
					var cb = dbA.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(dtA, SchemaType.Source);
					da.Fill(dtA);

					// Removes every relation row for the stud name, whatever its material and
					// diameter.
					string sFilter = @"ConnectorStandard = '" + EscapeFilterValue(name) + "'";
					DataRow[] dra = dtA.Select(sFilter);
					foreach (DataRow DR in dra)
					{
						DR.Delete();
					}
					da.Update(dtA.Select(null, null, DataViewRowState.Deleted));
				}
			}
		}

		#endregion

		#region copyStudRelationRows

		/// <summary>
		/// For each input row, copies the relation rows matching its Standard, Material and
		/// Diameter columns into a table with the ConnectorRelations schema. Empty input gives
		/// null.
		/// </summary>
		public DataTable GetStudRelationRows(DataTable tbStuds)
		{
			if (tbStuds.Rows.Count > 0)
			{
				DataTable tbRel = new DataTable("ConnectorRelations");
				var dbA = DatabaseFactory.CreateDatabase();
				using (var cn = dbA.CreateConnection(GetDatabase()))
				{
					var sSql = "SELECT * FROM ConnectorRelations";
					using (var da = dbA.CreateDataAdapter())
					{
						da.SelectCommand = dbA.CreateCommand(sSql, cn);
						var cb = dbA.CreateCommandBuilder(da);
						cb.QuotePrefix = "[";
						cb.QuoteSuffix = "]";
						da.FillSchema(tbRel, SchemaType.Source);
					}
				}

				foreach (DataRow dr in tbStuds.Rows)
				{
					string sSQL = "SELECT * FROM [ConnectorRelations]";
					var findKey = new Dictionary<string, object>();
					findKey.Add("ConnectorStandard", dr["Standard"].ToString());
					findKey.Add("ConnectorMaterial", dr["Material"].ToString());
					findKey.Add("ConnectorDiameter", dr["Diameter"].ToString());
					foreach (DataRow drFill in ReadTable("ConnectorRelations", sSQL, findKey, "", "").Rows)
					{
						try
						{
							// A row whose add throws, for instance because of a repeated key, is
							// skipped.
							DataRow newRow = tbRel.NewRow();
							newRow.ItemArray = drFill.ItemArray;
							tbRel.Rows.Add(newRow);
						}
						catch (Exception)
						{
						}
					}

				}

				return tbRel;
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region exportStudToDB
		/// <summary>
		/// Exports stud data from the database
		/// </summary>
		/// <param name="DatabaseName">database name</param>
		/// <param name="Name">stud name</param>
		/// <param name="Grade">stud material</param>
		/// <param name="Diameter">stud diameter</param>
		public void ExportStudEditorStuds(string DatabaseName, string Name, string Grade, double Diameter)
		{
			// The rows in tbConn drive every later lookup. Its Standard, Material and Diameter
			// columns feed the grade, diameter, distance and relation helpers, so each of those
			// helpers returns null when tbConn is empty.
			DataTable tbStds = GetStudFromStandard(Name);
			DataTable tbConn = GetSetBoltsRows(Name, Grade, Diameter);
			DataTable tbGrade = GetStudGradeRows(tbConn);
			DataTable tbSources = GetSourcesRows(tbConn);
			DataTable tbDi = GetStudDiameterRows(tbConn);
			DataTable tbDP = GetStudDiameterParameterRows(tbConn);
			DataTable tbRel = GetStudRelationRows(tbConn);

			// The tables are written into the named file, which is detached in finally. An
			// exception from a save ends the remaining saves and does not reach the caller.
			DbFile dbData = new DbFile(DatabaseName);
			try
			{
				SaveTable(dbData, tbStds);
				SaveTable(dbData, tbConn);
				SaveTable(dbData, tbDi);
				SaveTable(dbData, tbDP);
				SaveTable(dbData, tbRel);
				SaveTable(dbData, tbSources);
				SaveTable(dbData, tbGrade);
			}
			catch (Exception)
			{
			}
			finally
			{
				var dbA = DatabaseFactory.CreateDatabase();
				dbA.DetachDatabase(dbData);
			}
		}
		#endregion

	}
}
