/*
 * Reads bolt diameters, hole parameters, nut and washer sets, model roles, anchor orientations and
 * weld lookup tables from the database that GetDatabase returns, and writes edited diameter,
 * hole-parameter and nut/bolt tables back. The full-table readers load a table with FillSchema and
 * Fill, so the rows keep the source columns and keys. A caller then fills new rows with the
 * Create*Row helpers and finds rows with the CreateFindParameters4* and CreateSearchParameters4*
 * values. The Save*Table methods send the edits back through an adapter whose command builder
 * writes the SQL. The lowercase lookup methods go through ReadTable with a criteria dictionary,
 * and most of them turn any exception into null, "" or -1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Globalization;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    /// <summary>
    /// Class for access the Astor.mdb file
    /// </summary>
    public sealed partial class AstorBase : DatabaseAccessBasis
    {
        /// <summary>
        /// Gets the selection from table.
        /// </summary>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="keyColumnName">Name of the key column.</param>
        /// <param name="keyColumnType">Type of the key column.</param>
        /// <param name="runNameColumn">The run name column.</param>
        /// <returns></returns>
        public DataTable getSelectionFromTable(string tableName, string keyColumnName, string keyColumnType, string runNameColumn)
        {
            // Builds a two-column query from the given names, each wrapped in brackets. For
            // example, tableName "BoltsDiameters", keyColumnName "Key" and runNameColumn "RunName"
            // give SELECT [Key],[RunName] FROM [BoltsDiameters], with the key column first. There
            // is no try block here, so any error from ReadTable reaches the caller.
            string queryString = "SELECT [" + keyColumnName + "],[" + runNameColumn + "] FROM [" + tableName + "]";
            return ReadTable(tableName, queryString);
        }

        /// <summary>
        /// Gets the country table where there is at least one PS in that row.
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="keyColName">Name of the key col.</param>
        /// <param name="CountryColName">Name of the country col.</param>
        /// <returns></returns>
        public DataTable getFilteredCountryTableForPS(DataTable filter, string columnName,
            out string keyColName, out string CountryColName)
        {
            // The out names are fixed and match the two columns built below, so a caller can bind
            // the returned table by these names. They are set before the try, so they are assigned
            // even when the method returns null.
            keyColName = "Key";
            CountryColName = "Country";
            try
            {
                // The result table is built by hand: Key as Int32, then Country as String. This is
                // the same order as the SELECT list in the loop, because rows are copied in by
                // position through ItemArray.
                DataTable Result = new DataTable();
                DataColumn dataColumn = new DataColumn();
                dataColumn.DataType = Type.GetType("System.Int32");
                dataColumn.ColumnName = keyColName;
                Result.Columns.Add(dataColumn);
                dataColumn = new DataColumn();
                dataColumn.DataType = Type.GetType("System.String");
                dataColumn.ColumnName = CountryColName;
                Result.Columns.Add(dataColumn);
                // A null filter gives the empty two-column table, not null.
                if (filter != null)
                {
                    foreach (DataRow row in filter.Rows)
                    {
                        // The key is read from the named column of each filter row and passed to
                        // ReadTable as text under the Key criterion for the Country table.
                        string keyValue = row[columnName].ToString();
                        string queryString;
                        Dictionary<string, object> criteria = new Dictionary<string, object>();
                        criteria.Add("Key", keyValue);
                        queryString = "SELECT [Key],[Country] FROM [Country]";
                        DataTable tbTurn = ReadTable("Country", queryString, criteria, "", "");
                        // Only the first matching row is copied, and filter rows with no match add
                        // nothing. A key repeated in the filter gives a repeated row here, because
                        // nothing checks for duplicates.
                        if (tbTurn.Rows.Count > 0)
                        {
                            Result.Rows.Add(tbTurn.Rows[0].ItemArray);
                        }
                    }
                }
                return Result;
            }
            catch (Exception)
            {
                // Any failure ends here, including a column name missing from the filter or a Key
                // value that can't be stored as Int32 when added. The caller then gets null
                // instead of a partial table.
                return null;
            }
        }
        /// <summary>
        /// Searches the distinct rows in the database from the list of possible
        /// PS and builds a table to be passed to fill the list
        /// </summary>
        /// <param name="filter">The table with the list of possible PS.</param>
        /// <param name="index">
        /// Index for the column to search in the filter table
        /// </param>
        /// <param name="tableName">Name of the table.</param>
        /// <param name="keyColumnName">Name of the key column.</param>
        /// <param name="keyColumnType">Type of the key column.</param>
        /// <param name="runNameColumn">The run name column.</param>
        /// <returns></returns>
        public DataTable getSelectionForPSList(DataTable filter, int index, string tableName, string keyColumnName, string keyColumnType, string runNameColumn)
        {
            try
            {
                // The run-name column comes first and the key column second. This matches the
                // order of the SELECT built in the loop, because ItemArray copies values by
                // position.
                DataTable Result = new DataTable();
                DataColumn dataColumn = new DataColumn();
                dataColumn.DataType = Type.GetType("System.String");
                dataColumn.ColumnName = runNameColumn;
                Result.Columns.Add(dataColumn);
                dataColumn = new DataColumn();
                // keyColumnType chooses the key column type: "string" gives String, "double" gives
                // Double, and any other value (such as "int", an empty string or null) gives
                // Int32. The comparisons are case-sensitive, so "Double" also gives Int32.
                if (keyColumnType == "string")
                {
                    dataColumn.DataType = Type.GetType("System.String");
                }
                else if (keyColumnType == "double")
                {
                    dataColumn.DataType = Type.GetType("System.Double");
                }
                else
                {
                    dataColumn.DataType = Type.GetType("System.Int32");
                }
                dataColumn.ColumnName = keyColumnName;
                Result.Columns.Add(dataColumn);

                // filter is not checked for null, so a null filter throws here and the catch
                // returns null. index is a column position in the filter, not a column name.
                foreach (DataRow row in filter.Rows)
                {
                    string keyValue = row[index].ToString();
                    // Each apostrophe in the key text is doubled before the key goes into the
                    // criteria, so a'b becomes a''b.
                    keyValue = keyValue.Replace("'", "''");
                    string queryString;
                    Dictionary<string, object> criteria = new Dictionary<string, object>();
                    criteria.Add(keyColumnName, keyValue);
                    queryString = "SELECT [" + runNameColumn + "], [" + keyColumnName + "] FROM [" + tableName + "]";
                    DataTable tbTurn = ReadTable(tableName, queryString, criteria, "", "");
                    // As in getFilteredCountryTableForPS, only the first match for each filter row
                    // is kept, and unmatched filter rows add nothing.
                    if (tbTurn.Rows.Count > 0)
                    {
                        Result.Rows.Add(tbTurn.Rows[0].ItemArray);
                    }
                }
                return Result;
            }
            catch (Exception)
            {
                return null;
            }
        }
        #region Anchors

        #region WashersOrNut

        /// <summary>
        /// Gets the washers or nut table.
        /// </summary>
        /// <param name="type">The type of connection wshr, washers.</param>
        /// <param name="keyColName">Name of the key col.</param>
        /// <param name="displayColName">Display name of the col.</param>
        /// <returns></returns>
        public DataTable getWashersOrNutTable(int type, out string keyColName, out string displayColName)
        {
            // The key name and display name are both Standard, because the query returns only that
            // one column.
            keyColName = "Standard";
            displayColName = "Standard";
            try
            {
                // DISTINCT collapses all SetNutsBolts rows that share a standard into one row per
                // standard name. The Type criterion keeps one kind of item, with the int passed as
                // its decimal text, so 2 becomes "2".
                string queryString = "SELECT DISTINCT [Standard] FROM [SetNutsBolts]";
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("Type", type.ToString());
                return ReadTable("SetNutsBolts", queryString, criteria, "", "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the type of the washer nut.
        /// </summary>
        /// <param name="washerType">the type of the washer.</param>
        /// <param name="nutType">the type of nut.</param>
        public void getWasherNutType(out int washerType, out int nutType)
        {
            // These are fixed codes: nut is 1 and washer is 2, the same two keys that
            // getWashersNutTypeTable limits ScrewTypes to. Either value can be passed as the type
            // argument of getWashersOrNutTable, GetSetNutsBoltsGradeCol or GetSetNutsBoltsDiamCol.
            nutType = 1;
            washerType = 2;
        }

        /// <summary>
        /// Gets the type of the washers or nut.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public string getWashersOrNutName(int type)
        {
            // Starts as an empty string, which is what the caller gets when no ScrewTypes row has
            // the key or when the lookup throws.
            string result = "";
            try
            {
                string queryString = "SELECT RunName FROM [ScrewTypes]";
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                // Unlike the other lookups in this file, the key goes into the criteria as an int
                // rather than as text.
                criteria.Add("Key", type);
                DataTable dt = ReadTable("ScrewTypes", queryString, criteria, "", "");
                if (dt.Rows.Count > 0)
                {
                    result = dt.Rows[0]["RunName"].ToString();
                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Gets the type of the washers or nut.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        public int getWashersOrNutKey(string name)
        {
            // -1 stands for both "no row found" and "lookup failed", so callers can't tell these
            // two cases apart.
            int result = -1;
            try
            {
                string queryString = "SELECT [Key] FROM [ScrewTypes]";
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("RunName", name);
                DataTable dt = ReadTable("ScrewTypes", queryString, criteria, "", "");
                if (dt.Rows.Count > 0)
                {
                    // The unboxing cast needs the Key value to be a boxed Int32. Any other stored
                    // type, or DBNull, throws InvalidCastException, which the catch turns into -1.
                    // When several rows share the run name, only the first one is used.
                    result = (int)dt.Rows[0]["Key"];
                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        /// <summary>
        /// Gets the washers nut type table.
        /// </summary>
        /// <param name="keyColName">Name of the key col.</param>
        /// <param name="displayColName">Display name of the col.</param>
        /// <returns></returns>
        public DataTable getWashersNutTypeTable(out string keyColName, out string displayColName)
        {
            keyColName = "Key";
            displayColName = "RunName";
            try
            {
                // Limits ScrewTypes to keys 1 and 2, the nut and washer codes that
                // getWasherNutType returns, so the list holds at most those two rows.
                string queryString = "SELECT [Key], [RunName] FROM [ScrewTypes] WHERE [Key] = 1 OR [Key] = 2";
                return ReadTable("ScrewTypes", queryString);
            }
            catch (Exception)
            {
                return null;
            }
        }
        #endregion

        #region Diameter

        /// <summary>
        /// Gets the diameters.
        /// </summary>
        /// <param name="keyColName">Name of the key col.</param>
        /// <param name="displayColName">Display name of the col.</param>
        /// <returns></returns>
        public DataTable getDiameters(out string keyColName, out string displayColName)
        {
            // Both names are Key because the list shows the diameter key itself as its display
            // text.
            keyColName = "Key";
            displayColName = "Key";
            try
            {
                // Rows come back sorted in ascending order by Key, which is the only column
                // returned.
                string queryString = "SELECT [Key] FROM [BoltsDiameters] ORDER BY [Key]";
                return ReadTable("BoltsDiameters", queryString);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the diameters table with the Key and RunName
        /// </summary>
        /// <returns></returns>
        public DataTable GetDiametersTable()
        {
            // The DataTable is named after its source table. The connection is not opened here,
            // because DbDataAdapter.FillSchema and Fill open a closed connection themselves and
            // close it again when they finish.
            DataTable newTable = new DataTable("BoltsDiameters");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string queryString = string.Format("SELECT * FROM {0}", "BoltsDiameters");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    // FillSchema with SchemaType.Source copies column types, the primary key and
                    // constraints from the database before Fill loads the rows. After that, adding
                    // a row with a duplicate primary key to this table throws a
                    // ConstraintException.
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        /// <summary>
        /// Gets the connector diameters table.
        /// </summary>
        /// <returns></returns>
        public DataTable GetConnectorDiametersTable()
        {
            DataTable newTable = new DataTable("ConnectorDiameters");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string queryString = string.Format("SELECT * FROM {0}", "ConnectorDiameters");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    // The connection is opened explicitly here. FillSchema and Fill then leave it
                    // open, and disposing it at the end of the using block closes it.
                    conn.Open();
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        #endregion

        #region Diameter Parameters

        /// <summary>
        /// Gets the diameter parameters table.
        /// </summary>
        /// <returns></returns>
        public DataTable GetDiameterParametersTable()
        {
            // Loaded with schema first and then rows, so the table carries the columns and key
            // that SaveDiameterParametersTable later writes back against.
            DataTable newTable = new DataTable("BoltsDistances");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "BoltsDistances");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        /// <summary>
        /// Creates the diameter parameters row.
        /// </summary>
        /// <param name="newRow">The new row.</param>
        /// <param name="diameter">The diameter.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="along">Along clearance.</param>
        /// <param name="across">Across clearance.</param>
        public void CreateDiameterParametersRow(DataRow newRow, double diameter, double tolerance, double along,
                                                double across)
        {
            // Only sets values on a row the caller obtained with NewRow on a BoltsDistances table.
            // The row is not added here, so the caller must still call Rows.Add, and nothing
            // reaches the database until SaveDiameterParametersTable. A column name missing from
            // the row's table makes the indexer throw ArgumentException.
            newRow["Diameter"] = diameter;
            newRow["HoleTolerance"] = tolerance;
            newRow["along"] = (double)along;
            newRow["across"] = (double)across;
            // Description is set to a single space rather than left unset.
            newRow["Description"] = " ";
        }
        /// <summary>
        /// Creates the find parameters for the diameter list.
        /// </summary>
        /// <param name="diameter">The diameter.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <returns></returns>
        public object[] CreateFindParameters4DiameterParameters(double diameter, double tolerance)
        {
            // The order (diameter, then tolerance) is what DataRowCollection.Find needs when the
            // table's primary key is Diameter followed by HoleTolerance, and reversing it searches
            // for a different pair. Find needs a primary key on the table, which FillSchema
            // supplies when the source table has one.
            return new object[] { diameter, tolerance };
        }
        /// <summary>
        /// Creates the search parameters for the flterring in the diameter parameters list .
        /// </summary>
        /// <param name="Diameter">The diamater.</param>
        /// <param name="tolerance">the tolerance</param>
        /// <returns></returns>
        public string CreateSearchParameters4DiameterParameters(double Diameter, double tolerance)
        {
            // The numbers are formatted with the invariant culture, so a filter built for 0.5
            // reads "0.5" under any culture. Keep the format in step with wherever this
            // expression is parsed.
            return "Diameter = " + Diameter.ToString(CultureInfo.InvariantCulture) + " AND HoleTolerance = " + tolerance.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Saving back to the database in case Add or Delete
        /// </summary>
        /// <param name="newTable"></param>
        public void SaveDiameterParametersTable(DataTable newTable)
        {
            // Only the SELECT text is supplied. The command builder attached to the adapter
            // derives the INSERT, UPDATE and DELETE commands from it when Update runs, and the
            // bracket quotes wrap column names such as Key in the generated SQL. The builder can
            // only make UPDATE and DELETE when the source has a primary key or unique column.
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "BoltsDistances");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";

                    // Changes go out in three passes: deletions, then modifications, then
                    // additions. Deleting first lets a row that was removed and then re-added with
                    // the same key be written without clashing with the old row. Each successful
                    // Update accepts the changes of its rows, so a second call with the same table
                    // writes nothing more.
                    adapter.Update(newTable.Select(null, null, DataViewRowState.Deleted));
                    adapter.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                    adapter.Update(newTable.Select(null, null, DataViewRowState.Added));

                }
            }
        }

        /// <summary>
        /// Get the rows by the list of names..
        /// </summary>
        /// <param name="tbAncNames">a table with the list of names</param>
        /// <returns>a DataTable</returns>
        public DataTable GetDiameterRows(DataTable tbAncNames)
        {
            // An empty list gives null rather than an empty table. A null tbAncNames throws
            // NullReferenceException here, because this method has no catch around it.
            if (tbAncNames.Rows.Count > 0)
            {
                // Only the schema is loaded, with no rows, so newTable starts empty but has the
                // columns and key of BoltsDiameters.
                DataTable newTable = new DataTable("BoltsDiameters");
                ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    String queryString = string.Format("SELECT * FROM {0}", "BoltsDiameters");
                    using (DbDataAdapter adapter = db.CreateDataAdapter())
                    {
                        adapter.SelectCommand = db.CreateCommand(queryString, conn);
                        DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                        builder.QuotePrefix = "[";
                        builder.QuoteSuffix = "]";
                        adapter.FillSchema(newTable, SchemaType.Source);
                    }
                }
                foreach (DataRow row in tbAncNames.Rows)
                {
                    string queryString;
                    Dictionary<string, object> criteria = new Dictionary<string, object>();
                    // The Diameter value of each list row is converted to text and matched against
                    // the Key column of BoltsDiameters.
                    criteria.Add("Key", row["Diameter"].ToString());
                    queryString = "SELECT * FROM [BoltsDiameters]";
                    DataTable tbTurn = ReadTable("BoltsDiameters", queryString, criteria, "", "");
                    foreach (DataRow rowTurn in tbTurn.Rows)
                    {
                        try
                        {
                            // Copies each matched row into newTable by value. The empty catch
                            // drops any row that newTable rejects. For example, if the schema has
                            // a primary key on Key, a list naming diameter 16 twice yields a
                            // single row for 16.
                            DataRow newRow = newTable.NewRow();
                            newRow.ItemArray = rowTurn.ItemArray;
                            newTable.Rows.Add(newRow);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return newTable;
            }
            return null;
        }
        /// <summary>
        /// Adds a diameter row.
        /// </summary>
        /// <param name="tbDia">The tb dia.</param>
        /// <param name="diam">The diam.</param>
        private void AddDiameterRow(DataTable tbDia, double diam)
        {
            // Appends to tbDia every BoltsDiameters row whose Key matches diam, using the same
            // copy-and-skip pattern as GetDiameterRows but into a table the caller supplies.
            // Rejected rows are dropped without notice.
            string queryString;
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add("Key", diam.ToString());
            queryString = "SELECT * FROM [BoltsDiameters]";
            DataTable tbTurn = ReadTable("BoltsDiameters", queryString, criteria, "", "");
            foreach (DataRow rowTurn in tbTurn.Rows)
            {
                try
                {
                    DataRow newRow = tbDia.NewRow();
                    newRow.ItemArray = rowTurn.ItemArray;
                    tbDia.Rows.Add(newRow);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// Get the diameter parameter rows by the list of diameter name.
        /// </summary>
        /// <param name="tbAncNames"></param>
        /// <returns></returns>
        public DataTable GetDiameterParameterRows(DataTable tbAncNames)
        {
            // Same pattern as GetDiameterRows, but on BoltsDistances matched by Diameter. Each
            // list row can therefore bring in several rows: all those that share its diameter. An
            // empty list gives null.
            if (tbAncNames.Rows.Count > 0)
            {
                // Only the schema is loaded here, so newTable holds just the rows copied in by the
                // loop below.
                DataTable newTable = new DataTable("BoltsDistances");
                ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    string queryString = string.Format("SELECT * FROM {0}", "BoltsDistances");
                    using (DbDataAdapter adapter = db.CreateDataAdapter())
                    {
                        adapter.SelectCommand = db.CreateCommand(queryString, conn);
                        DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                        builder.QuotePrefix = "[";
                        builder.QuoteSuffix = "]";
                        adapter.FillSchema(newTable, SchemaType.Source);
                    }
                }
                foreach (DataRow row in tbAncNames.Rows)
                {
                    string queryString;
                    Dictionary<string, object> criteria = new Dictionary<string, object>();
                    criteria.Add("Diameter", row["Diameter"].ToString());
                    queryString = "SELECT * FROM [BoltsDistances]";
                    DataTable tbTurn = ReadTable("BoltsDistances", queryString, criteria, "", "");
                    foreach (DataRow rowTurn in tbTurn.Rows)
                    {
                        try
                        {
                            // The empty catch drops rows that newTable's schema rejects, such as a
                            // second copy of a row already added when two list rows name the same
                            // diameter.
                            DataRow newRow = newTable.NewRow();
                            newRow.ItemArray = rowTurn.ItemArray;
                            newTable.Rows.Add(newRow);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return newTable;
            }
            return null;
        }
        /// <summary>
        /// Adds the diam parameter row.
        /// </summary>
        /// <param name="tbDis">The tb dis.</param>
        /// <param name="diam">The diam.</param>
        private void AddDiamParameterRow(DataTable tbDis, double diam)
        {
            // Adds to tbDis every BoltsDistances row for diam and drops any row the table rejects.
            string queryString;
            Dictionary<string, object> criteria = new Dictionary<string, object>();
            criteria.Add("Diameter", diam.ToString());
            queryString = "SELECT * FROM [BoltsDistances]";
            DataTable tbTurn = ReadTable("BoltsDistances", queryString, criteria, "", "");
            foreach (DataRow rowTurn in tbTurn.Rows)
            {
                try
                {
                    DataRow newRow = tbDis.NewRow();
                    newRow.ItemArray = rowTurn.ItemArray;
                    tbDis.Rows.Add(newRow);
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region Settings

        #region Model Role retrieval

        /// <summary>
        /// Returns the distinct Key and RunName pairs of model roles reachable from the given
        /// object type. The join goes from the ObjectType key to ObjectGroup.ObjectType, then from
        /// ObjectGroup.ObjectGroup to ModelRole.ObjectGroup. DISTINCT removes the repeats that
        /// appear when several group rows lead to the same role.
        /// </summary>
        public DataTable GetModelRolesByObjectTypeId(int objectTypeId)
        {
            DataTable modelRolesTable = new DataTable("ModelRolesByGroupAndType");

            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string queryString = "SELECT DISTINCT mr.[Key], mr.[RunName] FROM ModelRole mr " +
                        "JOIN ObjectGroup og ON og.ObjectGroup = mr.ObjectGroup " +
                        "JOIN ObjectType ot ON ot.[Key] = og.ObjectType " +
                        "WHERE ot.[Key]=@objectTypeId";
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    // The object type id is bound as a command parameter rather than written into
                    // the SQL text.
                    DbParameter param = adapter.SelectCommand.CreateParameter();
                    param.ParameterName = "@objectTypeId";
                    param.Value = objectTypeId;
                    adapter.SelectCommand.Parameters.Add(param);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";

                    adapter.FillSchema(modelRolesTable, SchemaType.Source);
                    adapter.Fill(modelRolesTable);
                }
            }
            return modelRolesTable;
        }

        /// <summary>
        /// Loads the whole AnchorsOrientation table with its source schema. Nothing in this file
        /// writes it back.
        /// </summary>
        public DataTable GetAnchorsOrientationTable()
        {
            DataTable newTable = new DataTable("AnchorsOrientation");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string queryString = string.Format("SELECT * FROM {0}", "AnchorsOrientation");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        #endregion
        #endregion

        #region SetBoltsNuts

        /// <summary>
        /// Gets the set nuts bolts table.
        /// </summary>

        public DataTable GetSetNutsBoltsTable()
        {
            // Loaded with its schema so that it can be edited and then passed to
            // SaveSetNutsBoltsTable.
            DataTable newTable = new DataTable("SetNutsBolts");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "SetNutsBolts");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        /// <summary>
        /// Creates the set nuts bolts row.
        /// </summary>
        /// <param name="newRow">The new row.</param>
        /// <param name="standard">The standard.</param>
        /// <param name="material">The grade.</param>
        /// <param name="diameter">The diameter.</param>
        /// <param name="height">The hight.</param>
        /// <param name="corners">The number corners.</param>
        /// <param name="outDiameter">The outer diameter.</param>
        /// <param name="name">The name.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="author">The owner.</param>
        /// <param name="source">The source.</param>
        /// <param name="type">The type.</param>
        public void CreateSetNutsBoltsRow(DataRow newRow, string standard, string material, double diameter,
            double height, int corners, double outDiameter, string name, double weight, string author, string source, int type)
        {
            // Like CreateDiameterParametersRow, this only sets values on a row the caller created
            // and must still add. The author goes into OwnerText, and ItemNumber is always set to
            // "-".
            newRow["Standard"] = standard;
            newRow["Material"] = material;
            newRow["Diameter"] = diameter;
            newRow["Height"] = height;
            newRow["NumberOfCorners"] = corners;
            newRow["OutsideDiameter"] = outDiameter;
            newRow["Name"] = name;
            newRow["Weight"] = weight;
            newRow["OwnerText"] = author;
            newRow["ItemNumber"] = "-";
            newRow["Source"] = source;
            newRow["Type"] = type;
        }

        /// <summary>
        /// Modifies the standard for NutsBolts.
        /// </summary>
        /// <param name="newRow">The new row.</param>
        /// <param name="standard">The standard.</param>
        public void ModifySetNutsBoltsStandard(DataRow newRow, string standard)
        {
            // Only Standard changes. An unchanged row becomes Modified, so SaveSetNutsBoltsTable
            // sends it in its update pass.
            newRow["Standard"] = standard;
        }


        /// <summary>
        /// Gets the nuts bolts filter criteria.
        /// </summary>
        /// <param name="standard">The standard.</param>
        /// <param name="material">The material.</param>
        /// <param name="diameter">The diameter.</param>
        /// <returns></returns>
        public string GetSetNutsBoltsFilterCriteria(string standard, string material, double diameter)
        {
            // Standard and Material are placed inside single quotes with any apostrophe doubled,
            // so a value that contains one stays a single literal.
            string filterCriteria = "Standard = '" + EscapeFilterValue(standard) + "'";
            // An empty material leaves out the Material clause, and a diameter of -1 leaves out
            // the Diameter clause. So ("A", "", -1) gives Standard = 'A', and ("A", "B", 12.5)
            // gives Standard = 'A' AND Material = 'B' AND Diameter = 12.5, with the number in the
            // invariant culture.
            if (material != "")
                filterCriteria += " AND Material = '" + EscapeFilterValue(material) + "'";
            if (diameter != -1)
                filterCriteria += " AND Diameter = " + diameter.ToString(CultureInfo.InvariantCulture);
            return filterCriteria;
        }

        /// <summary>
        /// Gets the nuts bolts row values.
        /// </summary>
        /// <param name="row">the row</param>
        /// <param name="standard">The standard.</param>
        /// <param name="material">The material.</param>
        /// <param name="diameter">The diameter.</param>
        /// <param name="height">The height.</param>
        /// <param name="corners">The corners.</param>
        /// <param name="outDiameter">The out diameter.</param>
        /// <param name="name">The name.</param>
        /// <param name="weight">The weight.</param>
        /// <param name="source">The source.</param>
        public void GetNutsBoltsRowValues(DataRow row, out string standard, out string material, out double diameter,
            out double height, out int corners, out double outDiameter,
            out string name, out double weight, out string source)
        {
            // String columns go through ToString, so a DBNull value gives an empty string. Numeric
            // columns go through Convert, which throws InvalidCastException on DBNull, so an empty
            // Diameter, Height, NumberOfCorners, OutsideDiameter or Weight makes the whole call
            // fail. OwnerText, ItemNumber and Type are not read back.
            standard = row["Standard"].ToString();
            material = row["Material"].ToString();
            diameter = Convert.ToDouble(row["Diameter"]);
            height = Convert.ToDouble(row["Height"]);
            corners = Convert.ToInt32(row["NumberOfCorners"]);
            outDiameter = Convert.ToDouble(row["OutsideDiameter"]);
            name = row["Name"].ToString();
            weight = Convert.ToDouble(row["Weight"]);
            source = row["Source"].ToString();
        }

        /// <summary>
        /// Gets the bolt nuts grade column.
        /// </summary>
        /// <param name="standard">The standard.</param>
        /// <param name="type">The type.</param>
        /// <param name="colName">Name of the col.</param>
        /// <returns></returns>
        public DataTable GetSetNutsBoltsGradeCol(string standard, int type, out string colName)
        {
            // The grade list is the Material column, with one row per material among the rows that
            // match both type and standard. This is the middle step of a chain: a standard from
            // getWashersOrNutTable, then a material here, then a diameter from
            // GetSetNutsBoltsDiamCol.
            colName = "Material";
            try
            {
                string queryString = "SELECT DISTINCT [Material] FROM [SetNutsBolts]";
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("Type", type.ToString());
                criteria.Add("Standard", standard);
                return ReadTable("SetNutsBolts", queryString, criteria, "", "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the bolts nuts diameters column.
        /// </summary>
        /// <param name="standard">The standard.</param>
        /// <param name="type">The type.</param>
        /// <param name="grade">The grade.</param>
        /// <param name="colName">Name of the col.</param>
        /// <returns></returns>
        public DataTable GetSetNutsBoltsDiamCol(string standard, int type, string grade, out string colName)
        {
            // Narrows the list further than GetSetNutsBoltsGradeCol by adding the chosen grade as
            // the Material criterion. Only the diameters available for that type, standard and
            // grade come back, each one once.
            colName = "Diameter";
            try
            {
                string queryString = "SELECT DISTINCT [Diameter] FROM [SetNutsBolts]";
                Dictionary<string, object> criteria = new Dictionary<string, object>();
                criteria.Add("Type", type.ToString());
                criteria.Add("Standard", standard);
                criteria.Add("Material", grade);
                return ReadTable("SetNutsBolts", queryString, criteria, "", "");
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Creates the find parameters for the populating BoltsNuts List.
        /// </summary>
        /// <param name="Standard">The standard.</param>
        /// <param name="Material">The grade.</param>
        /// <param name="Diameter">The diameter.</param>
        /// <returns></returns>
        public object[] CreateFindParameters4SetNutsBolts(string Standard, string Material, double Diameter)
        {
            // When used with DataRowCollection.Find, the order (standard, material, diameter) must
            // match the order of the table's primary key columns.
            return new object[] { Standard, Material, Diameter };
        }

        /// <summary>
        /// Creates the search parameters for filtering the bolts nuts list.
        /// </summary>
        /// <param name="Standard">The standard.</param>
        /// <param name="Material">The grade.</param>
        /// <param name="Diameter">The diameter.</param>
        /// <returns></returns>
        public string CreateSearchParameters4SetNutsBolts(string Standard, string Material, double Diameter)
        {
            // Unlike GetSetNutsBoltsFilterCriteria, all three clauses are always present, with no
            // special case for an empty material or a -1 diameter. For example, ("A", "", 12)
            // gives Standard = 'A' AND Material = '' AND Diameter = 12.
            return "Standard = '" + EscapeFilterValue(Standard) + "' AND Material = '" + EscapeFilterValue(Material) + "' AND Diameter = " + Diameter.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Saves the Table to the Database file
        /// </summary>
        /// <param name="newTable"></param>
        public void SaveSetNutsBoltsTable(DataTable newTable)
        {
            // The same three-pass save as SaveDiameterParametersTable, applied to SetNutsBolts.
            // The command builder writes the commands from the SELECT and the table's key.
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "SetNutsBolts");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";

                    // Deletions go first, so that a row deleted and re-added with the same key
                    // doesn't clash with the old row on insert.
                    adapter.Update(newTable.Select(null, null, DataViewRowState.Deleted));
                    adapter.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                    adapter.Update(newTable.Select(null, null, DataViewRowState.Added));
                }
            }
        }

        #endregion

        #region Welds
        /// <summary>
        /// Loads the whole WeldType table with its schema over an explicitly opened connection.
        /// Nothing in this file writes it back.
        /// </summary>
        public DataTable GetWeldTypesTable()
        {
            DataTable newTable = new DataTable("WeldType");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "WeldType");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    conn.Open();
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        /// <summary>
        /// Loads the whole CombiWelding table in the same way as GetWeldTypesTable.
        /// </summary>
        public DataTable GetCombiWeldTypesTable()
        {
            DataTable newTable = new DataTable("CombiWelding");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "CombiWelding");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    conn.Open();
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        /// <summary>
        /// Loads the whole WeldShape table in the same way as GetWeldTypesTable.
        /// </summary>
        public DataTable GetWeldShapesTable()
        {
            DataTable newTable = new DataTable("WeldShape");
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "WeldShape");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    conn.Open();
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        /// <summary>
        /// Loads the whole WeldDesign table in the same way as GetWeldTypesTable.
        /// </summary>
        public DataTable GetWeldDesignTable()
        {
            DataTable newTable = new DataTable("WeldDesign");

            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "WeldDesign");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    conn.Open();
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }

        #endregion

        #region Anchor AssemblyLocation
        /// <summary>
        /// Reads the BoltDefinition table, and the DataTable is named BoltDefinition to match.
        /// </summary>
        public DataTable GetAssemblyLocationTable()
        {
            DataTable newTable = new DataTable("BoltDefinition");

            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "BoltDefinition");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";
                    conn.Open();
                    adapter.FillSchema(newTable, SchemaType.Source);
                    adapter.Fill(newTable);
                }
            }
            return newTable;
        }
        #endregion

        #region Diameter
        /// <summary>
        /// Creates a new row in the diameter table.
        /// </summary>
        /// <param name="newRow">The new row to fill.</param>
        /// <param name="key">The key.</param>
        /// <param name="display">The display.</param>
        public void CreateDiametersRow(DataRow newRow, double key, string display)
        {
            // Key is the diameter value and RunName is the text shown for it. The caller must
            // still add the row and call SaveDiametersTable.
            newRow["Key"] = key;
            newRow["RunName"] = display;
            newRow["Description"] = " ";
        }

        /// <summary>
        /// Gets a filtered table of diameters
        /// </summary>
        /// <param name="filter">The filter.</param>
        /// <returns>The diameter table</returns>
        public DataTable GetFilteredDiameters(DataTable filter)
        {
            // The column names match the SELECT list below (key first, then run name), because
            // ItemArray copies values by position.
            string keyCol = "Key"; string displayCol = "RunName";
            try
            {
                DataTable table = new DataTable();
                DataColumn dataColumn = new DataColumn();
                dataColumn.DataType = Type.GetType("System.Double");
                dataColumn.ColumnName = keyCol;
                table.Columns.Add(dataColumn);
                dataColumn = new DataColumn();
                dataColumn.DataType = Type.GetType("System.String");
                dataColumn.ColumnName = displayCol;
                table.Columns.Add(dataColumn);
                string colName = "Diameter";
                // A null filter gives the empty two-column table.
                if (filter != null)
                {
                    foreach (DataRow row in filter.Rows)
                    {
                        // The Diameter value of each filter row must convert to double. A DBNull
                        // or non-numeric value throws, and the whole method then returns null.
                        double keyValue = Convert.ToDouble(row[colName]);
                        string queryString;
                        Dictionary<string, object> criteria = new Dictionary<string, object>();
                        criteria.Add("Key", keyValue.ToString());
                        queryString = "SELECT [Key], [RunName] FROM [BoltsDiameters]";
                        DataTable tbTurn = ReadTable("BoltsDiameters", queryString, criteria, "", "");
                        if (tbTurn.Rows.Count > 0)
                        {
                            //Check if the item already exists
                            string strSrch = "Key = " + keyValue.ToString(CultureInfo.InvariantCulture) ?? "";
                            // The search runs over the rows already collected, using an
                            // invariant-culture filter such as Key = 16. A diameter listed several
                            // times in the filter is therefore added once: filter rows 16, 16 and
                            // 20 give two rows, 16 and 20.
                            DataRow[] foundRows;
                            foundRows = table.Select(strSrch);
                            if (foundRows.Length == 0)
                                table.Rows.Add(tbTurn.Rows[0].ItemArray);
                        }
                    }

                }
                return table;
            }
            catch (Exception)
            {
                // An exception anywhere in the loop discards the rows gathered so far and returns
                // null.
                return null;
            }
        }

        /// <summary>
        /// Creates the find parameters for the Diameters.
        /// </summary>
        /// <param name="Diameter">The diameter.</param>
        /// <returns></returns>

        public object[] CreateFindParameters4Diameters(double Diameter)
        {
            // A one-value array suited to DataRowCollection.Find on a table whose primary key is
            // the Key column alone.
            return new object[] { Diameter };
        }

        /// <summary>
        /// Creates the search parameters for the Diameters.
        /// </summary>
        /// <param name="Diameter">The diameter.</param>
        /// <returns></returns>
        public string CreateSearchParameters4Diameters(double Diameter)
        {
            // The value is formatted with the invariant culture, the same as in
            // GetFilteredDiameters.
            return "Key = " + Diameter.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Saves the Table to the Database  file
        /// </summary>
        /// <param name="newTable">The new table.</param>
        public void SaveDiametersTable(DataTable newTable)
        {
            // The same three-pass save applied to BoltsDiameters, for tables such as the one
            // GetDiametersTable returns after editing with CreateDiametersRow.
            ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                String queryString = string.Format("SELECT * FROM {0}", "BoltsDiameters");
                using (DbDataAdapter adapter = db.CreateDataAdapter())
                {
                    adapter.SelectCommand = db.CreateCommand(queryString, conn);
                    DbCommandBuilder builder = db.CreateCommandBuilder(adapter);
                    builder.QuotePrefix = "[";
                    builder.QuoteSuffix = "]";

                    // Deletions go before modifications and additions, so a diameter that was
                    // removed and re-added is deleted in the database before its new row is
                    // inserted.
                    adapter.Update(newTable.Select(null, null, DataViewRowState.Deleted));
                    adapter.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                    adapter.Update(newTable.Select(null, null, DataViewRowState.Added));
                }
            }
        }

        #endregion
        #endregion
    }
}
