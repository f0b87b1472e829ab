/*
 * Reads and writes anchor definitions, sets, set parameters and anchor hole settings. It works
 * against the AnchorsDefinition, Sets, SetNutsBolts and AnchorsHoleDefinition tables. Anchor
 * definition rows have class-dependent columns: the same classID cases decide which columns are
 * listed, filled and shown. Edited tables are written back through a command builder on a plain
 * SELECT *, with deleted rows sent first, then modified, then added. Set parameters travel as up
 * to six flat slot groups, which are expanded into an in-memory table of nuts and washers and
 * collapsed back in descending Position order. Anchor hole settings are read with defaults, and
 * saved by updating the anchor's existing row or inserting a new one.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using ASRepository;
using Autodesk.AdvanceSteel.DotNetRoots.Units;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed partial class AstorBase : DatabaseAccessBasis
    {
        #region Anchors Definition

        /// <summary>
        /// Returns the database column names and fills columns with the matching header IDs in the
        /// same order, so index i of one list pairs with index i of the other. Length, ThreadLength
        /// and TopDistance always come first and Weight and PartName always last, with
        /// class-specific columns between them. For example, classID 3 gives 3 + 5 + 2 = 10
        /// columns, while a classID outside 0–4 gives only the 5 common ones.
        /// </summary>
        public ArrayList GetAnchorsDefinitionColumns(int classID, out ArrayList columns)
        {
            // Any exception sets both the out list and the return value to null, so callers must
            // check for null rather than for an empty list.
            try
            {
                // columns for the table in the document
                columns = new ArrayList();
                ArrayList filterColumns = new ArrayList();
                //classID: 0 = Standard, 1 = Long Hook, 2 = Anchor with prestressing anchorage, 3 = 180° Hook Foundation, 4 = 180° Hook Foundation with prestress anchorage
                columns.Add("IDS_ANCHORS_LENGTH");

                columns.Add("IDS_ANCHORS_THREADLENGTH");
                columns.Add("IDS_ANCHORS_TOPDISTANCE");

                filterColumns.Add("Length");
                filterColumns.Add("ThreadLength");
                filterColumns.Add("TopDistance");

                // Classes 0 and 1 show the same head columns. CreateAnchorsDefinitionRow fills
                // exactly these three for the same classes.
                if (classID == 0 || classID == 1)//standard or long hook
                {
                    columns.Add("IDS_ANCHORS_HEADHEIGHT");
                    columns.Add("IDS_ANCHORS_HEADDIAMETER");
                    columns.Add("IDS_ANCHORS_NUMBERHEADEDGES");

                    filterColumns.Add("HeadHeight");
                    filterColumns.Add("HeadDiameter");
                    filterColumns.Add("NumberOfHeadEdges");
                }
                else if (classID == 2) //anchor with prestressing anchorage, special columns
                {
                    // Class 2 adds BottomDistance ahead of the head columns, in the same position
                    // in both lists.
                    columns.Add("IDS_ANCHORS_BOTTOMDISTANCE");
                    columns.Add("IDS_ANCHORS_HEADHEIGHT");
                    columns.Add("IDS_ANCHORS_HEADDIAMETER");
                    columns.Add("IDS_ANCHORS_NUMBERHEADEDGES");

                    filterColumns.Add("BottomDistance");
                    filterColumns.Add("HeadHeight");
                    filterColumns.Add("HeadDiameter");
                    filterColumns.Add("NumberOfHeadEdges");
                }
                else if (classID == 3)//180° Hook Foundation,
                {
                    // Class 3 shows the hook geometry but no head columns, matching the class 3
                    // branch of CreateAnchorsDefinitionRow.
                    columns.Add("IDS_ANCHORS_DISTANCEF");
                    columns.Add("IDS_ANCHORS_DISTANCEE");
                    columns.Add("IDS_ANCHORS_DISTANCEA");
                    columns.Add("IDS_ANCHORS_DISTANCEO");
                    columns.Add("IDS_ANCHORS_HOOKRADIUS");

                    filterColumns.Add("DistanceF");
                    filterColumns.Add("DistanceE");
                    filterColumns.Add("DistanceA");
                    filterColumns.Add("DistanceO");
                    filterColumns.Add("HookRadius");
                }
                else if (classID == 4)//180° Hook Foundation with prestress anchorage
                {
                    // Class 4 is class 3 with DistanceC inserted just before HookRadius.
                    columns.Add("IDS_ANCHORS_DISTANCEF");
                    columns.Add("IDS_ANCHORS_DISTANCEE");
                    columns.Add("IDS_ANCHORS_DISTANCEA");
                    columns.Add("IDS_ANCHORS_DISTANCEO");
                    columns.Add("IDS_ANCHORS_DISTANCEC");
                    columns.Add("IDS_ANCHORS_HOOKRADIUS");

                    filterColumns.Add("DistanceF");
                    filterColumns.Add("DistanceE");
                    filterColumns.Add("DistanceA");
                    filterColumns.Add("DistanceO");
                    filterColumns.Add("DistanceC");
                    filterColumns.Add("HookRadius");
                }

                // Appended after every branch, so Weight and PartName are the last two entries for
                // every classID.
                columns.Add("IDS_ANCHORS_WEIGHT");
                filterColumns.Add("Weight");
                
                columns.Add("IDS_ANCHORS_PARTNAME");
                filterColumns.Add("PartName");

                return filterColumns;
            }
            catch (Exception) { columns = null; return null; }
        }

        /// <summary>
        /// Builds a DataTable filter expression, for example "AnchorID = 7" for id 7. The value is
        /// an int, so no quoting is needed.
        /// </summary>
        public string GetAnchorsDefinitionFilterCriteria(int id)
        {
            string filter = "AnchorID = " + id;
            return filter;
        }

        /// <summary>
        /// Fills the key, owning anchor and owner columns of a definition row. Together with
        /// CopyAnchorsDefinitionRow it makes a full copy under new ids.
        /// </summary>
        public void SetIDsInDefinition(DataRow row, int id, int anchorID, string author)
        {
            // Whichever branch runs, ID receives the value of id, and -1 is written as -1.
            if ((int)id != -1)
                row["ID"] = id;
            else
                row["ID"] = -1;
            row["AnchorID"] = anchorID;
            row["OwnerText"] = author;           
        }

        /// <summary>
        /// Copies every geometry, name and weight column whatever the anchor class, so columns
        /// unused by a class are copied too, even when they are empty. ID, AnchorID and OwnerText
        /// are left alone for SetIDsInDefinition to set.
        /// </summary>
        public void CopyAnchorsDefinitionRow(DataRow newRow, DataRow oldRow)
        {
            newRow["Length"] = oldRow["Length"];
            newRow["ThreadLength"] = oldRow["ThreadLength"];
            newRow["TopDistance"] = oldRow["TopDistance"];
            newRow["PartName"] = oldRow["PartName"];
            newRow["DistanceF"] = oldRow["DistanceF"];
            newRow["DistanceE"] = oldRow["DistanceE"];
            newRow["DistanceA"] = oldRow["DistanceA"];
            newRow["DistanceO"] = oldRow["DistanceO"];
            newRow["DistanceC"] = oldRow["DistanceC"];
            newRow["BottomDistance"] = oldRow["BottomDistance"];
            newRow["HeadHeight"] = oldRow["HeadHeight"];
            newRow["HeadDiameter"] = oldRow["HeadDiameter"];
            newRow["NumberOfHeadEdges"] = oldRow["NumberOfHeadEdges"];
            newRow["HookRadius"] = oldRow["HookRadius"];
            newRow["Weight"] = oldRow["Weight"];
        }

        /// <summary>
        /// Returns the lowest ID at or above the configured start value that no row in tb uses. For
        /// example, with a start of 1000 and rows 1000 and 1001 present, it returns 1002.
        /// DataTable.Select looks only at current rows, so the ID of a row marked deleted counts as
        /// free.
        /// </summary>
        public int GetAnchorsDefinitionNextID(DataTable tb)
        {
            int newID = 0;
            newID = AstorSettings.Instance.GetDefaultInt("ODBC_NewKeyValueStart");
            while (tb.Select("ID = " + newID).Length > 0)
            {
                newID++;
            }
            return newID;
        }

        /// <summary>
        /// Sort expression for the definition table: rows in ascending Length.
        /// </summary>
        public string GetAnchorsDefinitionSortColumn() { return "Length ASC"; }

        /// <summary>
        /// Fills a new definition row. The common columns are always written, and each
        /// class-specific column only for the classIDs that list it in GetAnchorsDefinitionColumns.
        /// Columns outside the chosen class keep whatever the row already holds, which on a fresh
        /// row is its default. A classID outside 0–4 writes only the common columns.
        /// </summary>
        public void CreateAnchorsDefinitionRow(DataRow newRow, int id, int classID, int anchorID, double length, double threadLength,double topDistance, double F, double E, double A, double O, double C, double bottomDistance, double headHeight, double headDiameter, int numEdges, string partName,  string author, double radius, double weight)
        {
            newRow["ID"] = id;
            newRow["AnchorID"] = anchorID;
            newRow["Length"] = length;
            newRow["ThreadLength"] = threadLength;
            newRow["TopDistance"] = topDistance;
            newRow["PartName"] = partName;
            newRow["OwnerText"] = author;
            newRow["Weight"] = weight;

            // DistanceF, DistanceE, DistanceA, DistanceO and HookRadius are shared by both hook
            // foundation classes.
            if (classID == 3 || classID == 4) //foundation hook anchor with or without prestressing anchorage
            {
                newRow["DistanceF"] = F;
                newRow["DistanceE"] = E;
                newRow["DistanceA"] = A;
                newRow["DistanceO"] = O;
                newRow["HookRadius"] = radius;
            }
            // Only class 4 has DistanceC, matching its extra column in the column lists.
            if (classID == 4) //foundation hook anchor with prestressing anchorage
                newRow["DistanceC"] = C;

            if (classID == 2) //anchor with prestressing anchorage
                newRow["BottomDistance"] = bottomDistance;

            // Head size and edge count apply to the three non-hook classes, which are 0, 1 and 2.
            if (classID == 2 || classID == 1 || classID == 0)
            {
                newRow["HeadHeight"] = headHeight;
                newRow["HeadDiameter"] = headDiameter;
                newRow["NumberOfHeadEdges"] = numEdges;
            }
        }

        /// <summary>
        /// Writes the pending changes in newTable to AnchorsDefinition. The command builder derives
        /// INSERT, UPDATE and DELETE commands from the SELECT *, so newTable's columns must match
        /// that table. Generating UPDATE and DELETE needs a key column in the source table.
        /// </summary>
        public void SaveAnchorsDefinitionTable(DataTable newTable)
        {
            IDatabase wdb = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = wdb.CreateConnection(GetDatabase()))
            {
                try
                {
                    string cmdtext = String.Format("SELECT * FROM {0}", "AnchorsDefinition");
                    using (DbDataAdapter dap = wdb.CreateDataAdapter())
                    {
                        dap.SelectCommand = wdb.CreateCommand(cmdtext, connection);
                        DbCommandBuilder cmd = wdb.CreateCommandBuilder(dap);
                        // Square brackets quote the generated table and column names, the same
                        // style as the hand-written SQL in this class.
                        cmd.QuotePrefix = "[";
                        cmd.QuoteSuffix = "]";
                        // Deletes go first, then updates, then inserts. An added row can then take
                        // an ID freed by a deleted row (GetAnchorsDefinitionNextID allows that)
                        // without colliding with the row still stored.
                        dap.Update(newTable.Select(null, null, System.Data.DataViewRowState.Deleted));
                        dap.Update(newTable.Select(null, null, System.Data.DataViewRowState.ModifiedCurrent));
                        dap.Update(newTable.Select(null, null, System.Data.DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    // The exception is rethrown unchanged. The using block still disposes the
                    // connection.
                    throw;
                }
            }
        }
        #endregion

        #region Sets

        /// <summary>
        /// The out names match the two columns the query selects: Key is the value and RunName the
        /// display text. They are set before the try, so they are valid even when null is returned
        /// on an error.
        /// </summary>
        public System.Data.DataTable getSetsNames(out string keyColName, out string displayColName)
        {
            keyColName = "Key";

            displayColName = "RunName";

            try
            {
                string SQLString = "SELECT [Key], [RunName] FROM [Sets]";
                return ReadTable("Sets", SQLString);
            }
            catch (Exception) { return null; }

        }

        /// <summary>
        /// Loads the whole Sets table. FillSchema runs first so the table gets the source column
        /// types and any primary key before Fill adds the rows. There is no catch here, so database
        /// errors reach the caller.
        /// </summary>
        public DataTable GetSetsTable()
        {
            DataTable Sets = new DataTable("Sets");

            IDatabase wdb = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = wdb.CreateConnection(GetDatabase()))
            {
                string cmdtext = String.Format("SELECT * FROM {0}", "Sets");
                using (DbDataAdapter dap = wdb.CreateDataAdapter())
                {
                    dap.SelectCommand = wdb.CreateCommand(cmdtext, connection);
                    DbCommandBuilder cmd = wdb.CreateCommandBuilder(dap);
                    cmd.QuotePrefix = "[";
                    cmd.QuoteSuffix = "]";
                    dap.FillSchema(Sets, System.Data.SchemaType.Source);
                    dap.Fill(Sets);
                }
            }
            return Sets;
        }

        /// <summary>
        /// Collects the Sets rows named by the SetName column of tbAncNames. An empty input table
        /// gives null, not an empty table. Only the schema is loaded here, with no rows, so the
        /// result holds just the rows copied in the loop below.
        /// </summary>
        public DataTable GetSetsRows(DataTable tbAncNames)
        {            
            if (tbAncNames.Rows.Count > 0)
            {
                DataTable Sets = new DataTable("Sets");

                IDatabase wdb = DatabaseFactory.CreateDatabase();

                using (DbConnection connection = wdb.CreateConnection(GetDatabase()))
                {
                    string cmdtext = String.Format("SELECT * FROM {0}", "Sets");
                    using (DbDataAdapter dap = wdb.CreateDataAdapter())
                    {
                        dap.SelectCommand = wdb.CreateCommand(cmdtext, connection);
                        DbCommandBuilder cmd = wdb.CreateCommandBuilder(dap);
                        cmd.QuotePrefix = "[";
                        cmd.QuoteSuffix = "]";
                        dap.FillSchema(Sets, System.Data.SchemaType.Source);
                    }
                }

                // For each anchor, the SetName value is passed to ReadTable as the Key parameter.
                // A DBNull SetName becomes an empty string through ToString.
                foreach (DataRow row in tbAncNames.Rows)
                {
                    string SQLString = "SELECT * FROM [Sets]";

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("Key", row["SetName"].ToString());

                    DataTable tbSetsRows = ReadTable("Sets", SQLString, parameters);

                    foreach (DataRow set in tbSetsRows.Rows)
                    {
                        try
                        {
                            // NewRow plus ItemArray copies the values into a row owned by Sets,
                            // because a row that belongs to another table cannot be added
                            // directly. If FillSchema brought a primary key, a set referenced by
                            // two anchors throws on the second add. The empty catch then drops it,
                            // so each set appears once.
                            DataRow newRow = Sets.NewRow();

                            newRow.ItemArray = set.ItemArray;

                            Sets.Rows.Add(newRow);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return Sets;
            }
            return null;
        }

        /// <summary>
        /// Same as GetSetsRows, but the set key is taken from the Set column of a bolts table
        /// instead of SetName. An empty table again gives null.
        /// </summary>
        public DataTable GetBoltSetsRows(DataTable tbBolts)
        {
            if (tbBolts.Rows.Count > 0)
            {
                DataTable Sets = new DataTable("Sets");

                IDatabase wdb = DatabaseFactory.CreateDatabase();

                using (DbConnection connection = wdb.CreateConnection(GetDatabase()))
                {
                    string cmdtext = String.Format("SELECT * FROM {0}", "Sets");
                    using (DbDataAdapter dap = wdb.CreateDataAdapter())
                    {
                        dap.SelectCommand = wdb.CreateCommand(cmdtext, connection);
                        DbCommandBuilder cmd = wdb.CreateCommandBuilder(dap);
                        cmd.QuotePrefix = "[";
                        cmd.QuoteSuffix = "]";
                        dap.FillSchema(Sets, System.Data.SchemaType.Source);
                    }
                }

                // Each bolt row contributes the Sets rows returned for its Set value. Failed adds,
                // such as duplicates under a primary key, are skipped silently.
                foreach (DataRow row in tbBolts.Rows)
                {
                    string SQLString = "SELECT * FROM [Sets]";

                    Dictionary<string, object> parameters = new Dictionary<string, object>();
                    parameters.Add("Key", row["Set"].ToString());

                    DataTable tbSetsRows = ReadTable("Sets", SQLString, parameters);
                    foreach (DataRow set in tbSetsRows.Rows)
                    {
                        try
                        {
                            DataRow newRow = Sets.NewRow();

                            newRow.ItemArray = set.ItemArray;

                            Sets.Rows.Add(newRow);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                return Sets;
            }
            return null;
        }

        /// <summary>
        /// RunName starts equal to the key, so a new set shows its key as its display name until
        /// RunName is changed.
        /// </summary>
        public void CreateSetsRow(DataRow newRow, string key, string author)
        {
            newRow["Key"] = key;
            newRow["RunName"] = key;
            newRow["OwnerText"] = author;
        }        

        /// <summary>
        /// Builds a two-column string table (Key, RunName) holding one row per distinct set named
        /// in filter. isAnchor picks the source column: SetName for anchor rows, Set for bolt rows.
        /// A null filter gives an empty table, and any exception gives null.
        /// </summary>
        public System.Data.DataTable GetFilteredSets(System.Data.DataTable filter, bool isAnchor)
        {
            string keyColName = "Key";

            string displayColName = "RunName";
            try
            {
                System.Data.DataTable Filtered = new System.Data.DataTable();

                System.Data.DataColumn dataCol = new System.Data.DataColumn();
                dataCol.DataType = System.Type.GetType("System.String");
                dataCol.ColumnName = keyColName;
                Filtered.Columns.Add(dataCol);

                dataCol = new System.Data.DataColumn();
                dataCol.DataType = System.Type.GetType("System.String");
                dataCol.ColumnName = displayColName;                               
                Filtered.Columns.Add(dataCol);

                string col;
                if (isAnchor) col = "SetName";
                else col = "Set";

                if (filter != null)
                {
                    foreach (System.Data.DataRow itemRow in filter.Rows)
                    {
                        // A DBNull cell becomes an empty string here and is looked up like any
                        // other key.
                        string item = itemRow[col].ToString();

                        string SQLString = "SELECT [Key], [RunName] FROM [Sets]";
                        Dictionary<string, object> parameters = new Dictionary<string, object>();
                        parameters.Add("Key", item);

                        System.Data.DataTable tb = ReadTable("Sets", SQLString, parameters);
                        // Only the first returned row is used. Its two values line up with Key and
                        // RunName because the SELECT lists them in that order.
                        if (tb.Rows.Count > 0)
                        {
                            // Single quotes are doubled for the DataTable expression syntax. For
                            // example, the item A'1 becomes Key = 'A''1'. The check keeps a set
                            // that several filter rows name from being added twice.
                            string searchCriteria = "Key = '" + item.Replace("'", "''") + "'";

                            if (Filtered.Select(searchCriteria).Length == 0)
                                Filtered.Rows.Add(tb.Rows[0].ItemArray);
                        }
                    }
                }
                return Filtered;
            }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Wraps the key in a one-element object array, the shape DataRowCollection.Find takes for
        /// a single-column primary key.
        /// </summary>
        public object[] CreateFindParameters4Sets(string key)
        {
            //if the criteria should contain keys
            object[] fields;
            fields = new object[1];
            fields[0] = key;
            return fields;
        }

        /// <summary>
        /// A null key is treated as empty, and single quotes are doubled. For example, K'1 gives
        /// "Key = 'K''1'".
        /// </summary>
        public string CreateSearchParameters4Sets(string key)
        {
            //if the criteria should search for keys
            return "Key = '" + (key ?? "").Replace("'", "''") + "'";
        }

        /// <summary>
        /// Writes pending Sets changes in delete, update, insert order, like
        /// SaveAnchorsDefinitionTable. There is no catch, so failures reach the caller after the
        /// connection is disposed.
        /// </summary>
        public void SaveSetsTable(System.Data.DataTable newTable)
        {
            IDatabase wdb = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = wdb.CreateConnection(GetDatabase()))
            {
                string cmdtext = String.Format("SELECT * FROM {0}", "Sets");
                using (DbDataAdapter dap = wdb.CreateDataAdapter())
                {
                    dap.SelectCommand = wdb.CreateCommand(cmdtext, connection);
                    DbCommandBuilder cmd = wdb.CreateCommandBuilder(dap);
                    cmd.QuotePrefix = "[";
                    cmd.QuoteSuffix = "]";
                    dap.Update(newTable.Select(null, null, System.Data.DataViewRowState.Deleted));
                    dap.Update(newTable.Select(null, null, System.Data.DataViewRowState.ModifiedCurrent));
                    dap.Update(newTable.Select(null, null, System.Data.DataViewRowState.Added));
                }
            }
        }
        #endregion

        #region Set Parameter

        /// <summary>
        /// Expands up to six flat slot groups (standard, diameter, material, position) into a table
        /// with one row per nut or washer. Slot k is read only when numItems is at least k, so
        /// values above 6 act as 6. A slot whose standard, diameter and material find no
        /// SetNutsBolts row is skipped, so the result can have fewer rows than numItems.
        /// </summary>
        public System.Data.DataTable CreateSetParameterTable(int numItems,
            string din1, double diam1, string mat1, int pos1,
            string din2, double diam2, string mat2, int pos2,
            string din3, double diam3, string mat3, int pos3,
            string din4, double diam4, string mat4, int pos4,
            string din5, double diam5, string mat5, int pos5,
            string din6, double diam6, string mat6, int pos6, UnitsSet unitSet)
        {
            int type;
            System.Data.DataColumn dataCol;
            System.Data.DataTable tb = new System.Data.DataTable();

            // WN holds the display name of the washer or nut kind, which getWashersOrNutName
            // derives from the SetNutsBolts Type.
            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.String");
            dataCol.ColumnName = "WN";
            tb.Columns.Add(dataCol);

            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.String");
            dataCol.ColumnName = "Type";
            tb.Columns.Add(dataCol);

            // Diameter holds the unit-formatted text for display. DiameterReal, the next column,
            // keeps the raw double that GetSetParameterTable and GetSetParameterRow read back.
            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.String");
            dataCol.ColumnName = "Diameter";
            tb.Columns.Add(dataCol);

            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.Double");
            dataCol.ColumnName = "DiameterReal";
            tb.Columns.Add(dataCol);

            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.String");
            dataCol.ColumnName = "Grade";
            tb.Columns.Add(dataCol);

            // GradeRunName is the display form of Grade. Grade itself keeps the stored material
            // value for the round trip.
            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.String");
            dataCol.ColumnName = "GradeRunName";
            tb.Columns.Add(dataCol);

            dataCol = new System.Data.DataColumn();
            dataCol.DataType = System.Type.GetType("System.Int32");
            dataCol.ColumnName = "Position";
            tb.Columns.Add(dataCol);
            
            // Slot 1: the standard, the diameter as text from ToString, and the material go to
            // ReadTable as parameters. Only the first matching Type is used.
            if (numItems > 0)
            {
                string SQLString = "SELECT [Type] FROM [SetNutsBolts]";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Standard", din1);
                parameters.Add("Diameter", diam1.ToString());
                parameters.Add("Material", mat1);

                DataTable tbAnchors = ReadTable("SetNutsBolts", SQLString, parameters);
                if(tbAnchors.Rows.Count > 0)
                {
                    // The Type value must convert to an int. This int selects the WN text, and
                    // GetSetParameterRow maps it back with getWashersOrNutKey.
                    type = Convert.ToInt32(tbAnchors.Rows[0]["Type"]);
                    DataRow row = tb.NewRow();
                    row["WN"] = getWashersOrNutName(type);
                    row["Type"] = din1;
                    row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam1, false, false, false, false, ' ');
                    row["DiameterReal"] = diam1;
                    row["Grade"] = mat1;
                    row["GradeRunName"] = GetGradeRunName(mat1);
                    row["Position"] = pos1;
                    tb.Rows.Add(row);
                }
            }

            // Slot 2 repeats the slot 1 lookup and row build with the second set of arguments.
            if (numItems > 1)
            {
                string SQLString = "SELECT [Type] FROM [SetNutsBolts]";                

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Standard", din2);
                parameters.Add("Diameter", diam2.ToString());
                parameters.Add("Material", mat2);

                DataTable tbAnchors = ReadTable("SetNutsBolts", SQLString, parameters);
                if (tbAnchors.Rows.Count > 0)
                {
                    type = Convert.ToInt32(tbAnchors.Rows[0]["Type"]);
                    DataRow row = tb.NewRow();
                    row["WN"] = getWashersOrNutName(type);
                    row["Type"] = din2;
                    row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam2, false, false, false, false, ' ');
                    row["DiameterReal"] = diam2;
                    row["Grade"] = mat2;
                    row["GradeRunName"] = GetGradeRunName(mat2);
                    row["Position"] = pos2;
                    tb.Rows.Add(row);
                }
            }

            // Slot 3, built the same way.
            if (numItems > 2)
            {
                string SQLString = "SELECT [Type] FROM [SetNutsBolts]";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Standard", din3);
                parameters.Add("Diameter", diam3.ToString());
                parameters.Add("Material", mat3);

                DataTable tbAnchors = ReadTable("SetNutsBolts", SQLString, parameters);
                if (tbAnchors.Rows.Count > 0)
                {
                    type = Convert.ToInt32(tbAnchors.Rows[0]["Type"]);
                    DataRow row = tb.NewRow();
                    row["WN"] = getWashersOrNutName(type);
                    row["Type"] = din3;
                    row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam3, false, false, false, false, ' ');
                    row["DiameterReal"] = diam3;
                    row["Grade"] = mat3;
                    row["GradeRunName"] = GetGradeRunName(mat3);
                    row["Position"] = pos3;
                    tb.Rows.Add(row);
                }
            }

            // Slot 4, built the same way.
            if (numItems > 3)
            {
                string SQLString = "SELECT [Type] FROM [SetNutsBolts]";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Standard", din4);
                parameters.Add("Diameter", diam4.ToString());
                parameters.Add("Material", mat4);

                DataTable tbAnchors = ReadTable("SetNutsBolts", SQLString, parameters);
                if (tbAnchors.Rows.Count > 0)
                {
                    type = Convert.ToInt32(tbAnchors.Rows[0]["Type"]);
                    DataRow row = tb.NewRow();
                    row["WN"] = getWashersOrNutName(type);
                    row["Type"] = din4;
                    row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam4, false, false, false, false, ' ');
                    row["DiameterReal"] = diam4;
                    row["Grade"] = mat4;
                    row["GradeRunName"] = GetGradeRunName(mat4);
                    row["Position"] = pos4;
                    tb.Rows.Add(row);
                }
            }

            // Slot 5, built the same way.
            if (numItems > 4)
            {
                string SQLString = "SELECT [Type] FROM [SetNutsBolts]";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Standard", din5);
                parameters.Add("Diameter", diam5.ToString());
                parameters.Add("Material", mat5);

                DataTable tbAnchors = ReadTable("SetNutsBolts", SQLString, parameters);
                if (tbAnchors.Rows.Count > 0)
                {
                    type = Convert.ToInt32(tbAnchors.Rows[0]["Type"]);
                    DataRow row = tb.NewRow();
                    row["WN"] = getWashersOrNutName(type);
                    row["Type"] = din5;
                    row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam5, false, false, false, false, ' ');
                    row["DiameterReal"] = diam5;
                    row["Grade"] = mat5;
                    row["GradeRunName"] = GetGradeRunName(mat5);
                    row["Position"] = pos5;
                    tb.Rows.Add(row);
                }
            }

            // Slot 6, the last slot this method reads.
            if (numItems > 5)
            {
                string SQLString = "SELECT [Type] FROM [SetNutsBolts]";

                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("Standard", din6);
                parameters.Add("Diameter", diam6.ToString());
                parameters.Add("Material", mat6);

                DataTable tbAnchors = ReadTable("SetNutsBolts", SQLString, parameters);
                if (tbAnchors.Rows.Count > 0)
                {
                    type = Convert.ToInt32(tbAnchors.Rows[0]["Type"]);
                    DataRow row = tb.NewRow();
                    row["WN"] = getWashersOrNutName(type);
                    row["Type"] = din6;
                    row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam6, false, false, false, false, ' ');
                    row["DiameterReal"] = diam6;
                    row["Grade"] = mat6;
                    row["GradeRunName"] = GetGradeRunName(mat6);
                    row["Position"] = pos6;
                    tb.Rows.Add(row);
                }
            }

            return tb;
        }

        /// <summary>
        /// Header IDs for the parameter grid. They pair by position with the column names from
        /// GetParameterTableColumns.
        /// </summary>
        public void GetParameterTableColNames(out string col1, out string col2, out string col3, out string col4, out string col5)
        {
            col1 = "IDS_ANCHORS_WN";
            col2 = "IDS_ANCHORS_TYPE";
            col3 = "IDS_ANCHORS_DIAMETER";
            col4 = "IDS_ANCHORS_GRADE";
            col5 = "IDS_ANCHORS_POSITION";
        }

        /// <summary>
        /// Names the visible grid columns: the display Diameter and GradeRunName are shown, while
        /// DiameterReal and Grade stay hidden and carry the raw values.
        /// </summary>
        public void GetParameterTableColumns(out string col1, out string col2, out string col3, out string col4, out string col5)
        {
            col1 = "WN";
            col2 = "Type";
            col3 = "Diameter";
            col4 = "GradeRunName";
            col5 = "Position";
        }
        

        /// <summary>
        /// Collapses a parameter table back into the six flat slot groups, the reverse of
        /// CreateSetParameterTable. Unused slots keep placeholder text and zero values. It reads
        /// DiameterReal and Grade rather than the display columns, so formatting never has to be
        /// parsed back.
        /// </summary>
        public void GetSetParameterTable(System.Data.DataTable table, out int numItems,
            out string din1, out double diam1, out string mat1, out int pos1,
            out string din2, out double diam2, out string mat2, out int pos2,
            out string din3, out double diam3, out string mat3, out int pos3,
            out string din4, out double diam4, out string mat4, out int pos4,
            out string din5, out double diam5, out string mat5, out int pos5,
            out string din6, out double diam6, out string mat6, out int pos6, UnitsSet unitSet)
        {
            din1 = "-";
            diam1 = 0;
            mat1 = "-";
            pos1 = 0;
            din2 = "-";
            diam2 = 0;
            mat2 = "-";
            pos2 = 0;
            din3 = "-";
            diam3 = 0;
            mat3 = "--";
            pos3 = 0;
            din4 = "-";
            diam4 = 0;
            mat4 = "-";
            pos4 = 0;
            din5 = "-";
            diam5 = 0;
            mat5 = "-";
            pos5 = 0;
            din6 = "-";
            diam6 = 0;
            mat6 = "-";
            pos6 = 0;
            // numItems counts every row before being capped at six, so it reports how many slots
            // were actually filled.
            numItems = table.Rows.Count;
            // An empty filter selects all current rows, sorted by Position from highest to lowest.
            // For example, positions 2, -5 and -150 fill slots 1, 2 and 3 in that order.
            DataRow[] rows = table.Select("", "Position DESC");

            // Rows past the sixth, which are the lowest positions, are not read.
            if (numItems > 6) { numItems = 6; }
            if (numItems > 0)
            {
                DataRow ancRow1 = rows[0];
                din1 = ancRow1["Type"].ToString();
                diam1 = Convert.ToDouble(ancRow1["DiameterReal"]);
                mat1 = ancRow1["Grade"].ToString();
                pos1 = Convert.ToInt32(ancRow1["Position"]);
            }

            if (numItems > 1)
            {
                DataRow ancRow2 = rows[1];
                din2 = ancRow2["Type"].ToString();
                diam2 = Convert.ToDouble(ancRow2["DiameterReal"]);
                mat2 = ancRow2["Grade"].ToString();
                pos2 = Convert.ToInt32(ancRow2["Position"]);
            }
            if (numItems > 2)
            {
                DataRow ancRow3 = rows[2];
                din3 = ancRow3["Type"].ToString();
                diam3 = Convert.ToDouble(ancRow3["DiameterReal"]);
                mat3 = ancRow3["Grade"].ToString();
                pos3 = Convert.ToInt32(ancRow3["Position"]);
            }

            if (numItems > 3)
            {
                DataRow ancRow4 = rows[3];
                din4 = ancRow4["Type"].ToString();
                diam4 = Convert.ToDouble(ancRow4["DiameterReal"]);
                mat4 = ancRow4["Grade"].ToString();
                pos4 = Convert.ToInt32(ancRow4["Position"]);
            }
            if (numItems > 4)
            {
                DataRow ancRow5 = rows[4];
                din5 = ancRow5["Type"].ToString();
                diam5 = Convert.ToDouble(ancRow5["DiameterReal"]);
                mat5 = ancRow5["Grade"].ToString();
                pos5 = Convert.ToInt32(ancRow5["Position"]);
            }
            if (numItems > 5)
            {
                DataRow ancRow6 = rows[5];
                din6 = ancRow6["Type"].ToString();
                diam6 = Convert.ToDouble(ancRow6["DiameterReal"]);
                mat6 = ancRow6["Grade"].ToString();
                pos6 = Convert.ToInt32(ancRow6["Position"]);
            }
        }

        /// <summary>
        /// Maps a position group to a Position filter, with name receiving the column name. pos 1
        /// gives positive values and pos 2 gives values between -100 and 0. Any other pos gives
        /// values below -100. A Position of exactly 0 or -100 matches none of the three filters.
        /// </summary>
        public string GetSetParametersFilterCriteria(out string name,int pos) 
        {
            name = "Position";
            string filter;
            if (pos == 1)//positive values, above level of plate
            {
                filter = "Position > 0";
            }
            else if (pos == 2)//negative values, below level of plate
            {
                filter = "Position < 0 AND Position > -100";
            }
            else
            {
                filter = "Position < -100";
            }
            return filter;
        }

        /// <summary>
        /// Reads one grid row back into typed values. WN goes from display name back to its key
        /// through getWashersOrNutKey, and the diameter comes from DiameterReal, not the formatted
        /// text. A DBNull in DiameterReal or Position makes Convert throw.
        /// </summary>
        public void GetSetParameterRow(System.Data.DataRow row, out int WN, out string din, out double diam, out string mat, out int pos, UnitsSet unitSet)
        {
            WN = getWashersOrNutKey(row["WN"].ToString());
            din = row["Type"].ToString();
            diam = Convert.ToDouble(row["DiameterReal"]);
            mat = row["Grade"].ToString();
            pos = Convert.ToInt32(row["Position"]);
        }
        /// <summary>
        /// Writes one grid row in the same layout as CreateSetParameterTable: the display name for
        /// WN, both the formatted and raw diameter, and both the raw and display grade.
        /// </summary>
        public void SetSetParameterRow(System.Data.DataRow row, int WN, string din, double diam, string mat, int pos, UnitsSet unitSet)
        {
            row["WN"] = getWashersOrNutName(WN);
            row["Type"] = din;
            row["Diameter"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(diam, false, false, false, false, ' ');
            row["DiameterReal"] = diam;
            row["Grade"] = mat;
            row["GradeRunName"] = GetGradeRunName(mat);
            row["Position"] = pos;
        }

        #endregion


        #region Anchor Holes

        /// <summary>
        /// Reads the hole settings of one anchor. Location and hole type default to -1 and the
        /// numeric values to 0. Only the first row returned for the AnchorNameID parameter is used.
        /// A column whose text is empty, which includes DBNull, keeps its default. For example, a
        /// null Depth with an Angle of 45 gives depth 0 and angle 45.
        /// </summary>
        public void getAnchorHoleSettings(int id, out int location, out int holeType, out double tolerance, out double depth, out double angle, out double headDiam)
        {
            location = -1; holeType = -1; tolerance = 0; depth = 0; angle = 0; headDiam = 0;
            string SQLString = "SELECT * FROM [AnchorsHoleDefinition]";

            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("AnchorNameID", id.ToString());

            DataTable tbHoleDef = ReadTable("AnchorsHoleDefinition", SQLString, parameters);
            if (tbHoleDef.Rows.Count > 0)
            {
                DataRow row = tbHoleDef.Rows[0];
                if (row["Location"].ToString() != "")
                    location = Convert.ToInt32(row["Location"]);
                if (row["HoleType"].ToString() != "")
                    holeType = Convert.ToInt32(row["HoleType"]);
                if (row["HoleTolerance"].ToString() != "")
                    tolerance = Convert.ToDouble(row["HoleTolerance"]);
                if (row["Depth"].ToString() != "")
                    depth = Convert.ToDouble(row["Depth"]);
                if (row["Angle"].ToString() != "")
                    angle = Convert.ToDouble(row["Angle"]);
                if (row["HeadDiameter"].ToString() != "")
                    headDiam = Convert.ToDouble(row["HeadDiameter"]);
            }
        }

        /// <summary>
        /// Inserts or updates the hole row of one anchor. The whole AnchorsHoleDefinition table is
        /// loaded with its schema, and the first row whose AnchorNameID equals id is updated. If
        /// there is none, a new row is created. The values arrive as strings and are handed to
        /// setHoleSettings unchanged.
        /// </summary>
        public void saveAnchorHoles(int id, string location, string holeType, string tolerance, string depth, string angle, string headDiam)
        {
            DataTable Holes = new DataTable("AnchorsHoleDefinition");
            IDatabase wdb = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = wdb.CreateConnection(GetDatabase()))
            {
                try
                {
                    string cmdtext = String.Format("SELECT * FROM {0}", "AnchorsHoleDefinition");
                    using (DbDataAdapter dap = wdb.CreateDataAdapter())
                    {
                        dap.SelectCommand = wdb.CreateCommand(cmdtext, connection);
                        DbCommandBuilder cmd = wdb.CreateCommandBuilder(dap);
                        cmd.QuotePrefix = "[";
                        cmd.QuoteSuffix = "]";
                        dap.FillSchema(Holes, System.Data.SchemaType.Source);
                        dap.Fill(Holes);

                        // An integer id needs no quoting in the filter, for example "AnchorNameID
                        // = 12".
                        string criteria = "AnchorNameID = " + id.ToString();

                        System.Data.DataRow[] rows = Holes.Select(criteria);
                        if (rows.Length != 0)
                        {
                            System.Data.DataRow row = rows[0];
                            setHoleSettings(row, location, holeType, tolerance, depth, angle, headDiam);

                        }
                        else
                        {
                            System.Data.DataRow row = Holes.NewRow();
                            // The next ID is computed from the loaded rows before the new row is
                            // added, so the new row cannot collide with itself.
                            int newID = GetAnchorHoleNextID(Holes);
                            row["ID"] = newID;
                            row["AnchorNameID"] = id;
                            setHoleSettings(row, location, holeType, tolerance, depth, angle, headDiam);
                            Holes.Rows.Add(row);
                        }

                        // Only the one edited or added row is pending, but the same delete,
                        // update, insert order as the other save methods is kept.
                        dap.Update(Holes.Select(null, null, System.Data.DataViewRowState.Deleted));
                        dap.Update(Holes.Select(null, null, System.Data.DataViewRowState.ModifiedCurrent));
                        dap.Update(Holes.Select(null, null, System.Data.DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    // Errors are rethrown after the using block disposes the connection and
                    // adapter, so the caller sees the original exception.
                    throw;
                }
            }
        }

        #endregion
    }
}
