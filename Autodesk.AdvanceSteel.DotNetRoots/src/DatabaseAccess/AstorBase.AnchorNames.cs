/*
 * Reads and writes the anchor tables behind GetDatabase: standards, classes, names and
 * definitions, plus the connector relation and material tables. Each reader opens its own
 * connection through the database factory and fills a DataTable with the source schema and rows,
 * so callers get typed columns and the source primary key. Anchor names follow an edit-then-save
 * cycle: load the table, take fresh IDs from GetAnchorsNameNextID, fill rows with
 * CreateAnchorsNameRow, then push every pending change with SaveAnchorsNameTable. Definitions go
 * through a display copy whose lengths and weight are unit-formatted strings, and
 * ConvertAnchorDefinitionTableRows carries edits made on that copy back into the raw table.
 */
using System.Collections.Generic;
using System.Data;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	public sealed partial class AstorBase : DatabaseAccessBasis
	{
		/// <summary>
		/// Sets RunName on every AnchorsStandard row whose Key matches, then writes those rows
		/// back. It returns false only when that write fails; a failure while connecting or filling
		/// is not caught and reaches the caller. If no row matches, nothing is written and the
		/// result is true.
		/// </summary>
		public bool RenameAnchorFromStandard(string key, string newName)
		{
			bool renameOk = true;
			var db = ASRepository.DatabaseFactory.CreateDatabase();
			// The connection is not opened here; the adapter's Fill and Update open a closed
			// connection themselves and close it again afterwards.
			using (var connection = db.CreateConnection(GetDatabase()))
			{
				DataTable data = new DataTable("AnchorsStandard");
				string selectQuery = "SELECT * FROM AnchorsStandard";
				using (var da = db.CreateDataAdapter())
				{
					da.SelectCommand = db.CreateCommand(selectQuery, connection);
					// A command builder attached to the adapter supplies the INSERT, UPDATE and
					// DELETE commands that Update needs, derived from the SELECT. The bracket
					// quotes wrap table and column names in that generated SQL.
					var cb = db.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					// FillSchema loads column types and the primary key before Fill. The command
					// builder needs that key to build UPDATE statements that locate rows.
					da.FillSchema(data, SchemaType.Source);
					da.Fill(data);

					// The whole table is read first and the Key match is done in memory, as quoted
					// text in a DataTable filter expression.
					DataRow[] rows = data.Select("Key = '" + EscapeFilterValue(key) + "'");

					foreach (var row in rows)
						row["RunName"] = newName;

					try
					{
						// Only rows in the ModifiedCurrent state, that is the renamed ones, are
						// handed to the adapter.
						da.Update(data.Select(null, null, DataViewRowState.ModifiedCurrent));
					}
					catch
					{
						renameOk = false;
					}
				}
			}
			return renameOk;
		}

		/// <summary>
		/// Sets the Standard column on a row the caller holds; nothing reaches the database here.
		/// </summary>
		public void ModifyAnchorStandard(DataRow newRow, string standard)
		{
			newRow["Standard"] = standard;
		}

		/// <summary>
		/// Both column names are assigned before the query runs, so the caller receives them even
		/// when the read throws and the method returns null.
		/// </summary>
		public DataTable getAnchorClasses(out string keyColName, out string displayColName)
		{
			keyColName = "ID";
			displayColName = "RunName";
			try
			{
				string selectsql = "SELECT * FROM [AnchorsClass]";
				return ReadTable("AnchorsClass", selectsql);
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the whole AnchorsName table with its source schema, detached from the
		/// connection. Edits to it stay in memory until SaveAnchorsNameTable sends them.
		/// </summary>
		public DataTable GetAnchorsNameTable()
		{
			DataTable data = new DataTable("AnchorsName");
			var db = ASRepository.DatabaseFactory.CreateDatabase();
			using (var connection = db.CreateConnection(GetDatabase()))
			{
				string selectQuery = "SELECT * FROM AnchorsName";
				using (var da = db.CreateDataAdapter())
				{
					da.SelectCommand = db.CreateCommand(selectQuery, connection);
					var cb = db.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(data, SchemaType.Source);
					da.Fill(data);
				}
			}
			return data;
		}

		/// <summary>
		/// Same read pattern as GetAnchorsNameTable, applied to the ConnectorRelations table.
		/// </summary>
		public DataTable GetConnectorRelationsTable()
		{
			DataTable data = new DataTable("ConnectorRelations");
			var db = ASRepository.DatabaseFactory.CreateDatabase();
			using (var connection = db.CreateConnection(GetDatabase()))
			{
				string selectQuery = "SELECT * FROM ConnectorRelations";
				using (var da = db.CreateDataAdapter())
				{
					da.SelectCommand = db.CreateCommand(selectQuery, connection);
					var cb = db.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(data, SchemaType.Source);
					da.Fill(data);
				}
			}
			return data;
		}

		/// <summary>
		/// Same read pattern as GetAnchorsNameTable, applied to the ConnectorMaterial table.
		/// </summary>
		public DataTable GetConnectorMaterialTable()
		{
			DataTable data = new DataTable("ConnectorMaterial");
			var db = ASRepository.DatabaseFactory.CreateDatabase();
			using (var connection = db.CreateConnection(GetDatabase()))
			{
				string selectQuery = "SELECT * FROM ConnectorMaterial";
				using (var da = db.CreateDataAdapter())
				{
					da.SelectCommand = db.CreateCommand(selectQuery, connection);
					var cb = db.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(data, SchemaType.Source);
					da.Fill(data);
				}
			}
			return data;
		}

		/// <summary>
		/// Returns null when Name is empty or when the read throws. Otherwise Standard is always
		/// passed to ReadTable as a column/value pair, and grade, diameter and set name are added
		/// only when set. For example, Name "A", Grade "", Diameter 0 and SetName "S" give just the
		/// pairs Standard and SetName.
		/// </summary>
		public DataTable GetAnchorsNameRows(string Name, string Grade, double Diameter, string SetName)
		{
			try
			{
				if (Name != "")
				{
					string selectsql = "SELECT * FROM [AnchorsName]";
					Dictionary<string, object> parameters = new Dictionary<string, object>();
					parameters.Add("Standard", Name);
					if (Grade != "")
						parameters.Add("MaterialKey", Grade);
					if (Diameter > 0.0)
						parameters.Add("Diameter", Diameter);
					if (SetName != "")
						parameters.Add("SetName", SetName);
					return ReadTable("AnchorsName", selectsql, parameters, "", "");
				}
				return null;
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Starts from the ODBC_NewKeyValueStart setting and counts up until no row in tb has that
		/// ID. With a start of 1000 and rows 1000 and 1001 present, the result is 1002. Each step
		/// runs one Select over the whole table.
		/// </summary>
		public int GetAnchorsNameNextID(DataTable tb)
		{
			int newID = 0;

			newID = AstorSettings.Instance.GetDefaultInt("ODBC_NewKeyValueStart");

			string sFilter = "ID = ";
			// Select with a plain filter sees current rows only. So the ID of a row deleted in tb
			// but not yet saved can be handed out again, which is why SaveAnchorsNameTable sends
			// deletions before additions.
			while (tb.Select(sFilter + newID.ToString()).Length > 0)
			{
				newID++;
			}

			return newID;
		}

		/// <summary>
		/// Convert.ToInt32 throws when the ID cell is DBNull, for example on a new row whose ID was
		/// never set.
		/// </summary>
		public int GetAnchorsNameCurrentID(DataRow row)
		{
			return System.Convert.ToInt32(row["ID"]);
		}

		public void ModifyAnchorNameID(DataRow row, int id)
		{
			row["ID"] = id;
		}

		/// <summary>
		/// Fills every column of a caller-supplied row without adding it to any table. All six item
		/// slots are written whatever numItems says; type goes into ClassID and author into
		/// OwnerText.
		/// </summary>
		public void CreateAnchorsNameRow(DataRow newRow, int id, string standard, string material, double diameter, bool explodable, int numItems, string source, int type, string setName, string din1, double diam1, string mat1, int pos1, string din2, double diam2, string mat2, int pos2, string din3, double diam3, string mat3, int pos3, string din4, double diam4, string mat4, int pos4, string din5, double diam5, string mat5, int pos5, string din6, double diam6, string mat6, int pos6, string author)
		{
			newRow["ID"] = id;
			newRow["Standard"] = standard;
			newRow["ClassID"] = type;
			newRow["MaterialKey"] = material;
			newRow["Source"] = source;
			newRow["Diameter"] = diameter;
			newRow["Explodable"] = explodable;
			newRow["SetName"] = setName;
			newRow["NumItems"] = numItems;

			newRow["DIN1"] = din1;
			newRow["Diameter1"] = diam1;
			newRow["Material1"] = mat1;
			newRow["Position1"] = pos1;

			newRow["DIN2"] = din2;
			newRow["Diameter2"] = diam2;
			newRow["Material2"] = mat2;
			newRow["Position2"] = pos2;

			newRow["DIN3"] = din3;
			newRow["Diameter3"] = diam3;
			newRow["Material3"] = mat3;
			newRow["Position3"] = pos3;

			newRow["DIN4"] = din4;
			newRow["Diameter4"] = diam4;
			newRow["Material4"] = mat4;
			newRow["Position4"] = pos4;

			newRow["DIN5"] = din5;
			newRow["Diameter5"] = diam5;
			newRow["Material5"] = mat5;
			newRow["Position5"] = pos5;

			newRow["DIN6"] = din6;
			newRow["Diameter6"] = diam6;
			newRow["Material6"] = mat6;
			newRow["Position6"] = pos6;

			newRow["OwnerText"] = author;
		}

		/// <summary>
		/// Diameter is left out of the filter only when it is exactly -1, unlike
		/// GetAnchorsNameRows, which leaves it out for any value of 0 or less. Values are placed
		/// inside quotes with any apostrophe doubled.
		/// </summary>
		public string GetAnchorsNameFilterCriteria(string standard, string material, double diameter, string setName)
		{
			// Standard is always part of the filter; the other parts are appended with AND only
			// when given.
			string sFilter = $"Standard = '{EscapeFilterValue(standard)}'";
			if (material != "")
				sFilter += $" AND MaterialKey = '{EscapeFilterValue(material)}'";
			if (diameter != -1)
				sFilter += $" AND Diameter = {diameter.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
			if (setName != "")
				sFilter += $" AND SetName = '{EscapeFilterValue(setName)}'";
			return sFilter;
		}

		/// <summary>
		/// Reads the header columns of an AnchorsName row, then only as many item slots as NumItems
		/// gives. With NumItems 2, items 1 and 2 are read and 3 to 6 keep their defaults; 0 or less
		/// reads none, and anything above 6 reads all six. Convert throws on DBNull in any column
		/// it reads.
		/// </summary>
		public void GetAnchorsNameRowValues(DataRow row, out int id, out string standard, out string material, out double diameter, out bool explodable, out int numItems, out string source, out int type, out string setName, out string din1, out double diam1, out string mat1, out int pos1, out string din2, out double diam2, out string mat2, out int pos2, out string din3, out double diam3, out string mat3, out int pos3, out string din4, out double diam4, out string mat4, out int pos4, out string din5, out double diam5, out string mat5, out int pos5, out string din6, out double diam6, out string mat6, out int pos6)
		{
			standard = row["Standard"].ToString();
			type = System.Convert.ToInt32(row["ClassID"]);
			material = row["MaterialKey"].ToString();
			source = row["Source"].ToString();
			setName = row["SetName"].ToString();
			diameter = System.Convert.ToDouble(row["Diameter"]);
			explodable = System.Convert.ToBoolean(row["Explodable"]);
			numItems = System.Convert.ToInt32(row["NumItems"]);
			id = System.Convert.ToInt32(row["ID"]);

			// Every out parameter must be assigned before returning, so all slots get defaults
			// first and the blocks below overwrite only those in use.
			din1 = "";
			diam1 = 0.0;
			mat1 = "";
			pos1 = 0;
			din2 = "";
			diam2 = 0.0;
			mat2 = "";
			pos2 = 0;
			din3 = "";
			diam3 = 0.0;
			mat3 = "";
			pos3 = 0;
			din4 = "";
			diam4 = 0.0;
			mat4 = "";
			pos4 = 0;
			din5 = "";
			diam5 = 0.0;
			mat5 = "";
			pos5 = 0;
			din6 = "";
			diam6 = 0.0;
			mat6 = "";
			pos6 = 0;

			if (numItems > 0)
			{
				din1 = row["DIN1"].ToString();
				diam1 = System.Convert.ToDouble(row["Diameter1"]);
				mat1 = row["Material1"].ToString();
				pos1 = System.Convert.ToInt32(row["Position1"]);
			}
			if (numItems > 1)
			{
				din2 = row["DIN2"].ToString();
				diam2 = System.Convert.ToDouble(row["Diameter2"]);
				mat2 = row["Material2"].ToString();
				pos2 = System.Convert.ToInt32(row["Position2"]);
			}
			if (numItems > 2)
			{
				din3 = row["DIN3"].ToString();
				diam3 = System.Convert.ToDouble(row["Diameter3"]);
				mat3 = row["Material3"].ToString();
				pos3 = System.Convert.ToInt32(row["Position3"]);
			}
			if (numItems > 3)
			{
				din4 = row["DIN4"].ToString();
				diam4 = System.Convert.ToDouble(row["Diameter4"]);
				mat4 = row["Material4"].ToString();
				pos4 = System.Convert.ToInt32(row["Position4"]);
			}
			if (numItems > 4)
			{
				din5 = row["DIN5"].ToString();
				diam5 = System.Convert.ToDouble(row["Diameter5"]);
				mat5 = row["Material5"].ToString();
				pos5 = System.Convert.ToInt32(row["Position5"]);
			}
			if (numItems > 5)
			{
				din6 = row["DIN6"].ToString();
				diam6 = System.Convert.ToDouble(row["Diameter6"]);
				mat6 = row["Material6"].ToString();
				pos6 = System.Convert.ToInt32(row["Position6"]);
			}
		}

		/// <summary>
		/// Returns the three values unchanged, in the fixed order standard, material, diameter.
		/// </summary>
		public object[] CreateFindParameters4AnchorsName(string Standard, string Material, double Diameter)
		{
			return new object[] { Standard, Material, Diameter };
		}

		/// <summary>
		/// Unlike GetAnchorsNameFilterCriteria, no part is optional here: all three conditions are
		/// always joined with AND, and the diameter is formatted with the invariant culture.
		/// </summary>
		public string CreateSearchParameters4AnchorsName(string Standard, string Material, double Diameter)
		{
			string selectsql = $"Standard = '{EscapeFilterValue(Standard)}' AND Material = '{EscapeFilterValue(Material)}' AND Diameter = {Diameter.ToString(System.Globalization.CultureInfo.InvariantCulture)}";
			return selectsql;
		}

		public string CreateSearchParameters4AnchorsID(int ID)
		{
			// Produces a single-ID filter expression such as "ID = 42".
			string selectsql = $"ID = {ID}";
			return selectsql;
		}

		/// <summary>
		/// Writes the pending changes of newTable to AnchorsName through builder-generated
		/// commands. The table is expected to carry the AnchorsName columns, as returned by
		/// GetAnchorsNameTable.
		/// </summary>
		public void SaveAnchorsNameTable(DataTable newTable)
		{
			var db = ASRepository.DatabaseFactory.CreateDatabase();
			using (var connection = db.CreateConnection(GetDatabase()))
			{
				// Any failure during the update is passed on to the caller, so a failed or partly
				// applied save is reported.
				try
				{
					string sql = "SELECT * FROM AnchorsName";
					using (var da = db.CreateDataAdapter())
					{
						da.SelectCommand = db.CreateCommand(sql, connection);
						var cb = db.CreateCommandBuilder(da);
						cb.QuotePrefix = "[";
						cb.QuoteSuffix = "]";

						// Deletions go out first, then edits, then insertions, so an added row
						// reusing the ID of a deleted row is inserted only after that row is gone.
						// The adapter accepts each row it sends successfully, so no row is sent
						// twice across these three calls.
						da.Update(newTable.Select(null, null, DataViewRowState.Deleted));
						da.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
						da.Update(newTable.Select(null, null, DataViewRowState.Added));

					}
				}
				catch (System.Exception)
				{
					throw;
				}
			}

		}

		/// <summary>
		/// Reads the raw AnchorsDefinition table; GetConvertedAnchorsDefinitionTable builds its
		/// display copy from this result.
		/// </summary>
		public DataTable GetAnchorsDefinitionTable()
		{
			DataTable data = new DataTable("AnchorsDefinition");
			var db = ASRepository.DatabaseFactory.CreateDatabase();
			using (var connection = db.CreateConnection(GetDatabase()))
			{
				string selectQuery = "SELECT * FROM AnchorsDefinition";
				using (var da = db.CreateDataAdapter())
				{
					da.SelectCommand = db.CreateCommand(selectQuery, connection);
					var cb = db.CreateCommandBuilder(da);
					cb.QuotePrefix = "[";
					cb.QuoteSuffix = "]";
					da.FillSchema(data, SchemaType.Source);
					da.Fill(data);
				}
			}
			return data;
		}

		/// <summary>
		/// Gathers the AnchorsDefinition rows of every anchor in tbAncNames into one table, making
		/// one ReadTable call per name row with that row's ID as AnchorID. An empty tbAncNames
		/// gives null, not an empty table.
		/// </summary>
		public DataTable GetAnchorsDefRows(DataTable tbAncNames)
		{
			if (tbAncNames.Rows.Count > 0)
			{
				DataTable data = new DataTable("AnchorsDefinition");
				var db = ASRepository.DatabaseFactory.CreateDatabase();
				using (var connection = db.CreateConnection(GetDatabase()))
				{
					string selectQuery = "SELECT * FROM AnchorsDefinition";
					using (var da = db.CreateDataAdapter())
					{
						da.SelectCommand = db.CreateCommand(selectQuery, connection);
						var cb = db.CreateCommandBuilder(da);
						cb.QuotePrefix = "[";
						cb.QuoteSuffix = "]";
						// Only the schema is loaded here, so data starts with the
						// AnchorsDefinition columns and primary key but no rows.
						da.FillSchema(data, SchemaType.Source);

					}
				}

				foreach (DataRow row in tbAncNames.Rows)
				{
					string selectsql = "SELECT * FROM [AnchorsDefinition]";
					Dictionary<string, object> parameters = new Dictionary<string, object>();
					parameters.Add("AnchorID", System.Convert.ToInt32(row["ID"]));
					DataTable newTable = ReadTable("AnchorsDefinition", selectsql, parameters, "", "");
					foreach (DataRow row2 in newTable.Rows)
					{
						// A copied row that cannot be added, for example one whose key is already
						// in data, is skipped without notice.
						try
						{
							DataRow newRow = data.NewRow();
							// ItemArray copies values by position, so the column order ReadTable
							// returns has to match the schema loaded above.
							newRow.ItemArray = row2.ItemArray;
							data.Rows.Add(newRow);
						}
						catch (System.Exception)
						{
						}
					}
				}
				return data;
			}
			return null;
		}

		/// <summary>
		/// Reads the definitions of one anchor by AnchorID, passing the key as given; any exception
		/// gives null.
		/// </summary>
		public DataTable GetAnchorDefinitions(string AnchorKey)
		{
			try
			{
				string selectsql = "SELECT * FROM [AnchorsDefinition]";
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("AnchorID", AnchorKey);
				return ReadTable("AnchorsDefinition", selectsql, parameters, "", "");
			}
			catch (System.Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Builds the display table used by the conversions below. ID, AnchorID and
		/// NumberOfHeadEdges stay Int32, while PartName, OwnerText and every length, distance,
		/// radius and weight column are strings, so they can hold text formatted for a unit set.
		/// The table has no primary key.
		/// </summary>
		private DataTable CreateConvertedAnchorsDefinitionTable()
		{
			DataTable newTable = new DataTable();
			DataColumn column = new DataColumn();

			column.DataType = System.Type.GetType("System.Int32");
			column.ColumnName = "ID";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.Int32");
			column.ColumnName = "AnchorID";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Length";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "ThreadLength";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "TopDistance";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "DistanceF";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "DistanceE";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "DistanceA";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "DistanceO";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "DistanceC";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "BottomDistance";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "HeadHeight";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "HeadDiameter";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.Int32");
			column.ColumnName = "NumberOfHeadEdges";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "PartName";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "OwnerText";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "HookRadius";
			newTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.ColumnName = "Weight";
			newTable.Columns.Add(column);

			return newTable;
		}

		/// <summary>
		/// Copies the raw definitions into the display table, formatting each measurement through
		/// the distance unit of unitSet and the weight through its weight unit. A DBNull cell gives
		/// "" from ToString, so empty values are skipped and stay DBNull in the copy.
		/// </summary>
		public DataTable GetConvertedAnchorsDefinitionTable(Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet unitSet)
		{
			DataTable origTable = GetAnchorsDefinitionTable();
			DataTable convertedTable = CreateConvertedAnchorsDefinitionTable();

			foreach (DataRow row in origTable.Rows)
			{
				DataRow newRow = convertedTable.NewRow();
				newRow["ID"] = row["ID"];
				newRow["AnchorID"] = row["AnchorID"];
				newRow["NumberOfHeadEdges"] = row["NumberOfHeadEdges"];
				newRow["PartName"] = row["PartName"];
				newRow["OwnerText"] = row["OwnerText"];

				if (row["Length"].ToString() != "")
					newRow["Length"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["Length"]), false, false, false, false, ' ', false);

				if (row["ThreadLength"].ToString() != "")
					newRow["ThreadLength"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["ThreadLength"]), false, false, false, false, ' ', false);

				if (row["TopDistance"].ToString() != "")
					newRow["TopDistance"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["TopDistance"]), false, false, false, false, ' ', false);

				if (row["DistanceF"].ToString() != "")
					newRow["DistanceF"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["DistanceF"]), false, false, false, false, ' ', false);

				if (row["DistanceE"].ToString() != "")
					newRow["DistanceE"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["DistanceE"]), false, false, false, false, ' ', false);

				if (row["DistanceA"].ToString() != "")
					newRow["DistanceA"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["DistanceA"]), false, false, false, false, ' ', false);

				if (row["DistanceO"].ToString() != "")
					newRow["DistanceO"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["DistanceO"]), false, false, false, false, ' ', false);

				if (row["DistanceC"].ToString() != "")
					newRow["DistanceC"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["DistanceC"]), false, false, false, false, ' ', false);

				if (row["BottomDistance"].ToString() != "")
					newRow["BottomDistance"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["BottomDistance"]), false, false, false, false, ' ', false);

				if (row["HeadHeight"].ToString() != "")
					newRow["HeadHeight"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["HeadHeight"]), false, false, false, false, ' ', false);

				if (row["HeadDiameter"].ToString() != "")
					newRow["HeadDiameter"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["HeadDiameter"]), false, false, false, false, ' ', false);

				if (row["HookRadius"].ToString() != "")
					newRow["HookRadius"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDisplayString(System.Convert.ToDouble(row["HookRadius"]), false, false, false, false, ' ', false);

				// The stored weight is scaled by 1000 before formatting, so 0.25 is formatted as
				// 250; ConvertAnchorDefinitionRow divides by 1000 on the way back.
				if (row["Weight"].ToString() != "")
					newRow["Weight"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kWeight).GetDisplayString(System.Convert.ToDouble(row["Weight"]) * 1000, false, false, false, false, ' ', false);

				convertedTable.Rows.Add(newRow);
			}
			// Accepting changes marks every copied row Unchanged, so later edits show up as
			// Modified, Added or Deleted for ConvertAnchorDefinitionTableRows.
			convertedTable.AcceptChanges();

			return convertedTable;
		}

		/// <summary>
		/// Carries edits made on a display table from GetConvertedAnchorsDefinitionTable back into
		/// origTable, matching rows by ID and choosing the action by row state. Unchanged rows are
		/// passed over, and origTable only gains pending changes; nothing is written to the
		/// database here.
		/// </summary>
		public void ConvertAnchorDefinitionTableRows(DataTable convTable, DataTable origTable, Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet unitSet)
		{
			foreach (DataRow row in convTable.Rows)
			{
				if (row.RowState == DataRowState.Deleted)
				{
					// A deleted row's current values cannot be read, so its changes are rejected
					// to get at the ID, and the row is deleted again afterwards. The matching raw
					// row, if one exists, is marked deleted.
					row.RejectChanges();
					int id = System.Convert.ToInt32(row["ID"]);
					string sFilter = "ID = " + id.ToString();
					DataRow[] rows = origTable.Select(sFilter);
					if (rows.Length > 0)
					{
						rows[0].Delete();
					}
					row.Delete();
				}
				else if (row.RowState == DataRowState.Modified)
				{
					int id = System.Convert.ToInt32(row["ID"]);
					string sFilter = "ID = " + id.ToString();
					DataRow[] rows = origTable.Select(sFilter);
					if (rows.Length > 0)
					{
						DataRow origRow = rows[0];
						ConvertAnchorDefinitionRow(row, origRow, unitSet);
					}
					else
					{
						// An edited row with no raw counterpart of the same ID is added to
						// origTable as a new row.
						DataRow origRow = origTable.NewRow();
						ConvertAnchorDefinitionRow(row, origRow, unitSet);
						origTable.Rows.Add(origRow);
					}
				}
				else if (row.RowState == DataRowState.Added)
				{
					// Added rows with an empty Length are not copied. The rest get an ID from
					// GetAnchorsDefinitionNextID when theirs is empty or -1, and are then added to
					// origTable.
					if (row["Length"].ToString() != "")
					{
						string id = row["ID"].ToString();
						if (id == "" || id == "-1")
							row["ID"] = GetAnchorsDefinitionNextID(origTable);

						DataRow origRow = origTable.NewRow();
						ConvertAnchorDefinitionRow(row, origRow, unitSet);
						origTable.Rows.Add(origRow);
					}
				}
			}
		}

		/// <summary>
		/// Copies the identity and text columns as they are, then parses each non-empty display
		/// string back to a double with the matching unit of unitSet. An empty string leaves
		/// origRow's value as it was, which is DBNull on a fresh row.
		/// </summary>
		private void ConvertAnchorDefinitionRow(DataRow convRow, DataRow origRow, Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet unitSet)
		{
			origRow["ID"] = convRow["ID"];
			origRow["AnchorID"] = convRow["AnchorID"];
			origRow["NumberOfHeadEdges"] = convRow["NumberOfHeadEdges"];
			origRow["PartName"] = convRow["PartName"];
			origRow["OwnerText"] = convRow["OwnerText"];

			if (convRow["Length"].ToString() != "")
				origRow["Length"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["Length"].ToString());

			if (convRow["ThreadLength"].ToString() != "")
				origRow["ThreadLength"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["ThreadLength"].ToString());

			if (convRow["TopDistance"].ToString() != "")
				origRow["TopDistance"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["TopDistance"].ToString());

			if (convRow["DistanceF"].ToString() != "")
				origRow["DistanceF"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["DistanceF"].ToString());

			if (convRow["DistanceE"].ToString() != "")
				origRow["DistanceE"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["DistanceE"].ToString());

			if (convRow["DistanceA"].ToString() != "")
				origRow["DistanceA"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["DistanceA"].ToString());

			if (convRow["DistanceO"].ToString() != "")
				origRow["DistanceO"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["DistanceO"].ToString());

			if (convRow["DistanceC"].ToString() != "")
				origRow["DistanceC"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["DistanceC"].ToString());

			if (convRow["BottomDistance"].ToString() != "")
				origRow["BottomDistance"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["BottomDistance"].ToString());

			if (convRow["HeadHeight"].ToString() != "")
				origRow["HeadHeight"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["HeadHeight"].ToString());

			if (convRow["HeadDiameter"].ToString() != "")
				origRow["HeadDiameter"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["HeadDiameter"].ToString());

			if (convRow["HookRadius"].ToString() != "")
				origRow["HookRadius"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kDistance).GetDoubleValue(convRow["HookRadius"].ToString());

			// Dividing by 1000 undoes the factor applied in GetConvertedAnchorsDefinitionTable, so
			// a weight shown as 250 is stored as 0.25.
			if (convRow["Weight"].ToString() != "")
				origRow["Weight"] = unitSet.GetUnit(Autodesk.AdvanceSteel.DotNetRoots.Units.Unit.eUnitType.kWeight).GetDoubleValue(convRow["Weight"].ToString()) / 1000;
		}
	}
}
