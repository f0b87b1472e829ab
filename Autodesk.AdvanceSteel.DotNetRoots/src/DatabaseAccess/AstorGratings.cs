/*
 * Reads grating data from the gratings database through one shared instance, in three ways. Whole
 * tables read by name are cached per name in a dictionary until ResetCache. The property sheet
 * helpers reread on every call, narrow rows by ClassName, Name or a caller-given key column, and
 * return null on any exception. The Dictionary methods form a cascade: each filters BarGrating
 * joins by the series and every value chosen at the earlier steps, from spacings through thickness
 * and width to cross bars, and returns what was read so far if a read fails.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.Common;
using ASRepository;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	/// <summary>
	/// This is an implementation of a database access class used for read-out of Astor Gratings data
	/// </summary>
	public sealed class AstorGratings : DatabaseAccessBasis
	{
		/// <summary>
		/// Created once at type initialization; Instance is the only access, so dictGratings is
		/// shared by all callers.
		/// </summary>
		private static readonly AstorGratings instance = new AstorGratings();
		private AstorGratings() : base()
		{ }
		public static AstorGratings Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Maps a table name to the DataTable read for it; names whose table did not exist are
		/// never added.
		/// </summary>
		private Dictionary<string, DataTable> dictGratings = new Dictionary<string, DataTable>();

		/// <summary>
		/// Clears the base cache and the per-name tables, so the next getGratingsTable call reads
		/// from the database again.
		/// </summary>
		public override void ResetCache()
		{
			base.ResetCache();
			dictGratings.Clear();
		}

		/// <summary>
		/// Doubles every ']' so a name stays inside the square brackets it is placed between; for
		/// example a]b becomes a]]b. Null is returned unchanged.
		/// </summary>
		private static string EscapeIdentifier(string name)
		{
			return name == null ? name : name.Replace("]", "]]");
		}

		/// <summary>
		/// Returns the cached table, reads and caches an existing one, or returns null when the
		/// table is missing; a missing name is checked again on every call because nothing is
		/// cached for it.
		/// </summary>
		public DataTable getGratingsTable(string tableName)
		{
			DataTable gratings = null;
            // A null tableName throws from the dictionary lookup here, outside any try.
            if (dictGratings.ContainsKey(tableName))
            {
                dictGratings.TryGetValue(tableName, out gratings);
            }
            else if (this.TableExist(tableName))
            {
                gratings = ReadTable(tableName);

                // Cached only after a successful read; if ReadTable throws, nothing is added and
                // the exception reaches the caller.
                dictGratings.Add(tableName, gratings);
            }

			return gratings;
		}

		/// <summary>
		/// The out value is set before the try, so callers get ClassName even when null is
		/// returned; the table is read afresh each time and not put in dictGratings.
		/// </summary>
		public DataTable getGratingTableForPS(string tableName, out string selectedColumnName)
		{
			selectedColumnName = "ClassName";

			try
			{
				string sqlSELECT = "SELECT * FROM [" + EscapeIdentifier(tableName) + "]";
                return ReadTable(tableName, sqlSELECT);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Builds a table with the columns of tableName. For each filter row, in order, it adds the
		/// first row whose ClassName equals that filter row's value at index. Filter rows with no
		/// match are skipped, and repeated values give repeated rows. A null filter or an index out
		/// of range ends in the catch and returns null.
		/// </summary>
		public DataTable getFilteredGratingTableForPS(string tableName, DataTable filter, int index)
		{
			try
			{
				DataTable resultTable = new DataTable();

                string sqlSELECT = "SELECT * FROM [" + EscapeIdentifier(tableName) + "]";
                DataTable dataTable = ReadTable(tableName, sqlSELECT);
				// Clone copies only the columns, so the full read serves as the schema for the
				// rows added below.
				resultTable = dataTable.Clone();

				foreach (DataRow row in filter.Rows)
				{
					string keyValue = row[index].ToString();
					sqlSELECT = "SELECT * FROM [" + EscapeIdentifier(tableName) + "]";
					Dictionary<string, object> whereConditions = new Dictionary<string, object>();
					whereConditions.Add("ClassName", keyValue);
                    dataTable = ReadTable(tableName, sqlSELECT, whereConditions, "", "");
					if (dataTable.Rows.Count > 0)
					{
						// ItemArray copies values by position, which lines up because both reads
						// use SELECT * on the same table.
						resultTable.Rows.Add(dataTable.Rows[0].ItemArray);
					}
				}

				return resultTable;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Does two lookups: the row with the given ClassName in tableName names, in its TableName
		/// column, a second table whose Name and RunName columns are returned. The out names match
		/// those two columns; null means there is no such class row or an exception occurred.
		/// </summary>
		public DataTable getGratingsForPS(string className, string tableName, out string displayColumnName, out string selectedColumnName)
		{
			displayColumnName = "RunName";
			selectedColumnName = "Name";

			try
			{
				string sqlSELECT = "SELECT * FROM [" + EscapeIdentifier(tableName) + "]";
				Dictionary<string, object> whereConditions = new Dictionary<string, object>();
				whereConditions.Add("ClassName", className);
                DataTable dataTable = ReadTable(tableName, sqlSELECT, whereConditions, "", "");
				if (dataTable.Rows.Count > 0)
				{
					// Only the first matching class row is followed.
					string selectedTableName = dataTable.Rows[0]["TableName"].ToString();
					sqlSELECT = string.Format("SELECT [Name],[RunName] FROM [{0}]", EscapeIdentifier(selectedTableName));
                    dataTable = ReadTable(selectedTableName, sqlSELECT);
					return dataTable;
				}
				return null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns a two-column string table, runNameColumn then keyColumnName, with one row per
		/// filter row that finds a match; unmatched rows are skipped. A nonzero masterTableID looks
		/// the key values up in a second table named by the master class row; otherwise they are
		/// looked up in tableName itself. Null is returned on any exception.
		/// </summary>
		public DataTable getSelectionForPSList(DataTable filter, int index, string tableName,
			string keyColumnName, string keyColumnType, string runNameColumn, string masterKeyValue, int masterTableID)
		{
			try
			{
				DataTable resultTable = new DataTable();

				DataColumn runNameColumnDefinition = new DataColumn();
				runNameColumnDefinition.DataType = System.Type.GetType("System.String");
				runNameColumnDefinition.ColumnName = runNameColumn;
				resultTable.Columns.Add(runNameColumnDefinition);

				DataColumn keyColumnNameDefinition = new DataColumn();
				keyColumnNameDefinition.DataType = System.Type.GetType("System.String");
				keyColumnNameDefinition.ColumnName = keyColumnName;
				resultTable.Columns.Add(keyColumnNameDefinition);

				// Example: with masterTableID 3 and masterKeyValue X, the row of tableName whose
				// ClassName is X gives TableName T, and each filter value v is searched as Name =
				// v in T. If no ClassName row is found, the result keeps its columns but has no
				// rows.
				if (masterTableID != 0)
				{
					string sqlSELECT = "SELECT * FROM [" + EscapeIdentifier(tableName) + "]";
					Dictionary<string, object> whereConditions = new Dictionary<string, object>();
					whereConditions.Add("ClassName", masterKeyValue);
                    DataTable dataTable = ReadTable(tableName, sqlSELECT, whereConditions, "", "");
					string selectedTableName = string.Empty;
					if (dataTable.Rows.Count > 0)
					{
						selectedTableName = dataTable.Rows[0]["TableName"].ToString();

						foreach (DataRow row in filter.Rows)
						{
							string keyValue = row[index].ToString();
							// RunName must come before Name because ItemArray fills the result
							// columns by position, runNameColumn first.
							sqlSELECT = "SELECT [RunName], [Name] FROM [" + EscapeIdentifier(selectedTableName) + "]";
							whereConditions = new Dictionary<string, object>();
							whereConditions.Add("Name", keyValue);
							dataTable = ReadTable(selectedTableName, sqlSELECT, whereConditions, "", "");
							if (dataTable.Rows.Count > 0)
							{
								resultTable.Rows.Add(dataTable.Rows[0].ItemArray);
							}
						}
					}
				}
				else
				{
					foreach (DataRow row in filter.Rows)
					{
						string keyValue = row[index].ToString();
						// Uses the same column order as the result table: run name, then key.
						string sqlSELECT = "SELECT [" + EscapeIdentifier(runNameColumn) + "], [" + EscapeIdentifier(keyColumnName) + "] FROM [" + EscapeIdentifier(tableName) + "]";
						Dictionary<string, object> whereConditions = new Dictionary<string, object>();
						whereConditions.Add(keyColumnName, keyValue);
                        DataTable dataTable = ReadTable(tableName, sqlSELECT, whereConditions, "", "");
						if (dataTable.Rows.Count > 0)
						{
							resultTable.Rows.Add(dataTable.Rows[0].ItemArray);
						}
					}
				}

				return resultTable;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Maps StandardName to RunName for every series row. A duplicate StandardName or a value
		/// that is not a string throws inside the loop, and the catch then returns only the pairs
		/// read before it.
		/// </summary>
		public Dictionary<string, string> getSeries()
		{
			Dictionary<string, string> alSeries = new Dictionary<string, string>();

			try
			{
				string sqlSELECT = "SELECT BarGratingSeries.StandardName, BarGratingSeries.RunName FROM BarGratingSeries";

				IDatabase database = DatabaseFactory.CreateDatabase();

				// Each call opens its own connection; the using block disposes it even when the
				// read throws.
				using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
				{
					DbCommand dbCommand = database.CreateCommand(sqlSELECT, dbConnection);
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					while (dbReader.Read())
					{
						alSeries.Add(dbReader.GetString(0), dbReader.GetString(1));
					}


					dbReader.Close();
				}
			}
            catch (Exception) { }
			return alSeries;
		}

		/// <summary>
		/// First step after choosing a series: returns the spacings used by any BarGrating of that
		/// series, keyed by StandardName read as an integer and turned to text, with RunName as the
		/// value. The caller must parse such a key back to int for the later nBearingBarSpacing
		/// arguments.
		/// </summary>
		public Dictionary<string, string> getBearingBarSpacingList(string series)
		{
			Dictionary<string, string> nbsList = new Dictionary<string, string>();

			try
			{
				// The join can list one spacing once per grating; grouping on all four selected
				// columns collapses those repeats. Distance and OwnerText are selected but not put
				// into the result.
				string sqlSELECT = "SELECT BearingBarSpacing.StandardName, BearingBarSpacing.RunName, BearingBarSpacing.Distance, BearingBarSpacing.OwnerText FROM BearingBarSpacing " +
										  "INNER JOIN BarGrating ON BearingBarSpacing.StandardName = BarGrating.BearingBarSpacing " +
										  "WHERE (BarGrating.SeriesName=@series)\r\n" +
										  "GROUP BY BearingBarSpacing.StandardName, BearingBarSpacing.RunName, BearingBarSpacing.Distance, BearingBarSpacing.OwnerText " +
										  "ORDER BY BearingBarSpacing.RunName";

				IDatabase database = DatabaseFactory.CreateDatabase();

				using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
				{
					DbCommand dbCommand = database.CreateCommand(sqlSELECT, dbConnection);

					// a series is determinent for selection
					DbParameter dbParameter0 = dbCommand.CreateParameter();
					dbParameter0.ParameterName = "@series";
					dbParameter0.Value = series;
					dbCommand.Parameters.Add(dbParameter0);

					// read
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					while (dbReader.Read())
					{
						// GetInt32 throws if StandardName is not stored as an integer, leaving the
						// dictionary with the rows read so far.
						nbsList.Add(dbReader.GetInt32(0).ToString(), dbReader.GetString(1));
					}

					dbReader.Close();
				}
			}
			catch (Exception) { }

			return nbsList;
		}

		/// <summary>
		/// Returns the cross bar spacings for gratings with the given series and bearing bar
		/// spacing, keyed the same integer-as-text way, so the key again feeds an int argument in
		/// the next steps.
		/// </summary>
		public Dictionary<string, string> getCrossBarSpacingList(string series, int nBearingBarSpacing)
		{
			Dictionary<string, string> ncsList = new Dictionary<string, string>();

			try
			{
				string sqlSELECT = "SELECT CrossBarSpacing.StandardName, CrossBarSpacing.RunName, CrossBarSpacing.Distance, CrossBarSpacing.OwnerText FROM CrossBarSpacing" +
									" INNER JOIN BarGrating ON CrossBarSpacing.StandardName=BarGrating.CrossBarSpacing \r\n" +
									" WHERE (BarGrating.SeriesName=@series AND BarGrating.BearingBarSpacing=@nBearingBarSpacing) \r\n" +
									" GROUP BY CrossBarSpacing.StandardName, CrossBarSpacing.RunName, CrossBarSpacing.Distance, CrossBarSpacing.OwnerText \r\n" +
									" ORDER BY CrossBarSpacing.RunName";

				IDatabase database = DatabaseFactory.CreateDatabase();

				using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
				{
					DbCommand dbCommand = database.CreateCommand(sqlSELECT, dbConnection);

					// a series is determinent for selection
					DbParameter dbParameter0 = dbCommand.CreateParameter();
					dbParameter0.ParameterName = "@series";
					dbParameter0.Value = series;
					dbCommand.Parameters.Add(dbParameter0);

					// a bearing bar spacing is determinent for selection
					DbParameter dbParameter1 = dbCommand.CreateParameter();
					dbParameter1.ParameterName = "@nBearingBarSpacing";
					dbParameter1.Value = nBearingBarSpacing;
					dbCommand.Parameters.Add(dbParameter1);

					// read
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					while (dbReader.Read())
					{
						ncsList.Add(dbReader.GetInt32(0).ToString(), dbReader.GetString(1));
					}

					dbReader.Close();
				}
			}
			catch (Exception) { }

			return ncsList;
		}

		/// <summary>
		/// Returns the thickness options for the series and both spacings. Unlike the spacings, the
		/// key is StandardName read as text, and that text is the strThickness argument the next
		/// two methods compare with BearingBarThicknessName.
		/// </summary>
		public Dictionary<string, string> getBearingBarThicknessList(string series, int nBearingBarSpacing, int nCrossBarSpacing)
		{
			Dictionary<string, string> bbtList = new Dictionary<string, string>();

			try
			{
				string sqlSELECT = "SELECT BearingBarThickness.StandardName, BearingBarThickness.GratingThickness, BearingBarThickness.BarThickness, BearingBarThickness.RunName, BearingBarThickness.OwnerText FROM BearingBarThickness " +
					" INNER JOIN BarGrating ON BearingBarThickness.StandardName=BarGrating.BearingBarThicknessName \r\n" +
					" WHERE (BarGrating.SeriesName=@series AND BarGrating.BearingBarSpacing=@nBearingBarSpacing AND BarGrating.CrossBarSpacing=@nCrossBarSpacing )\r\n" +
					" GROUP BY BearingBarThickness.StandardName, BearingBarThickness.GratingThickness, BearingBarThickness.BarThickness, BearingBarThickness.RunName, BearingBarThickness.OwnerText \r\n" +
					" ORDER BY BearingBarThickness.RunName";

				IDatabase database = DatabaseFactory.CreateDatabase();

				using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
				{
					DbCommand dbCommand = database.CreateCommand(sqlSELECT, dbConnection);

					// a series is determinent for selection
					DbParameter dbParameter0 = dbCommand.CreateParameter();
					dbParameter0.ParameterName = "@series";
					dbParameter0.Value = series;
					dbCommand.Parameters.Add(dbParameter0);

					// a bearing bar spacing is determinent for selection
					DbParameter dbParameter1 = dbCommand.CreateParameter();
					dbParameter1.ParameterName = "@nBearingBarSpacing";
					dbParameter1.Value = nBearingBarSpacing;
					dbCommand.Parameters.Add(dbParameter1);

					// a cross bar spacing is determinent for selection
					DbParameter dbParameter2 = dbCommand.CreateParameter();
					dbParameter2.ParameterName = "@nCrossBarSpacing";
					dbParameter2.Value = nCrossBarSpacing;
					dbCommand.Parameters.Add(dbParameter2);

					// read
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					while (dbReader.Read())
					{
						// Column 3 is RunName in the select list (StandardName, GratingThickness,
						// BarThickness, RunName, OwnerText), so the value is the run name, not the
						// grating thickness.
						bbtList.Add(dbReader.GetString(0), dbReader.GetString(3));
					}

					dbReader.Close();
				}
			}
			catch (Exception) { }

			return bbtList;
		}

		/// <summary>
		/// Returns the width options narrowed by series, both spacings and the thickness key; the
		/// StandardName key is what getCrossBarList expects as strWidth.
		/// </summary>
		public Dictionary<string, string> getBearingBarWidthList(string series, int nBearingBarSpacing, int nCrossBarSpacing, string strThickness)
		{
			Dictionary<string, string> bbwList = new Dictionary<string, string>();

			try
			{
				string sqlSELECT = "SELECT BearingBarWidth.StandardName, BearingBarWidth.RunName, BearingBarWidth.BarQuantity, BearingBarWidth.OwnerText FROM BearingBarWidth " +
									" INNER JOIN BarGrating ON BearingBarWidth.StandardName=BarGrating.BearingBarWidthName \r\n" +
									" WHERE (BarGrating.SeriesName=@series AND BarGrating.BearingBarSpacing=@nBearingBarSpacing AND BarGrating.CrossBarSpacing=@nCrossBarSpacing AND BarGrating.BearingBarThicknessName=@strThickness)\r\n" +
									" GROUP BY BearingBarWidth.StandardName, BearingBarWidth.RunName, BearingBarWidth.BarQuantity, BearingBarWidth.OwnerText \r\n" +
									" ORDER BY BearingBarWidth.RunName";

				IDatabase database = DatabaseFactory.CreateDatabase();

				using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
				{
					DbCommand dbCommand = database.CreateCommand(sqlSELECT, dbConnection);

					// a series is determinent for selection
					DbParameter dbParameter0 = dbCommand.CreateParameter();
					dbParameter0.ParameterName = "@series";
					dbParameter0.Value = series;
					dbCommand.Parameters.Add(dbParameter0);

					// a bearing bar spacing is determinent for selection
					DbParameter dbParameter1 = dbCommand.CreateParameter();
					dbParameter1.ParameterName = "@nBearingBarSpacing";
					dbParameter1.Value = nBearingBarSpacing;
					dbCommand.Parameters.Add(dbParameter1);

					// a cross bar spacing is determinent for selection
					DbParameter dbParameter2 = dbCommand.CreateParameter();
					dbParameter2.ParameterName = "@nCrossBarSpacing";
					dbParameter2.Value = nCrossBarSpacing;
					dbCommand.Parameters.Add(dbParameter2);

					// a bearing bar thickness is determinent for selection
					DbParameter dbParameter3 = dbCommand.CreateParameter();
					dbParameter3.ParameterName = "@strThickness";
					dbParameter3.Value = strThickness;
					dbCommand.Parameters.Add(dbParameter3);

					// read
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					while (dbReader.Read())
					{
						bbwList.Add(dbReader.GetString(0), dbReader.GetString(1));
					}

					dbReader.Close();
				}
			}
			catch (Exception) { }

			return bbwList;
		}


		/// <summary>
		/// Last step of the cascade: returns the cross bars of the gratings matching all five
		/// earlier choices, mapped from StandardName to RunName.
		/// </summary>
		public Dictionary<string, string> getCrossBarList(string series, int nBearingBarSpacing, int nCrossBarSpacing, string strThickness, string strWidth)
		{
			Dictionary<string, string> cbList = new Dictionary<string, string>();

			try
			{
				string sqlSELECT = "SELECT CrossBar.StandardName, CrossBar.RunName, CrossBar.BarThickness, CrossBar.OwnerText FROM CrossBar " +
									" INNER JOIN BarGrating ON CrossBar.StandardName=BarGrating.CrossBarName \r\n" +
									" WHERE (BarGrating.SeriesName=@series AND BarGrating.BearingBarSpacing=@nBearingBarSpacing AND BarGrating.CrossBarSpacing=@nCrossBarSpacing AND BarGrating.BearingBarThicknessName=@strThickness AND BarGrating.BearingBarWidthName=@strWidth ) \r\n" +
									" GROUP BY CrossBar.StandardName, CrossBar.RunName, CrossBar.BarThickness, CrossBar.OwnerText \r\n" +
									" ORDER BY CrossBar.RunName";

				IDatabase database = DatabaseFactory.CreateDatabase();

				using (DbConnection dbConnection = database.CreateConnection(GetDatabase()))
				{
					DbCommand dbCommand = database.CreateCommand(sqlSELECT, dbConnection);

					// a series is determinent for selection
					DbParameter dbParameter = dbCommand.CreateParameter();
					dbParameter.ParameterName = "@series";
					dbParameter.Value = series;
					dbCommand.Parameters.Add(dbParameter);

					// a bearing bar spacing is determinent for selection
					DbParameter dbParameter1 = dbCommand.CreateParameter();
					dbParameter1.ParameterName = "@nBearingBarSpacing";
					dbParameter1.Value = nBearingBarSpacing;
					dbCommand.Parameters.Add(dbParameter1);

					// a cross bar spacing is determinent for selection
					DbParameter dbParameter2 = dbCommand.CreateParameter();
					dbParameter2.ParameterName = "@nCrossBarSpacing";
					dbParameter2.Value = nCrossBarSpacing;
					dbCommand.Parameters.Add(dbParameter2);

					// a bearing bar thickness is determinent for selection
					DbParameter dbParameter3 = dbCommand.CreateParameter();
					dbParameter3.ParameterName = "@strThickness";
					dbParameter3.Value = strThickness;
					dbCommand.Parameters.Add(dbParameter3);

					// a bearing bar width is determinent for selection
					DbParameter dbParameter4 = dbCommand.CreateParameter();
					dbParameter4.ParameterName = "@strWidth";
					dbParameter4.Value = strWidth;
					dbCommand.Parameters.Add(dbParameter4);

					// read
					dbConnection.Open();
					DbDataReader dbReader = dbCommand.ExecuteReader();

					while (dbReader.Read())
					{
						cbList.Add(dbReader.GetString(0), dbReader.GetString(1));
					}

					dbReader.Close();
				}
			}
			catch (Exception) { }

			return cbList;
		}

		/// <summary>
		/// The direct connections in this class reach the gratings database through this value via
		/// GetDatabase().
		/// </summary>
		public override eDatabase GetDatabase()
		{
			return eDatabase.AstorGratings;
		}
	}
}
