/*
 * Reads and writes anchor-hole, unit, bolt-standard and bolt-set tables through the repository's
 * database factory, and copies whole anchor definitions between the working database and a
 * separate database file. Most methods follow one pattern: load an entire table through a data
 * adapter, edit rows in memory, then push the pending deletions, modifications and additions in
 * that order. Export gathers rows related to one anchor and appends them to a file. Import first
 * migrates the file's schema, copies its lookup tables across unchanged, and then merges the
 * anchor name, definition and hole tables under fresh target IDs. New hole IDs come from
 * GetAnchorHoleNextID.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
  public sealed partial class AstorBase : DatabaseAccessBasis
  {
    /// <summary>
    /// Returns the smallest non-negative ID not yet used in tb's ID column, found by probing 0, 1,
    /// 2 and so on. For example, with IDs {0, 1, 3} present, the probes for 0 and 1 match rows and
    /// the probe for 2 finds none, so 2 is returned. An empty table yields 0. Each call rescans
    /// from 0, so the cost grows with the number of IDs taken.
    /// </summary>
    public int GetAnchorHoleNextID(System.Data.DataTable tb)
    {
      int num = 0;
      string filterExpression = "ID = ";
      // Select's default view includes rows in the Added state, so if a caller adds a row with the
      // returned ID before calling again, the next call yields a different, larger free ID.
      while (tb.Select(filterExpression + num.ToString()).Length != 0)
        ++num;
      return num;
    }

    /// <summary>
    /// Removes every hole row whose AnchorNameID equals id with a single DELETE statement. Any
    /// exception is caught and discarded, so the caller learns nothing about failure.
    /// </summary>
    public void deleteAnchorHoles(int id)
    {
      try
      {
        ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
        using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          connection.Open();
          string commandText = "DELETE FROM [AnchorsHoleDefinition] WHERE [AnchorNameID] = " + id.ToString();
          database.CreateCommand(commandText, connection).ExecuteNonQuery();
          connection.Close();
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Copies every hole row of anchor oldID to anchor newID, giving each copy a fresh ID. If oldID
    /// has no holes, nothing is added. Exceptions are caught and discarded.
    /// </summary>
    public void dupeAnchorHoles(int oldID, int newID)
    {
      DataTable table = new DataTable("AnchorsHoleDefinition");
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        try
        {
          string commandText = string.Format("SELECT * FROM {0}", "AnchorsHoleDefinition");
          using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
          {
            dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
            System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
            commandBuilder.QuotePrefix = "[";
            commandBuilder.QuoteSuffix = "]";
            // With SchemaType.Source the table gets the source primary key, so Rows.Add rejects a
            // duplicate key. The empty-table case is handled too, because the columns come from
            // the schema rather than from data.
            dataAdapter.FillSchema(table, SchemaType.Source);
            dataAdapter.Fill(table);
            string filterExpression = "AnchorNameID = " + oldID.ToString() + "";
            DataRow[] dataRowArray = table.Select(filterExpression);
            if (dataRowArray.Length != 0)
            {
              foreach (DataRow row1 in dataRowArray)
              {
                DataRow row2 = table.NewRow();
                // ItemArray copies every column, including the old ID and AnchorNameID. Both are
                // overwritten next, before the row is added.
                row2.ItemArray = row1.ItemArray;
                // Rows added in earlier iterations are already in the table, so each copy gets a
                // different ID. With IDs {0, 1} taken and two rows to copy, the copies get 2 and
                // then 3.
                int anchorHoleNextId = this.GetAnchorHoleNextID(table);
                row2["ID"] = anchorHoleNextId;
                row2["AnchorNameID"] = newID;
                table.Rows.Add(row2);
              }
            }
            // Changes go to the database as deletions, then modifications, then additions, so
            // deletions are applied before any insert that could reuse their keys. Only the Added
            // rows actually occur here.
            dataAdapter.Update(table.Select(null, null, DataViewRowState.Deleted));
            dataAdapter.Update(table.Select(null, null, DataViewRowState.ModifiedCurrent));
            dataAdapter.Update(table.Select(null, null, DataViewRowState.Added));
          }
        }
        catch (Exception ex)
        {
        }
      }
    }

    /// <summary>
    /// Builds one table holding the hole rows of every anchor listed in tbAncNames, matching each
    /// row's ID against AnchorNameID. An empty tbAncNames returns null instead of an empty table.
    /// The returned rows are new (Added) copies, not rows attached to the database.
    /// </summary>
    public DataTable GetAnchorsHoleRows(DataTable tbAncNames)
    {
      if (tbAncNames.Rows.Count > 0)
      {
        DataTable table = new DataTable("AnchorsHoleDefinition");
        ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
        using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          string commandText = string.Format("SELECT * FROM {0}", "AnchorsHoleDefinition");
          using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
          {
            dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
            System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
            commandBuilder.QuotePrefix = "[";
            commandBuilder.QuoteSuffix = "]";
            // Only the schema is loaded, not the data, so the table starts empty but has the
            // source columns and primary key. FillSchema opens the closed connection itself and
            // closes it again.
            dataAdapter.FillSchema(table, SchemaType.Source);
          }
        }
        foreach (DataRow nameRow in tbAncNames.Rows)
        {
          string selectCommand = "SELECT * FROM [AnchorsHoleDefinition]";
          Dictionary<string, object> criteria = new Dictionary<string, object>();
          // Each name row's ID is converted to int before it is passed as the AnchorNameID
          // criterion to ReadTable.
          criteria.Add("AnchorNameID", Convert.ToInt32(nameRow["ID"]));
          foreach (DataRow sourceRow in this.ReadTable("AnchorsHoleDefinition", selectCommand, criteria).Rows)
          {
            try
            {
              // A row that cannot be added, for instance because its key is already present from
              // an earlier name row, is skipped. The remaining rows still get copied.
              DataRow newRow = table.NewRow();
              newRow.ItemArray = sourceRow.ItemArray;
              table.Rows.Add(newRow);
            }
            catch (Exception ex)
            {
            }
          }
        }
        return table;
      }
      return null;
    }

    /// <summary>
    /// Returns the whole hole table with its source schema and key. Rows are Unchanged until the
    /// caller edits them, which lets SaveAnchorsHoleDefinitionTable later send only what changed.
    /// </summary>
    public DataTable GetAnchorsHoleDefinitionTable()
    {
      DataTable table = new DataTable("AnchorsHoleDefinition");
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        string commandText = string.Format("SELECT * FROM {0}", "AnchorsHoleDefinition");
        using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
        {
          dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
          System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
          commandBuilder.QuotePrefix = "[";
          commandBuilder.QuoteSuffix = "]";
          dataAdapter.FillSchema(table, SchemaType.Source);
          dataAdapter.Fill(table);
        }
      }
      return table;
    }

    /// <summary>
    /// Writes the pending changes of newTable back to the hole table. It loads nothing itself, so
    /// newTable's row states must reflect the edits, as in a table obtained from
    /// GetAnchorsHoleDefinitionTable and then modified. Unlike its neighbours, this method rethrows
    /// exceptions to the caller.
    /// </summary>
    public void SaveAnchorsHoleDefinitionTable(DataTable newTable)
    {
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        try
        {
          string commandText = string.Format("SELECT * FROM {0}", "AnchorsHoleDefinition");
          using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
          {
            dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
            System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
            commandBuilder.QuotePrefix = "[";
            commandBuilder.QuoteSuffix = "]";
            // The adapter accepts changes on each row it updates, so calling this again with the
            // same table sends only edits made since the previous call.
            dataAdapter.Update(newTable.Select(null, null, DataViewRowState.Deleted));
            dataAdapter.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
            dataAdapter.Update(newTable.Select(null, null, DataViewRowState.Added));
          }
        }
        catch (Exception ex)
        {
          throw;
        }
      }
    }

		/// <summary>
		/// Collects every row connected to the anchor chosen by Name, Grade, Diameter and SetName,
		/// together with its definitions, grade, sources, diameters, sets, diameter parameters, nut
		/// sets and holes. These rows are appended to the database file DatabaseName. Exceptions
		/// while saving are discarded.
		/// </summary>
		public void ExportAnchorEditorAnchor(string DatabaseName, string Name, string Grade, double Diameter, string SetName)
		{
			DataTable anchorFromStandard = this.GetAnchorFromStandard(Name);
			DataTable anchorsNameRows = this.GetAnchorsNameRows(Name, Grade, Diameter, SetName);
			DataTable anchorsDefRows = this.GetAnchorsDefRows(anchorsNameRows);
			DataTable material = this.GetGradeRows(anchorsNameRows);
			DataTable sources = this.GetSourcesRows(anchorsNameRows);
			DataTable diameterRows = this.GetDiameterRows(anchorsNameRows);
			DataTable setsRows = this.GetSetsRows(anchorsNameRows);
			DataTable diameterParameterRows = this.GetDiameterParameterRows(anchorsNameRows);
			DataTable setNutsRows = this.GetSetNutsRows(anchorsNameRows, material, sources, diameterRows, diameterParameterRows);
			DataTable anchorsHoleRows = this.GetAnchorsHoleRows(anchorsNameRows);
			// The file is reached through its own DbFile handle. Each SaveTable call below opens
			// and disposes a separate connection to it.
			ASRepository.DbFile dbFile = new ASRepository.DbFile(DatabaseName);
			try
			{
				// Any table that came back null, such as GetAnchorsHoleRows given no name rows, is
				// skipped by SaveTable.
				this.SaveTable(dbFile, anchorsDefRows);
				this.SaveTable(dbFile, diameterRows);
				this.SaveTable(dbFile, diameterParameterRows);
				this.SaveTable(dbFile, anchorsNameRows);
				this.SaveTable(dbFile, setNutsRows);
				this.SaveTable(dbFile, setsRows);
				this.SaveTable(dbFile, sources);
				this.SaveTable(dbFile, anchorFromStandard);
				this.SaveTable(dbFile, material);
				this.SaveTable(dbFile, anchorsHoleRows);
			}
			catch (Exception ex)
			{
			}
			finally
			{
				// Runs even when a save throws, so the file is always detached once the method
				// ends.
				ASRepository.DatabaseFactory.CreateDatabase().DetachDatabase(dbFile);
			}
		}

		/// <summary>
		/// Merges the anchor data stored in file DatabaseName into the working database. Lookup
		/// tables are appended row by row, where rows whose keys already exist are dropped. Anchor
		/// names, definitions and holes are matched and renumbered instead. Errors are discarded
		/// and the file is detached in every case.
		/// </summary>
		public void ImportAnchorEditorAnchor(string DatabaseName)
		{
			// Migrates the file's schema before any table is read, so the tables opened below have
			// the columns the working database expects.
			ASRepository.Migration.DatabaseUpdater.Instance.UpdateDatabase(DatabaseName);
			ASRepository.DbFile dbFile = new ASRepository.DbFile(DatabaseName);
			try
			{
				// OpenTable returns null for a table it cannot read. Null tables are skipped by
				// SaveTable and handled as "no holes" by ConvertAndSaveTables. A null tbAncNames,
				// however, throws inside ConvertAndSaveTables, and that exception is discarded
				// here.
				DataTable tbAncStandard = this.OpenTable(dbFile, "AnchorsStandard");
				DataTable tbAncNames = this.OpenTable(dbFile, "AnchorsName");
				DataTable tbAncDef = this.OpenTable(dbFile, "AnchorsDefinition");
				DataTable tbStrength = this.OpenTable(dbFile, "StrengthClass");
				DataTable tbSources = this.OpenTable(dbFile, "Sources");
				DataTable tbDiameters = this.OpenTable(dbFile, "BoltsDiameters");
				DataTable tbSets = this.OpenTable(dbFile, "Sets");
				DataTable tbDistances = this.OpenTable(dbFile, "BoltsDistances");
				DataTable tbSetNutsBolts = this.OpenTable(dbFile, "SetNutsBolts");
				DataTable tbAncHoles = this.OpenTable(dbFile, "AnchorsHoleDefinition");
				// These tables are copied with their IDs unchanged. Only the three anchor tables
				// passed to ConvertAndSaveTables get new IDs.
				this.SaveTable(this.GetDatabase(), tbDiameters);
				this.SaveTable(this.GetDatabase(), tbDistances);
				this.SaveTable(this.GetDatabase(), tbSetNutsBolts);
				this.SaveTable(this.GetDatabase(), tbSets);
				this.SaveTable(this.GetDatabase(), tbSources);
				this.SaveTable(this.GetDatabase(), tbAncStandard);
				this.SaveTable(this.GetDatabase(), tbStrength);
				// Runs after the lookup tables, so the rows these anchors refer to are already
				// present in the working database.
				this.ConvertAndSaveTables(tbAncNames, tbAncDef, tbAncHoles);
			}
			catch (Exception ex)
			{
			}
			finally
			{
				ASRepository.DatabaseFactory.CreateDatabase().DetachDatabase(dbFile);
			}
		}

		/// <summary>
		/// Opens a connection to the working database identified by eDb and appends dt's rows
		/// there. A null dt does nothing.
		/// </summary>
		private void SaveTable(ASRepository.eDatabase eDb, DataTable dt)
		{
			if (dt == null)
				return;
			ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
			this.SaveTable(database.CreateConnection(eDb), dt);
		}

		/// <summary>
		/// Same as the overload above, but the target is a database file.
		/// </summary>
		private void SaveTable(ASRepository.DbFile dbfile, DataTable dt)
		{
			if (dt == null)
				return;
			ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
			this.SaveTable(database.CreateConnection(dbfile), dt);
		}

		/// <summary>
		/// Appends every row of dt to the table of the same name behind connection, and takes
		/// ownership of connection by disposing it at the end. Rows that cannot be added are
		/// dropped silently, as is any other failure, so existing target rows are never
		/// overwritten.
		/// </summary>
		private void SaveTable(System.Data.Common.DbConnection connection, DataTable dt)
		{
			DataTable table = new DataTable(dt.TableName);
			ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
			using (connection)
			{
				try
				{
					string commandText = string.Format("SELECT * FROM {0}", dt.TableName);
					using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
					{
						dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
						System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
						commandBuilder.QuotePrefix = "[";
						commandBuilder.QuoteSuffix = "]";
						dataAdapter.FillSchema(table, SchemaType.Source);
						// Loading the existing rows lets Rows.Add detect a key clash against the
						// target data. With target IDs {1, 2} and source IDs {2, 3}, only row 3 is
						// inserted.
						dataAdapter.Fill(table);
						foreach (DataRow sourceRow in dt.Rows)
						{
							try
							{
								// A clashing row throws here and is skipped, and the loop
								// continues with the next source row.
								DataRow newRow = table.NewRow();
								newRow.ItemArray = sourceRow.ItemArray;
								table.Rows.Add(newRow);
							}
							catch (Exception)
							{
							}
						}
						dataAdapter.Update(table.Select(null, null, DataViewRowState.Deleted));
						dataAdapter.Update(table.Select(null, null, DataViewRowState.ModifiedCurrent));
						dataAdapter.Update(table.Select(null, null, DataViewRowState.Added));
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Reads a whole table from the database file. If the table is missing or cannot be read,
		/// null is returned instead of a partial table, which is how callers distinguish an absent
		/// table.
		/// </summary>
		private DataTable OpenTable(ASRepository.DbFile dbFile, string tableName)
		{
			DataTable dataTable = new DataTable(tableName);
			ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
			using (System.Data.Common.DbConnection connection = database.CreateConnection(dbFile))
			{
				try
				{
					string commandText = string.Format("SELECT * FROM {0}", tableName);
					using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
					{
						dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
						System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
						commandBuilder.QuotePrefix = "[";
						commandBuilder.QuoteSuffix = "]";
						dataAdapter.FillSchema(dataTable, SchemaType.Source);
						dataAdapter.Fill(dataTable);
					}
				}
				catch(Exception ex)
				{
					dataTable = null;
				}
			}
			return dataTable;
		}

    /// <summary>
    /// Merges the file's anchor names, definitions and holes into the working tables. A name row
    /// counts as already present when Standard, MaterialKey, Diameter and SetName all match. New
    /// names get fresh IDs, and their definitions and holes are re-pointed at those IDs. An
    /// existing name only gains definitions whose Length it lacks, and holes only if it has none
    /// yet.
    /// </summary>
    private void ConvertAndSaveTables(DataTable tbAncNames, DataTable tbAncDef, DataTable tbAncHoles)
    {
      DataTable anchorsNameTable = this.GetAnchorsNameTable();
      DataTable anchorsDefinitionTable = this.GetAnchorsDefinitionTable();
      DataTable holeDefinitionTable = this.GetAnchorsHoleDefinitionTable();
      foreach (DataRow nameRow in tbAncNames.Rows)
      {
        // These four values from the file row form the lookup key in the target AnchorsName table.
        // The file row's own ID is used only to find its children in the file tables.
        string standard = nameRow["Standard"].ToString();
        string materialKey = nameRow["MaterialKey"].ToString();
        double diameter = Convert.ToDouble(nameRow["Diameter"]);
        string setName = nameRow["SetName"].ToString();
        try
        {
          string selectCommand = "SELECT * FROM [AnchorsName]";
          Dictionary<string, object> criteria = new Dictionary<string, object>();
          criteria.Add("Standard", standard);
          criteria.Add("MaterialKey", materialKey);
          criteria.Add("Diameter", diameter.ToString());
          criteria.Add("SetName", setName);
          DataTable tb = this.ReadTable("AnchorsName", selectCommand, criteria);
          int fileNameId = Convert.ToInt32(nameRow["ID"]);
          // No match, so the whole anchor is new. The name row is copied with the next free ID,
          // and every child row follows with its own fresh ID.
          if (tb.Rows.Count == 0)
          {
            int anchorsNameNextId = this.GetAnchorsNameNextID(anchorsNameTable);
            DataRow newNameRow = anchorsNameTable.NewRow();
            newNameRow.ItemArray = nameRow.ItemArray;
            // anchorsNameTable keeps rows added in earlier iterations, so successive new names get
            // distinct IDs even before anything is saved.
            newNameRow["ID"] = anchorsNameNextId;
            anchorsNameTable.Rows.Add(newNameRow);
            // Definition rows are picked from the file by the filter built from the file's name
            // ID, then re-pointed through AnchorID to the new target ID.
            string definitionFilter = this.GetAnchorsDefinitionFilterCriteria(fileNameId);
            foreach (DataRow sourceRow in tbAncDef.Select(definitionFilter))
            {
              try
              {
                int definitionNextId = this.GetAnchorsDefinitionNextID(anchorsDefinitionTable);
                DataRow newRow = anchorsDefinitionTable.NewRow();
                newRow.ItemArray = sourceRow.ItemArray;
                newRow["ID"] = definitionNextId;
                newRow["AnchorID"] = anchorsNameNextId;
                anchorsDefinitionTable.Rows.Add(newRow);
              }
              catch (Exception ex)
              {
              }
            }
            // A null hole table means the file had no readable AnchorsHoleDefinition table, so the
            // new anchor receives no holes.
            if (tbAncHoles != null)
            {
              string holeFilter = "AnchorNameID = " + fileNameId.ToString();
              DataRow[] dataRowArray = tbAncHoles.Select(holeFilter);
              if (dataRowArray.Length != 0)
              {
                foreach (DataRow sourceRow in dataRowArray)
                {
                  DataRow newRow = holeDefinitionTable.NewRow();
                  newRow.ItemArray = sourceRow.ItemArray;
                  int anchorHoleNextId = this.GetAnchorHoleNextID(holeDefinitionTable);
                  newRow["ID"] = anchorHoleNextId;
                  newRow["AnchorNameID"] = anchorsNameNextId;
                  holeDefinitionTable.Rows.Add(newRow);
                }
              }
            }
          }
          else
          {
            // The first matching target row supplies the ID that all merged child rows will point
            // to.
            int targetNameId = Convert.ToInt32(tb.Rows[0]["ID"]);
            string definitionFilter = this.GetAnchorsDefinitionFilterCriteria(fileNameId);
            foreach (DataRow sourceRow in tbAncDef.Select(definitionFilter))
            {
              double length = Convert.ToDouble(sourceRow["Length"]);
              // InvariantCulture keeps a '.' as the decimal separator whatever the user's locale.
              // Target ID 7 and length 150.5 give "AnchorID = 7 AND Length = 150.5". The match is
              // exact equality on the stored double.
              string filterExpression = "AnchorID = " + targetNameId.ToString() + " AND Length = " + length.ToString(System.Globalization.CultureInfo.InvariantCulture);
              if (anchorsDefinitionTable.Select(filterExpression).Length == 0)
              {
                int definitionNextId = this.GetAnchorsDefinitionNextID(anchorsDefinitionTable);
                DataRow newRow = anchorsDefinitionTable.NewRow();
                newRow.ItemArray = sourceRow.ItemArray;
                newRow["ID"] = definitionNextId;
                newRow["AnchorID"] = targetNameId;
                anchorsDefinitionTable.Rows.Add(newRow);
              }
            }
            if (tbAncHoles != null)
            {
              string holeFilter = "AnchorNameID = " + fileNameId.ToString();
              DataRow[] dataRowArray = tbAncHoles.Select(holeFilter);
              // This is evaluated once, before the loop. When the target anchor starts with no
              // holes, every file hole is copied. Testing inside the loop would stop after the
              // first copy.
              bool noHolesYet = holeDefinitionTable.Select("AnchorNameID = " + targetNameId.ToString()).Length == 0;
              if (dataRowArray.Length != 0)
              {
                foreach (DataRow sourceRow in dataRowArray)
                {
                  if (noHolesYet)
                  {
                    DataRow newRow = holeDefinitionTable.NewRow();
                    int anchorHoleNextId = this.GetAnchorHoleNextID(holeDefinitionTable);
                    newRow.ItemArray = sourceRow.ItemArray;
                    newRow["ID"] = anchorHoleNextId;
                    newRow["AnchorNameID"] = targetNameId;
                    holeDefinitionTable.Rows.Add(newRow);
                  }
                }
              }
            }
          }
          // Saving happens after each name row, inside the try. A failure on one anchor skips only
          // that anchor, and the rows already sent are accepted, so later saves send only new
          // changes.
          this.SaveAnchorsNameTable(anchorsNameTable);
          this.SaveAnchorsDefinitionTable(anchorsDefinitionTable);
          this.SaveAnchorsHoleDefinitionTable(holeDefinitionTable);
				}
        catch (Exception ex)
        {
        }
      }
    }

    /// <summary>
    /// Reads a whole unit table from the working database. On failure the table is returned anyway,
    /// possibly empty or without columns, never null.
    /// </summary>
    private DataTable GetUnitsTable(string tableName)
    {
      DataTable table = new DataTable(tableName);
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        try
        {
          string commandText = string.Format("SELECT * FROM {0}", tableName);
          using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
          {
            dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
            System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
            commandBuilder.QuotePrefix = "[";
            commandBuilder.QuoteSuffix = "]";
            dataAdapter.FillSchema(table, SchemaType.Source);
            dataAdapter.Fill(table);
          }
        }
        catch (Exception ex)
        {
        }
      }
      return table;
    }

    /// <summary>
    /// Each unit getter also reports the display column (RunName) and key column (Key) of its
    /// table, for callers that bind the table to a list.
    /// </summary>
    public DataTable GetUnitsOfAngleTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfAngle");
    }

    public DataTable GetUnitsOfAreaTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfArea");
    }

    public DataTable GetUnitsOfVolumeTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfVolume");
    }

    public DataTable GetUnitsOfWeightTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfWeight");
    }

    /// <summary>
    /// Returns the row's BasisUnit column as an int. The same column drives GetUnitsFormatTable and
    /// GetUnitsOfStressPrecision.
    /// </summary>
    public int GetUnitsBasisType(DataRow row)
    {
      return Convert.ToInt32(row["BasisUnit"]);
    }

    public DataTable GetUnitsOfDistanceTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfDistance");
    }

    public DataTable GetUnitsOfAreaDistanceTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfAreaPerDistance");
    }

    public DataTable GetUnitsOfWeightDistanceTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfWeightPerDistance");
    }

    /// <summary>
    /// Reads the UnitsType rows whose BasisUnitKey criterion is the row's BasisUnit value. The int
    /// overload below takes that key directly.
    /// </summary>
    public DataTable GetUnitsFormatTable(DataRow row, out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      int basisUnit = Convert.ToInt32(row["BasisUnit"]);
      string table = "SELECT * FROM [UnitsType]";
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("BasisUnitKey", basisUnit);
      Dictionary<string, object> criteria = dictionary;
      return this.ReadTable("UnitsType", table, criteria);
    }

    public DataTable GetUnitsFormatTable(int key, out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      string table = "SELECT * FROM [UnitsType]";
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("BasisUnitKey", key);
      Dictionary<string, object> criteria = dictionary;
      return this.ReadTable("UnitsType", table, criteria);
    }

    /// <summary>
    /// Reads the UnitsPrecision rows whose UnitsTypeKey criterion is key. The DataRow overload
    /// takes it from the row's UnitType column.
    /// </summary>
    public DataTable GetUnitsPrecision(int key, out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      string table = "SELECT * FROM [UnitsPrecision]";
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("UnitsTypeKey", key);
      Dictionary<string, object> criteria = dictionary;
      return this.ReadTable("UnitsPrecision", table, criteria);
    }

    public DataTable GetUnitsPrecision(DataRow row, out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      int type = Convert.ToInt32(row["UnitType"]);
      string table = "SELECT * FROM [UnitsPrecision]";
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("UnitsTypeKey", type);
      Dictionary<string, object> criteria = dictionary;
      return this.ReadTable("UnitsPrecision", table, criteria);
    }

    /// <summary>
    /// Uses a fixed UnitsTypeKey written into the SQL text rather than passed as a criterion.
    /// </summary>
    public DataTable GetUnitsPrecisionOther(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      string anOleDbCommand = "SELECT * FROM [UnitsPrecision] WHERE [UnitsTypeKey] = 3";
      return this.ReadTable("UnitsPrecision", anOleDbCommand);
    }

    public DataTable GetUnitsOfDensityTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfDensity");
    }

    /// <summary>
    /// Scales the row's Units value by FactorToBasis from the Units row whose Key is BasisUnit in
    /// string form. Units = 2.5 with FactorToBasis = 4 gives 10. If no Units row matches, the
    /// result is 1.0 regardless of row's own value.
    /// </summary>
    public double GetUnitsFactor(DataRow row, int BasisUnit)
    {
      double num1 = 1.0;
      string table = "SELECT [FactorToBasis] FROM [Units]";
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("Key", BasisUnit.ToString());
      Dictionary<string, object> criteria = dictionary;
      DataTable dataTable = this.ReadTable("Units", table, criteria);
      if (dataTable.Rows.Count > 0)
      {
        double num2 = Convert.ToDouble(dataTable.Rows[0]["FactorToBasis"]);
        num1 = Convert.ToDouble(row["Units"]) * num2;
      }
      return num1;
    }

    public DataTable GetUnitsOfStressTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfStress");
    }

    /// <summary>
    /// A two-step lookup: the row's BasisUnit finds UnitsType rows, and the Key of the first of
    /// them selects UnitsPrecision rows. With no UnitsType match, null is returned.
    /// </summary>
    public DataTable GetUnitsOfStressPrecision(DataRow row, out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      int basisUnit = Convert.ToInt32(row["BasisUnit"]);
      string table = "SELECT * FROM [UnitsType]";
      Dictionary<string, object> dictionary = new Dictionary<string, object>();
      dictionary.Add("BasisUnitKey", basisUnit);
      Dictionary<string, object> criteria = dictionary;
      DataTable dataTable = this.ReadTable("UnitsType", table, criteria);
      if (dataTable.Rows.Count > 0)
      {
        int num = Convert.ToInt32(dataTable.Rows[0]["Key"]);
        table = "SELECT * FROM [UnitsPrecision]";
        Dictionary<string, object> criteria1 = new Dictionary<string, object>();
        criteria1.Add("UnitsTypeKey", num);
        return this.ReadTable("UnitsPrecision", table, criteria1);
      }
      return null;
    }

    public DataTable GetUnitsOfForceTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfForce");
    }

    public DataTable GetUnitsOfMomentTable(out string displayName, out string keyName)
    {
      displayName = "RunName";
      keyName = "Key";
      return this.GetUnitsTable("UnitsOfMoment");
    }

    /// <summary>
    /// Returns the whole Standard table along with its display and key column names, or null if
    /// reading fails.
    /// </summary>
    public DataTable getBoltStandard(out string displayColName, out string keyColName)
    {
      keyColName = "Key";
      displayColName = "RunName";
      try
      {
        string anOleDbCommand = "SELECT * FROM [Standard]";
        return this.ReadTable("Standard", anOleDbCommand);
      }
      catch (Exception ex)
      {
        return null;
      }
    }

    /// <summary>
    /// Inserts or updates the Standard row whose Key equals anchorName. A new row uses anchorName
    /// as both Key and RunName and stores the set, author and auto-length flag. An existing row
    /// only has AutoLengthCalc changed. Exceptions are discarded.
    /// </summary>
    public void AddBoltToStandard(
      string anchorName,
      string author,
      bool autoLength,
      string standardSet)
    {
      try
      {
        ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
        using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          DataTable table = new DataTable("Standard");
          string commandText = string.Format("SELECT * FROM {0}", "Standard");
          using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
          {
            dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
            System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
            commandBuilder.QuotePrefix = "[";
            commandBuilder.QuoteSuffix = "]";
            dataAdapter.FillSchema(table, SchemaType.Source);
            dataAdapter.Fill(table);
            // The name is quoted with its apostrophes doubled, so "A'B" becomes the filter Key =
            // 'A''B'.
            string filterExpression = "Key = '" + AstorBase.EscapeFilterValue(anchorName) + "'";
            DataRow[] dataRowArray = table.Select(filterExpression);
            if (dataRowArray.Length == 0)
            {
              DataRow row = table.NewRow();
              row["Key"] = anchorName;
              row["RunName"] = anchorName;
              row["StandardSet"] = standardSet;
              row["OwnerText"] = author;
              row["AutoLengthCalc"] = autoLength;
              table.Rows.Add(row);
            }
            else
              dataRowArray[0]["AutoLengthCalc"] = autoLength;
            dataAdapter.Update(table.Select(null, null, DataViewRowState.Deleted));
            dataAdapter.Update(table.Select(null, null, DataViewRowState.ModifiedCurrent));
            dataAdapter.Update(table.Select(null, null, DataViewRowState.Added));
          }
        }
      }
      catch (Exception ex)
      {
      }
    }

    /// <summary>
    /// Deletes every Standard row with the given key. There is no try here, so database errors
    /// reach the caller.
    /// </summary>
    public void DeleteBoltFromStandard(string anchorName)
    {
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        DataTable table = new DataTable("Standard");
        string commandText = string.Format("SELECT * FROM {0}", "Standard");
        using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
        {
          dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
          System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
          commandBuilder.QuotePrefix = "[";
          commandBuilder.QuoteSuffix = "]";
          dataAdapter.FillSchema(table, SchemaType.Source);
          dataAdapter.Fill(table);
          foreach (DataRow row in table.Select("Key = '" + AstorBase.EscapeFilterValue(anchorName) + "'"))
            row.Delete();
          // Only deletions can be pending at this point, so a single Update call for the Deleted
          // rows is enough.
          dataAdapter.Update(table.Select(null, null, DataViewRowState.Deleted));
        }
      }
    }

    /// <summary>
    /// Reads the Standard rows whose Key criterion is boltKey, returning null if the read throws.
    /// </summary>
    public DataTable GetBoltFromStandard(string boltKey)
    {
      try
      {
        string selectCommand = "SELECT * FROM [Standard]";
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("Key", boltKey);
        Dictionary<string, object> criteria = dictionary;
        return this.ReadTable("Standard", selectCommand, criteria);
      }
      catch (Exception ex)
      {
        return null;
      }
    }

    /// <summary>
    /// Names the column that AddBoltToStandard writes the auto-length flag to.
    /// </summary>
    public string GetBoltAutoCalcColName()
    {
      return "AutoLengthCalc";
    }

    /// <summary>
    /// Changes only RunName, the display name, on rows with the given key. Key is kept, so other
    /// lookups by key still find the entry. Errors propagate to the caller.
    /// </summary>
    public void RenameBoltFromStandard(string key, string newName)
    {
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        DataTable table = new DataTable("Standard");
        string commandText = string.Format("SELECT * FROM {0}", "Standard");
        using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
        {
          dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
          System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
          commandBuilder.QuotePrefix = "[";
          commandBuilder.QuoteSuffix = "]";
          dataAdapter.FillSchema(table, SchemaType.Source);
          dataAdapter.Fill(table);
          foreach (DataRow row in table.Select("Key = '" + AstorBase.EscapeFilterValue(key) + "'"))
            row["RunName"] = newName;
          dataAdapter.Update(table.Select(null, null, DataViewRowState.ModifiedCurrent));
        }
      }
    }

    /// <summary>
    /// Doubles each apostrophe so the value can sit inside a single-quoted DataTable filter
    /// literal. Null stays null, and string concatenation then turns it into an empty literal such
    /// as Key = ''.
    /// </summary>
    private static string EscapeFilterValue(string value)
    {
      return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Returns the entire SetOfBolts table with its schema. The table name comes from nameof, which
    /// yields the text "SetOfBolts".
    /// </summary>
    public DataTable GetSetOfBoltsTable()
    {
      DataTable table = new DataTable(nameof (SetOfBolts));
      ASRepository.IDatabase database = ASRepository.DatabaseFactory.CreateDatabase();
      using (System.Data.Common.DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        string commandText = string.Format("SELECT * FROM {0}", nameof (SetOfBolts));
        using (System.Data.Common.DbDataAdapter dataAdapter = database.CreateDataAdapter())
        {
          dataAdapter.SelectCommand = database.CreateCommand(commandText, connection);
          System.Data.Common.DbCommandBuilder commandBuilder = database.CreateCommandBuilder(dataAdapter);
          commandBuilder.QuotePrefix = "[";
          commandBuilder.QuoteSuffix = "]";
          dataAdapter.FillSchema(table, SchemaType.Source);
          dataAdapter.Fill(table);
        }
      }
      return table;
    }

    /// <summary>
    /// Always filters by Standard. Material is added only when Grade is non-empty, and Diameter
    /// only when it is above zero. An empty Name returns null without querying, and so does any
    /// exception.
    /// </summary>
    public DataTable GetSetOfBoltsRows(string Name, string Grade, double Diameter)
    {
      try
      {
        if (Name != "")
        {
          string selectCommand = "SELECT * FROM [SetOfBolts]";
          Dictionary<string, object> dictionary = new Dictionary<string, object>();
          dictionary.Add("Standard", Name);
          if (Grade != "")
            dictionary.Add("Material", Grade);
          if (Diameter > 0.0)
            dictionary.Add("Diameter", Diameter);
          Dictionary<string, object> criteria = dictionary;
          return this.ReadTable("SetOfBolts", selectCommand, criteria);
        }
        return null;
      }
      catch (Exception ex)
      {
        return null;
      }
    }

    /// <summary>
    /// Writes all values into the caller's row without adding it to any table, so the caller must
    /// add it and save. The six component slots each take a DIN, a diameter in mm, a material and a
    /// position.
    /// </summary>
    public void CreateSetOfBoltsRow(
      DataRow newRow,
      string standard,
      string material,
      double diameter,
      bool explodable,
      int numItems,
      string source,
      string setName,
      string din1,
      double diam1,
      string mat1,
      int pos1,
      string din2,
      double diam2,
      string mat2,
      int pos2,
      string din3,
      double diam3,
      string mat3,
      int pos3,
      string din4,
      double diam4,
      string mat4,
      int pos4,
      string din5,
      double diam5,
      string mat5,
      int pos5,
      string din6,
      double diam6,
      string mat6,
      int pos6,
      string author)
    {
      newRow["Standard"] = standard;
      newRow["Material"] = material;
      newRow["Source"] = source;
      newRow["Diameter"] = diameter;
      newRow["Explodeable"] = explodable;
      newRow["Set"] = setName;
      // numItems is stored in the Length column.
      newRow["Length"] = numItems;
      newRow["DIN1"] = din1;
      newRow["Diameter1 (mm)"] = diam1;
      newRow["Material1"] = mat1;
      newRow["Position1"] = pos1;
      newRow["DIN2"] = din2;
      newRow["Diameter2 (mm)"] = diam2;
      newRow["Material2"] = mat2;
      newRow["Position2"] = pos2;
      newRow["DIN3"] = din3;
      newRow["Diameter3 (mm)"] = diam3;
      newRow["Material3"] = mat3;
      newRow["Position3"] = pos3;
      newRow["DIN4"] = din4;
      newRow["Diameter4 (mm)"] = diam4;
      newRow["Material4"] = mat4;
      newRow["Position4"] = pos4;
      newRow["DIN5"] = din5;
      newRow["Diameter5 (mm)"] = diam5;
      newRow["Material5"] = mat5;
      newRow["Position5"] = pos5;
      newRow["DIN6"] = din6;
      newRow["Diameter6 (mm)"] = diam6;
      newRow["Material6"] = mat6;
      newRow["Position6"] = pos6;
      newRow["OwnerText"] = author;
    }

    /// <summary>
    /// A diam of -1 means no diameter filter. Otherwise the match is the open range diam ± _eps, so
    /// doubles that differ slightly in storage still match. An empty material or setName leaves
    /// that filter out. The strings are placed inside single quotes with any apostrophe doubled.
    /// </summary>
    public string GetSetOfBoltsFilterCriteria(
      string standard,
      string material,
      double diam,
      string setName)
    {
      // With standard "S", an empty material, diam -1 and an empty setName, the result is just
      // Standard = 'S'.
      string str = "Standard = '" + AstorBase.EscapeFilterValue(standard) + "'";
      if (material != "")
        str = str + " AND Material = '" + AstorBase.EscapeFilterValue(material) + "'";
      if (diam != -1.0)
        str = str + " AND Diameter < " + (diam + AstorBase._eps).ToString(System.Globalization.CultureInfo.InvariantCulture) + " AND Diameter > " + (diam - AstorBase._eps).ToString(System.Globalization.CultureInfo.InvariantCulture);
      if (setName != "")
        str = str + " AND Set = '" + AstorBase.EscapeFilterValue(setName) + "'";
      return str;
    }
  }
}
