/*
 * Reads and writes tables in the ASAViewer database (the only value GetDatabase returns) through
 * one shared singleton. Lookups go through the inherited ReadTable with column filters. The
 * preferred-sizes methods chain IDs through several tables: type to table, table to group-by
 * table, table to sub-table, and profile to item rows. Edits load a whole table into a DataTable
 * through a DbDataAdapter whose DbCommandBuilder brackets names. Rows are changed or added in
 * memory and then sent back in the order deleted, modified, added. Two fields cache tables that
 * are read often; the ResetCache override clears only TemplateMapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;

using ASRepository;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    /// <summary>
    /// for Singleton pattern
    /// </summary>
    public sealed class AstorCurrentAddIn : DatabaseAccessBasis
    {
        /// <summary>
        /// Built once, when the type is first used, and shared by every caller. The two cache
        /// fields below therefore live as long as the process.
        /// </summary>
        static readonly AstorCurrentAddIn instance = new AstorCurrentAddIn();

        /// <summary>
        /// The only way to reach the class, since the constructor is private.
        /// </summary>
        public static AstorCurrentAddIn Instance { get { return instance; } }

        /// <summary>
        /// Private, so no second instance can exist and the cached tables stay shared.
        /// </summary>
        private AstorCurrentAddIn() { }

        /// <summary>
        /// Null until the first call to getTemplateMappingTable. After that it holds the loaded
        /// table until ResetCache sets it back to null.
        /// </summary>
        private DataTable TemplateMapping = null;
        /// <summary>
        /// Loads the TemplateMapping table on the first call and returns the same DataTable object
        /// on later calls. Changes a caller makes to it are therefore seen by every other caller
        /// until the cache is reset.
        /// </summary>
        public DataTable getTemplateMappingTable()
        {
            if (TemplateMapping == null)
                TemplateMapping = ReadTable("TemplateMapping", "SELECT * FROM [TemplateMapping]");
            return TemplateMapping;
        }

        /// <summary>
        /// Clears the base class caches first, then this class's TemplateMapping cache. The next
        /// getTemplateMappingTable call then reads the table again from the database.
        /// </summary>
        public override void ResetCache()
        {
            base.ResetCache();
            TemplateMapping = null;
        }

        /// <summary>
        /// Filled on first use and not cleared by the ResetCache override above. Once loaded, it
        /// keeps its value for the life of the singleton.
        /// </summary>
        private DataTable DetObjQualifierSet = null;
        /// <summary>
        /// Lazy load with the same pattern as getTemplateMappingTable, using the query held in
        /// _SQL_SELECT_DETOBJQUALIFIERSET.
        /// </summary>
        public DataTable getDetObjQualifierSetTable()
        {
            if (DetObjQualifierSet == null)
                DetObjQualifierSet = ReadTable("DetObjQualifierSet", _SQL_SELECT_DETOBJQUALIFIERSET);
            return DetObjQualifierSet;
        }

        /// <summary>
        /// Returns a fresh, uncached copy of the whole PreferredSizesItems table. Callers edit this
        /// copy and pass it to SetPreferredSizesItems to write the changes back.
        /// </summary>
        public DataTable GetPreferredSizesItems()
        {
            DataTable dt = new DataTable("PreferredSizesItems");

            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlSelect = String.Format("SELECT * FROM {0}", "PreferredSizesItems");
                using (DbDataAdapter da = db.CreateDataAdapter())
                {
                    da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                    // Creating the command builder attaches it to the adapter. The adapter can
                    // then generate INSERT, UPDATE and DELETE commands when rows are written back.
                    // The brackets quote column and table names in those commands.
                    DbCommandBuilder cb = db.CreateCommandBuilder(da);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                    // FillSchema copies the source schema before the data, including the primary
                    // key. Without a primary key the builder cannot generate update or delete
                    // commands, and DataRowCollection.Find cannot be used on the table.
                    da.FillSchema(dt, SchemaType.Source);
                    da.Fill(dt);
                }
            }

            return dt;
        }

        /// <summary>
        /// Fills the seven item columns of a row the caller created, for example with NewRow on the
        /// table from GetPreferredSizesItems. The row is not added to any table here, so the caller
        /// still has to call Rows.Add.
        /// </summary>
        public void CreatePreferredSizesItemsRow(DataRow newRow, int typeID, int categoryID, int profileID, int tableID,
            string keyValue, int masterTableID, string masterKey)
        {
            newRow["TypeID"] = typeID;
            newRow["CategoryID"] = categoryID;
            newRow["ProfileID"] = profileID;
            newRow["TableID"] = tableID;
            newRow["KeyValue"] = keyValue;
            newRow["MasterTableID"] = masterTableID;
            newRow["MasterKeyValue"] = masterKey;
        }

        /// <summary>
        /// Packs the first five values, in this order: TypeID, CategoryID, ProfileID, TableID,
        /// KeyValue. masterTableID and masterKey are accepted but not stored. The order has to
        /// match the primary key column order of the filled table for Rows.Find to match.
        /// </summary>
        public object[] CreateFindParametersPS(int typeID, int categoryID, int profileID, int tableID, string keyValue, int masterTableID, string masterKey)
        {
            object[] obj = new object[5];
            obj[0] = typeID;
            obj[1] = categoryID;
            obj[2] = profileID;
            obj[3] = tableID;
            obj[4] = keyValue;
            return obj;
        }

        /// <summary>
        /// Builds a DataTable.Select filter for one item. For example, 3, 2, 5, 7, "A'B" with
        /// masterKey "-" gives "TypeID = 3 AND CategoryID = 2 AND ProfileID = 5 AND TableID = 7 AND
        /// KeyValue = 'A''B'".
        /// </summary>
        public string CreateSearchParametersPS(int typeID, int categoryID, int profileID, int tableID, string keyValue, int masterTableID, string masterKey)
        {
            string sSearchCriteria = "TypeID = " + typeID.ToString();
            sSearchCriteria += " AND CategoryID = " + categoryID.ToString(); ;
            sSearchCriteria += " AND ProfileID = " + profileID.ToString();
            sSearchCriteria += " AND TableID = " + tableID.ToString();
            // Doubling single quotes keeps a quote inside the value from ending the string literal
            // in the filter expression. A null keyValue throws here.
            string sKey = keyValue.Replace("'", "''");
            sSearchCriteria += " AND KeyValue = '" + sKey + "'";
            // An empty string or "-" means there is no master entry, and both master conditions
            // are left out. A null masterKey passes both tests and then throws at Replace.
            if (masterKey != "" && masterKey != "-")
            {
                sSearchCriteria += " AND MasterTableID = " + masterTableID.ToString();
                sSearchCriteria += " AND MasterKeyValue = '" + masterKey.Replace("'", "''") + "'";
            }
            return sSearchCriteria;
        }

        /// <summary>
        /// Writes back the changes made to a table loaded by GetPreferredSizesItems. Only the rows'
        /// RowState decides what is sent, so rows that were never changed cause no database work.
        /// </summary>
        public void SetPreferredSizesItems(DataTable newTable)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlSelect = String.Format("SELECT * FROM {0}", "PreferredSizesItems");
                using (DbDataAdapter da = db.CreateDataAdapter())
                {
                    // The select command is set only so the command builder can derive the schema
                    // and generate write commands. No data is read in this method.
                    da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                    DbCommandBuilder cb = db.CreateCommandBuilder(da);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                    // Deleted rows go first, then modified rows, then added rows. A key freed by a
                    // delete in this call can then be reused by an insert in the same call.
                    da.Update(newTable.Select(null, null, DataViewRowState.Deleted));
                    da.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                    da.Update(newTable.Select(null, null, DataViewRowState.Added));
                }
            }
        }

        /// <summary>
        /// Like CreateSearchParametersPS, but without the KeyValue condition, so it matches every
        /// key of the given type, category, profile and table. A nonzero tableID2 widens the table
        /// test. For example, tableID 7 and tableID2 9 give "AND (TableID = 7 OR TableID = 9)".
        /// </summary>
        public string GetPreferredSizesItemsFormat(int typeID, int categoryID, int profileID, int tableID, int masterTableID, string masterKey, int tableID2 = 0)
        {
            string sFormat = "TypeID = " + typeID.ToString() + " AND CategoryID = " + categoryID.ToString() +
                                " AND ProfileID = " + profileID.ToString();
            if (tableID2 == 0)
                sFormat += " AND TableID = " + tableID.ToString();
            else
                sFormat += " AND (TableID = " + tableID.ToString() + " OR TableID = " + tableID2.ToString() + ")";
            if (masterKey != "" && masterKey != "-")
                sFormat += " AND MasterTableID = " + masterTableID.ToString() + " AND MasterKeyValue = '" + masterKey.Replace("'", "''") + "'";
            return sFormat;
        }

        /// <summary>
        /// Returns the index at which CreateFindParametersPS stores keyValue.
        /// </summary>
        public int GetPreferredSizesItemsKeyColumn()
        {
            return 4;
        }

        /// <summary>
        /// Names the column that holds the key text of an item row, as set by
        /// CreatePreferredSizesItemsRow.
        /// </summary>
        public string GetPreferredSizesItemsDisplayName()
        {
            return "KeyValue";
        }

        /// <summary>
        /// Makes a two-step lookup. It finds the first TableID related to the type, then the first
        /// PreferredSizesGroupBy row for that table. It returns true and sets groupByTableID only
        /// when both steps find a row. Otherwise groupByTableID stays -1.
        /// </summary>
        public bool getPreferredSizesGroupByforCategoryTable(int typeID, out int groupByTableID)
        {
            bool groupBy = false;
            groupByTableID = -1;
            try
            {
                string sFirstQuery = "SELECT [TableID] FROM [PreferredSizesTypesRelations]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("TypeID", typeID.ToString());
                // Only the first matching relation row is used. If a type maps to several tables,
                // the others are ignored.
                DataTable dt = ReadTable("PreferredSizesTypesRelations", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    DataRow rItem = dt.Rows[0];
                    int tableID = System.Convert.ToInt32(rItem["TableID"]);
                    sFirstQuery = "SELECT * FROM [PreferredSizesGroupBy]";
                    filtersFirstQuery.Clear();
                    filtersFirstQuery.Add("TableID", tableID.ToString());
                    dt = ReadTable("PreferredSizesGroupBy", sFirstQuery, filtersFirstQuery);
                    if (dt.Rows.Count > 0)
                    {
                        groupBy = true;
                        rItem = dt.Rows[0];
                        groupByTableID = System.Convert.ToInt32(rItem["GroupByTableID"]);
                    }
                }
            }
            catch (Exception)
            {

                // Any database or conversion error counts as "no grouping". groupByTableID keeps
                // whatever value it had reached, which is -1 unless the error came after it was
                // set.
                return false;
            }
            return groupBy;
        }
        
        /// <summary>
        /// Works in the reverse direction of getPreferredSizesGroupByforCategoryTable. Given a
        /// group-by table ID, it returns the TableID of the first PreferredSizesGroupBy row that
        /// points to it, or -1 when there is none or the lookup fails.
        /// </summary>
        public int getPreferredSizesGroupByTable(int tableID)
        {
            try
            {
                string sFirstQuery = "SELECT [TableID] FROM [PreferredSizesGroupBy]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("GroupByTableID", tableID.ToString());
                DataTable dt = ReadTable("PreferredSizesGroupBy", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    DataRow rItem = dt.Rows[0];
                    int groupByTableID = System.Convert.ToInt32(rItem["TableID"]);
                    return groupByTableID;
                }
            }
            catch (Exception)
            {
                return -1;
            }
            return -1;
        }
        
        /// <summary>
        /// Reads the description of one preferred-sizes table by ID. It returns true only when a
        /// row exists and all five columns are read. All out values start as empty strings, so
        /// callers get "" on failure.
        /// </summary>
        public bool getPreferredSizesTableInfo(int ID, out string tableName, out string databaseName, out string keyColumnName,
            out string keyColumnType, out string runNameColumn)
        {
            tableName = "";
            databaseName = "";
            keyColumnName = "";
            keyColumnType = "";
            runNameColumn = "";
            try
            {
                string sFirstQuery = "SELECT * FROM [PreferredSizesTables]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("ID", ID.ToString());
                DataTable dt = ReadTable("PreferredSizesTables", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    DataRow rItem = dt.Rows[0];
                    // DataRow values are turned into strings with ToString, so a DBNull column
                    // comes back as an empty string rather than an error.
                    tableName = rItem["TableName"].ToString();
                    databaseName = rItem["DatabaseName"].ToString();
                    keyColumnName = rItem["KeyColumnName"].ToString();
                    keyColumnType = rItem["KeyColumnType"].ToString();
                    runNameColumn = rItem["RunNameColumnName"].ToString();
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the number of rows in PreferredSizesCategories, or 0 if the read fails. Callers
        /// use it as the upper bound for rowNumber in getPreferredSizesCategory.
        /// </summary>
        public int getPreferredSizesCategoryCount()
        {
            try
            {
                string sFirstQuery = "SELECT * FROM [PreferredSizesCategories]";
                DataTable dt = ReadTable("PreferredSizesCategories", sFirstQuery);
                return dt.Rows.Count;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        
        /// <summary>
        /// Reads the whole categories table on every call and picks the row at rowNumber in the
        /// order returned. An index outside 0 to count minus 1 throws inside the try, which leaves
        /// id at -1 and runName empty.
        /// </summary>
        public void getPreferredSizesCategory(int rowNumber, out int id, out string runName)
        {
            id = -1;
            runName = "";
            try
            {
                string sFirstQuery = "SELECT * FROM [PreferredSizesCategories]";
                DataTable dt = ReadTable("PreferredSizesCategories", sFirstQuery);
                DataRow rItem = dt.Rows[rowNumber];
                runName = rItem["RunName"].ToString();
                id = System.Convert.ToInt32(rItem["ID"]);
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Counts the type rows assigned to a category. It returns -1 on error, unlike
        /// getPreferredSizesCategoryCount, which returns 0 on error.
        /// </summary>
        public int getPreferredSizesCategoryAssignmentCount(int categoryID)
        {
            try
            {
                string sFirstQuery = "SELECT [TypeID] FROM [PreferredSizesCategoriesAssignment]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("CategoryID", categoryID.ToString());
                DataTable dt = ReadTable("PreferredSizesCategoriesAssignment", sFirstQuery, filtersFirstQuery);
                return dt.Rows.Count;
            }
            catch (Exception)
            {
                return -1;
            }
        }
        
        /// <summary>
        /// Returns the RunName of the rowNumber-th type assigned to the category, sorted by type
        /// RunName, and sets typeID. It gives "" and typeID -1 on error or when rowNumber is out of
        /// range.
        /// </summary>
        public string getPreferredSizesCategoryAssignment(int categoryID, int rowNumber, out int typeID)
        {
            typeID = -1;
            try
            {
                string sFirstQuery = "SELECT PreferredSizesCategoriesAssignment.TypeID, PreferredSizesTypes.RunName" +
                    " FROM PreferredSizesCategoriesAssignment,PreferredSizesTypes";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("PreferredSizesCategoriesAssignment.CategoryID", categoryID.ToString());
                // The two tables are listed in the FROM clause without a JOIN. This condition is
                // passed to ReadTable as extra text starting with AND to link each assignment to
                // its type row.
                string joinClause = " AND PreferredSizesCategoriesAssignment.TypeID=PreferredSizesTypes.ID";
                string orderBy = "PreferredSizesTypes.RunName";
                DataTable dt = ReadTable("PreferredSizesCategoriesAssignment", sFirstQuery, filtersFirstQuery, orderBy, 
                    joinClause);
                // rowNumber is meant to run from 0 to getPreferredSizesCategoryAssignmentCount
                // minus 1 for the same category. Both methods filter on CategoryID, so their row
                // counts agree.
                DataRow rItem = dt.Rows[rowNumber];
                typeID = System.Convert.ToInt32(rItem["TypeID"]);
                return rItem["RunName"].ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }
      
        /// <summary>
        /// Same first step as getPreferredSizesGroupByforCategoryTable. It returns the first
        /// TableID related to the type, or -1 when there is none or an error occurs.
        /// </summary>
        public int getPreferredSizesTypeTable(int typeID)
        {
            int itable = -1;
            try
            {
                string sFirstQuery = "SELECT [TableID] FROM [PreferredSizesTypesRelations]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("TypeID", typeID.ToString());
                DataTable dt = ReadTable("PreferredSizesTypesRelations", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    DataRow rItem = dt.Rows[0];
                    itable = System.Convert.ToInt32(rItem["TableID"]);
                }
            }
            catch (Exception)
            {
                return itable;
            }
            return itable;
        }
        /// <summary>
        /// Follows PreferredSizesTablesRelations from a master table to its first SubTableID. It
        /// returns -1 if there is no relation or the read fails.
        /// </summary>
        public int getPreferredSizesTableRelationID(int ID)
        {
            int sublwTable = -1;
            try
            {
                string sFirstQuery = "SELECT [SubTableID] FROM [PreferredSizesTablesRelations]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("MasterTableID", ID.ToString());
                DataTable dt = ReadTable("PreferredSizesTablesRelations", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    DataRow rItem = dt.Rows[0];
                    sublwTable = System.Convert.ToInt32(rItem["SubTableID"]);
                }
            }
            catch (Exception)
            {
                return sublwTable;
            }
            return sublwTable;
        }
        /// <summary>
        /// Looks up the sub-category name stored for a type ID. It returns "" when there is no row
        /// or on error.
        /// </summary>
        public string getPreferredSizesSubCategoryName(int ID)
        {
            string subCategoryName = "";
            try
            {
                string sFirstQuery = "SELECT [SubCategoryName] FROM [PreferredSizesTypeSubCategories]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("TypeID", ID.ToString());
                DataTable dt = ReadTable("PreferredSizesTypeSubCategories", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    subCategoryName = dt.Rows[0]["SubCategoryName"].ToString();
                }
            }
            catch (Exception)
            {
                return subCategoryName;
            }
            return subCategoryName;
        }
     
        /// <summary>
        /// Returns the ID and RunName of profiles for one country, plus the names of those two
        /// columns for binding. It returns null on error, so callers must check the result before
        /// use.
        /// </summary>
        public DataTable getPreferredSizesProfiles(int countryID, out string ProfileIDCol, out string displayNameCol)
        {
            ProfileIDCol = "ID";
            displayNameCol = "RunName";
            try
            {
                string sFirstQuery = "SELECT [ID], [RunName] FROM [PreferredSizesProfiles]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("Country", countryID.ToString());
                return ReadTable("PreferredSizesProfiles", sFirstQuery,filtersFirstQuery);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the distinct Country values of the profiles. When All is false, only countries
        /// with at least one profile whose Selected is nonzero are returned. It returns null on
        /// error.
        /// </summary>
        public DataTable getPreferredSizesProfileCountries(bool All, out string columnName)
        {
            columnName = "Country";
            try
            {
                string sFirstQuery = "SELECT DISTINCT [Country] FROM [PreferredSizesProfiles]";
                if (!All)
                {
                    sFirstQuery += " WHERE [Selected] <> 0";
                }
                return ReadTable("PreferredSizesProfiles",sFirstQuery);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Appends a new profile, marked as selected, and returns its ID. There is no try block, so
        /// database errors and the empty-table case reach the caller.
        /// </summary>
        public int AddPreferredSizesProfile(string name, int countryID)
        {
            int ID = -1;

            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlSelect = String.Format("SELECT * FROM {0}", "PreferredSizesProfiles");
                using (DbDataAdapter da = db.CreateDataAdapter())
                {
                    da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                    DbCommandBuilder cb = db.CreateCommandBuilder(da);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";

                    DataTable dt = new DataTable("PreferredSizesProfiles");
                    da.Fill(dt);
                    dt.DefaultView.Sort = "ID ASC";
                    int numberOfRows = dt.Rows.Count;
                    // The new ID is one more than the ID in the last row of Rows, in the order
                    // Fill returned them. For example, a last ID of 7 gives 8. On an empty table
                    // the index is -1 and this line throws.
                    ID = System.Convert.ToInt32(dt.Rows[numberOfRows - 1]["ID"]);
                    ID++;
                    DataRow rNew = dt.NewRow();
                    rNew["ID"] = ID;
                    rNew["RunName"] = name;
                    rNew["Country"] = countryID;
                    rNew["Selected"] = true;
                    dt.Rows.Add(rNew);
                    // The new row is the only row with state Added. This single Update therefore
                    // inserts just that one row.
                    da.Update(dt);
                }
            }

            return ID;
        }

        /// <summary>
        /// Copies every item row of profile oldID into new rows that belong to newID, with all
        /// other columns kept. Typically this follows AddPreferredSizesProfile to give a new
        /// profile the items of an existing one.
        /// </summary>
        public void DuplicatePreferredSizesProfileItems(int oldID, int newID)
        {
            DataTable dtItems = new DataTable("PreferredSizesItems");

            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlSelect = String.Format("SELECT * FROM {0}", "PreferredSizesItems");
                using (DbDataAdapter da = db.CreateDataAdapter())
                {
                    da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                    DbCommandBuilder cb = db.CreateCommandBuilder(da);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                    da.FillSchema(dtItems, SchemaType.Source);
                    // The whole items table is loaded only so that NewRow gives rows with the
                    // right schema. The existing rows stay Unchanged and are not written.
                    da.Fill(dtItems);
                    string sFirstQuery = "SELECT * FROM [PreferredSizesItems]";
                    Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                    filtersFirstQuery.Add("ProfileID", oldID.ToString());
                    // The rows to copy come from a separate filtered read, so the source rows are
                    // independent of the rows being added to dtItems.
                    DataTable dt = ReadTable("PreferredSizesItems", sFirstQuery, filtersFirstQuery);
                    foreach (DataRow rItem in dt.Rows)
                    {
                        DataRow rNew = dtItems.NewRow();
                        rNew["TypeID"] = rItem["TypeID"];
                        rNew["CategoryID"] = rItem["CategoryID"];
                        rNew["ProfileID"] = newID;
                        rNew["TableID"] = rItem["TableID"];
                        rNew["KeyValue"] = rItem["KeyValue"];
                        rNew["MasterTableID"] = rItem["MasterTableID"];
                        rNew["MasterKeyValue"] = rItem["MasterKeyValue"];
                        dtItems.Rows.Add(rNew);
                    }
                    // Only the newly added rows are sent. If oldID has no items, nothing is
                    // written.
                    da.Update(dtItems.Select(null, null, DataViewRowState.Added));
                }
            }
        }

        /// <summary>
        /// Deletes the profile row and then its items. Any error during either step is swallowed,
        /// so the caller cannot tell whether anything was removed.
        /// </summary>
        public void DeleteProfile(int ID)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlDelete = "DELETE FROM [PreferredSizesProfiles] WHERE ID = " + ID.ToString();
                using (DbDataAdapter da = db.CreateDataAdapter())
                {
                    // The connection is opened outside the try block, so a failure to open does
                    // reach the caller.
                    conn.Open();
                    DbCommand cmdDelete = db.CreateCommand(sqlDelete, conn);
                    try
                    {
                        cmdDelete.ExecuteNonQuery();
                        // Runs only if the profile delete did not throw. It uses its own
                        // connection while this one is still open.
                        DeleteProfileSelectedItems(ID);
                    }
                    catch (Exception)
                    {
                    }
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// delete the entries in the preferrer sizes profile items table, if a profile is deleted
        /// </summary>
        /// <param name="ID">the id of the deleted profile</param>
        private void DeleteProfileSelectedItems(int ID)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlDelete = "DELETE FROM [PreferredSizesItems] WHERE ProfileID = " + ID.ToString();
                using (DbDataAdapter da = db.CreateDataAdapter())
                {
                    DbCommand cmdDelete = db.CreateCommand(sqlDelete, conn);
                    try
                    {
                        conn.Open();
                        cmdDelete.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                }
            }
        }
      
        /// <summary>
        /// Fixed value with no database lookup.
        /// </summary>
        public int getPreferredSizesSectionsID()
        {
            return 15;
        }

        /// <summary>
        /// Fixed value with no database lookup.
        /// </summary>
        public int getPreferredSizesSectionClassID()
        {
            return 1;
        }

        /// <summary>
        /// Always returns the fixed type ID 21. It also reads that type's RunName into name, which
        /// stays "" if the row is missing or the read fails.
        /// </summary>
        public int getPreferredSizesSectionGpID(out string name)
        {
            name = "";
            int ID = 21;
            try
            {
                string sFirstQuery = "SELECT [RunName] FROM [PreferredSizesTypes]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("ID", ID.ToString());
                DataTable dt = ReadTable("PreferredSizesTypes", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    DataRow rItem = dt.Rows[0];
                    name = rItem["RunName"].ToString();
                }
            }
            catch (Exception)
            {
            }
            return ID;
        }
       
        /// <summary>
        /// Finds the ID of a preferred-sizes table by name, looking only at entries whose
        /// DatabaseName is "AstorAddIn". It returns 0 when nothing matches or on error, unlike
        /// several lookups above that use -1.
        /// </summary>
        public int getPreferredSizesTableID(string tableName)
        {
            int ID = 0;
            try
            {
                string sFirstQuery = "SELECT * FROM [PreferredSizesTables]";
                Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                filtersFirstQuery.Add("DatabaseName", "AstorAddIn");
                filtersFirstQuery.Add("TableName", tableName);
                DataTable dt = ReadTable("PreferredSizesTables", sFirstQuery, filtersFirstQuery);
                if (dt.Rows.Count > 0)
                {
                    ID = System.Convert.ToInt32(dt.Rows[0]["ID"]);
                }
            }
            catch (Exception)
            {
                return ID;
            }
            return ID;
        }

        /// <summary>
        /// For each row of filter, looks up the key value found at column index in tableName. It
        /// collects the matching run name and key into a new two-column table. Keys that are not
        /// found are skipped, so the result can be shorter than filter. Any error returns null.
        /// </summary>
        public DataTable getSelectionForPSList(DataTable filter, int index, string tableName, string keyColumnName, string keyColumnType, string runNameColumn)
        {
            try
            {
                DataTable dt2 = new DataTable();
                DataColumn dc = new DataColumn();
                dc.DataType = System.Type.GetType("System.String");
                dc.ColumnName = runNameColumn;
                dt2.Columns.Add(dc);
                dc = new DataColumn();

                // Any keyColumnType other than "string" or "double" gives an Int32 column. This
                // includes an empty or misspelled type name.
                if (keyColumnType == "string")
                    dc.DataType = System.Type.GetType("System.String");
                else if (keyColumnType == "double")
                    dc.DataType = System.Type.GetType("System.Double");
                else
                    dc.DataType = System.Type.GetType("System.Int32");
                dc.ColumnName = keyColumnName;
                dt2.Columns.Add(dc);

                foreach (DataRow rItem in filter.Rows)
                {
                    // DBNull in the filter column becomes "", which is then looked up as an empty
                    // key.
                    string keyValue = rItem[index].ToString();
                    keyValue = keyValue.Replace("'", "''");
                    string sFirstQuery = "SELECT [" + runNameColumn + "], [" + keyColumnName + "] FROM [" + tableName + "]";
                    Dictionary<string, object> filtersFirstQuery = new Dictionary<string, object>();
                    filtersFirstQuery.Add(keyColumnName, keyValue);
                    DataTable dt = ReadTable(tableName, sFirstQuery, filtersFirstQuery);
                    if (dt.Rows.Count > 0)
                        dt2.Rows.Add(dt.Rows[0].ItemArray);
                }
                return dt2;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Updates the Material row whose Key equals key, or adds a new row. Empty strings for Fy,
        /// Fu, E and weight leave those columns as they are, or unset on a new row. All errors are
        /// swallowed.
        /// </summary>
        public void ModifyMaterialTable(string key, string name, int group, string weight, string hatch, string author, string drawing,
            string Fy, string Fu, string E )
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("Material");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "Material");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        // Select on the loaded table matches Key in memory. Doubling the quotes
                        // keeps the filter valid for keys that contain an apostrophe.
                        string filter = "Key = '" + key.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        // Only the first match is changed if several rows share the key.
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["RunName"] = name;
                            rItem["Group"] = group;
                            rItem["HatchPattern"] = hatch;
                            rItem["OwnerText"] = author;
                            rItem["Drawing"] = drawing;
                            if (Fy != "")
                                rItem["Fy"] = Fy;
                            if (Fu != "")
                                rItem["Fu"] = Fu;
                            if (E != "")
                                rItem["E"] = E;
                            if (weight != "")
                                rItem["weight"] = weight;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            // In a new row, both Key and RunName are set from name.
                            rNew["Key"] = name;
                            rNew["RunName"] = name;
                            rNew["Group"] = group;
                            rNew["HatchPattern"] = hatch;
                            rNew["OwnerText"] = author;
                            rNew["Drawing"] = drawing;
                            if (Fy != "")
                                rNew["Fy"] = Fy;
                            if (Fu != "")
                                rNew["Fu"] = Fu;
                            if (E != "")
                                rNew["E"] = E;
                            if (weight != "")
                                rNew["weight"] = weight;
                            dt.Rows.Add(rNew);
                        }
                        // Same write order as in SetPreferredSizesItems. Here only the one changed
                        // or added row has a state other than Unchanged.
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Upserts a Coating row by Key, setting RunName, OwnerText and Drawing. Errors are
        /// swallowed.
        /// </summary>
        public void ModifyCoatingTable(string key, string name, string author, string drawing)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("Coating");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "Coating");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        // Same in-memory match by Key as in ModifyMaterialTable. Only the first
                        // match is updated.
                        string filter = "Key = '" + key.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["RunName"] = name;
                            rItem["OwnerText"] = author;
                            rItem["Drawing"] = drawing;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            rNew["Key"] = key;
                            rNew["RunName"] = name;
                            rNew["OwnerText"] = author;
                            rNew["Drawing"] = drawing;
                            dt.Rows.Add(rNew);
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Upserts a ModelRole row by Key, setting RunName, OwnerText and ObjectGroup. Errors are
        /// swallowed.
        /// </summary>
        public void ModifyModelRoleTable(string key, string name, string author, int group)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("ModelRole");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "ModelRole");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        string filter = "Key = '" + key.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["RunName"] = name;
                            rItem["OwnerText"] = author;
                            // group goes into the ObjectGroup column of this table, not a column
                            // named Group as in Material.
                            rItem["ObjectGroup"] = group;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            rNew["Key"] = key;
                            rNew["RunName"] = name;
                            rNew["OwnerText"] = author;
                            rNew["ObjectGroup"] = group;
                            dt.Rows.Add(rNew);
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Upserts a BoltsCoating row by Key, setting only RunName and OwnerText. Errors are
        /// swallowed.
        /// </summary>
        public void ModifyBoltsCoatingTable(string key, string name, string author)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("BoltsCoating");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "BoltsCoating");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        string filter = "Key = '" + key.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["RunName"] = name;
                            rItem["OwnerText"] = author;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            rNew["Key"] = key;
                            rNew["RunName"] = name;
                            rNew["OwnerText"] = author;
                            dt.Rows.Add(rNew);
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Upserts a Notes row by Key, setting only its Description. Errors are swallowed.
        /// </summary>
        public void ModifyNotesTable(string key, string descr)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("Notes");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "Notes");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        string filter = "Key = '" + key.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["Description"] = descr;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            rNew["Key"] = key;
                            rNew["Description"] = descr;
                            dt.Rows.Add(rNew);
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Same upsert as ModifyNotesTable, applied to the ApprovalComment table.
        /// </summary>
        public void ModifyApprovalCommentTable(string key, string descr)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("ApprovalComment");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "ApprovalComment");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        string filter = "Key = '" + key.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["Description"] = descr;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            rNew["Key"] = key;
                            rNew["Description"] = descr;
                            dt.Rows.Add(rNew);
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Upserts a Texts row, matched by its Short column. The Long column is replaced when the
        /// row exists. Errors are swallowed.
        /// </summary>
        public void ModifyTextsTable(string sShort, string sLong)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("Texts");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "Texts");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        string filter = "Short = '" + sShort.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            DataRow rItem = foundRows[0];
                            rItem["Long"] = sLong;
                        }
                        else
                        {
                            DataRow rNew = dt.NewRow();
                            rNew["Short"] = sShort;
                            rNew["Long"] = sLong;
                            dt.Rows.Add(rNew);
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Matches approval statuses by RunName. It changes an existing status's Color, or adds a
        /// new status, only when no row already uses that color, so each color stays used by at
        /// most one status. If the color is taken, nothing is written and no error is reported.
        /// </summary>
        public void ModifyApprovalStatusTable(string name, string colorIndex)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    DataTable dt = new DataTable("ApprovalStatus");
                    string sqlSelect = String.Format("SELECT * FROM {0}", "ApprovalStatus");
                    using (DbDataAdapter da = db.CreateDataAdapter())
                    {
                        da.SelectCommand = db.CreateCommand(sqlSelect, conn);
                        DbCommandBuilder cb = db.CreateCommandBuilder(da);
                        cb.QuotePrefix = "[";
                        cb.QuoteSuffix = "]";
                        da.FillSchema(dt, SchemaType.Source);
                        da.Fill(dt);
                        string filter = "RunName = '" + name.Replace("'", "''") + "'";
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length > 0)
                        {
                            string filter2 = "Color = '" + colorIndex + "'";
                            // colorIndex must be a decimal integer string. ToInt32 throws on
                            // anything else, and that exception is swallowed by the outer catch.
                            if (dt.Select(filter2).Length == 0)
                                foundRows[0]["Color"] = System.Convert.ToInt32(colorIndex);
                        }
                        else
                        {
                            string filter2 = "Color = '" + colorIndex + "'";
                            if (dt.Select(filter2).Length == 0)
                            {
                                DataRow rNew = dt.NewRow();
                                // New IDs are searched upward from 22000 and take the first unused
                                // value. For example, if 22000 and 22001 exist, the new row gets
                                // 22002.
                                int id = 22000;
                                while (true)
                                {
                                    string filter3 = "Id = '" + id + "'";
                                    if (dt.Select(filter3).Length == 0)
                                        break;
                                    id++;
                                }
                                rNew["Id"] = id;
                                rNew["RunName"] = name;
                                rNew["Color"] = System.Convert.ToInt32(colorIndex);
                                dt.Rows.Add(rNew);
                            }
                        }
                        da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                        da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                        da.Update(dt.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Inserts a representation-mode profile by name and returns its Key, read back by a second
        /// query. It returns -1 if that query finds no row or anything fails.
        /// </summary>
        public int AddReprModeProfile(string profileName)
        {
            int key = -1;
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    conn.Open();
                    // The name is passed as a parameter, so quotes in it need no escaping.
                    string sqlInsert = "INSERT INTO ReprModeProfiles (ProfileName) VALUES (@profileName)";
                    DbCommand cmdInsert = db.CreateCommand(sqlInsert, conn);
                    DbParameter insertDataParameter = cmdInsert.CreateParameter();
                    insertDataParameter.ParameterName = "@profileName";
                    insertDataParameter.Value = profileName;
                    cmdInsert.Parameters.Add(insertDataParameter);
                    cmdInsert.ExecuteNonQuery();     
                    conn.Close();

                    // The Key is read back by name. If several profiles have the same name, the
                    // Key of the first row returned is used.
                    conn.Open();
                    sqlInsert = "SELECT Key FROM ReprModeProfiles WHERE ProfileName = @profileName";
                    DbCommand cmdInsert2 = db.CreateCommand(sqlInsert, conn);
                    DbParameter insertDataParameter2 = cmdInsert2.CreateParameter();
                    insertDataParameter2.ParameterName = "@profileName";
                    insertDataParameter2.Value = profileName;
                    cmdInsert2.Parameters.Add(insertDataParameter2);
                    DbDataReader dr1 = cmdInsert2.ExecuteReader();
                    if (dr1.HasRows)
                    {
                        dr1.Read();
                        key = dr1.GetInt32(0);
                    }
                    dr1.Close();
                    conn.Close();
                }
                return key;
            }
            catch (Exception)
            {
                return key;
            }
        }

        /// <summary>
        /// Deletes one row of ReprModeProfiles by Key. It does not touch the ObjectReprModes rows
        /// of that profile; DeleteFromObjReprModesTable handles those. Errors are swallowed.
        /// </summary>
        public void DeleteFromReprModeProfileTable(int key)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    conn.Open();
                    string sqlDelete = "DELETE FROM [ReprModeProfiles] WHERE [Key] = " + key.ToString();
                    DbCommand cmdDelete = db.CreateCommand(sqlDelete, conn);
                    cmdDelete.ExecuteNonQuery();
                    conn.Close();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns the whole ReprModeProfiles table through the inherited GetTable, together with
        /// the names of its key and display columns for binding.
        /// </summary>
        public DataTable GetReprModeProfiles( out string keyColName, out string displayColName)
        {
            keyColName = "Key";
            displayColName = "ProfileName";
            return GetTable("ReprModeProfiles");
        }

        /// <summary>
        /// Returns the Key of the first profile whose DefaultProfile is nonzero, or -1 if none is
        /// marked. There is no try block, so database errors reach the caller.
        /// </summary>
        public int GetDefaultReprModeProfileKey()
        {
            int key = -1;
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                conn.Open();
                string stirngQuery = "SELECT Key FROM ReprModeProfiles WHERE DefaultProfile <> 0";
                DbCommand cmdExecu = db.CreateCommand(stirngQuery, conn);
                DbDataReader dr1 = cmdExecu.ExecuteReader();
                if (dr1.HasRows)
                {
                    dr1.Read();
                    key = dr1.GetInt32(0);
                }
                dr1.Close();
                conn.Close();
            }
            return key;
        }

        /// <summary>
        /// Clears the default flag on every profile, then sets it on the given key, using the same
        /// open connection. If no profile has that key, the table is left with no default. The two
        /// updates are not wrapped in a transaction.
        /// </summary>
        public void SetDefaultReprModeProfileKey(int key)
        {
            string sqlUpdate = string.Empty;
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                conn.Open();
                sqlUpdate = "UPDATE ReprModeProfiles SET DefaultProfile = 0";
                DbCommand cmdUpdate = db.CreateCommand(sqlUpdate, conn);
                cmdUpdate.ExecuteNonQuery();
                sqlUpdate = string.Format("UPDATE ReprModeProfiles SET DefaultProfile = 1 WHERE Key = {0}", key);
                cmdUpdate = db.CreateCommand(sqlUpdate, conn);
                cmdUpdate.ExecuteNonQuery();
                conn.Close();
            }
        }

        /// <summary>
        /// Returns the whole ObjectReprModes table and the names of its three columns for binding.
        /// </summary>
        public DataTable GetObjReprMode(out string keyName, out string objName, out string reprModeName)
        {
            keyName = "ProfileKey";
            objName = "ObjectType";
            reprModeName = "ReprMode";
            return GetTable("ObjectReprModes");
        }

        /// <summary>
        /// Upserts the rows of table into ObjectReprModes. Rows are matched on the first two column
        /// values, and rows not in table are kept. The source rows must have the same column order
        /// as the database table, because whole ItemArrays are copied.
        /// </summary>
        public void ModifyObjReprMode(DataTable table)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                DataTable dt = new DataTable();
                string sqlSelect = "SELECT * FROM ObjectReprModes";
                using (DbDataAdapter da = db.CreateDataAdapter(sqlSelect, conn))
                {
                    DbCommandBuilder cb = db.CreateCommandBuilder(da);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                    da.FillSchema(dt, SchemaType.Source);
                    da.Fill(dt);
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        object key = table.Rows[i].ItemArray[0];
                        object objid = table.Rows[i].ItemArray[1];
                        // The filter uses the first two column names of the database table with
                        // unquoted values. It therefore assumes both values are numeric, for
                        // example "ProfileKey = 3 AND ObjectType = 12".
                        string filter = dt.Columns[0].ColumnName + " = " + key.ToString() + " AND " + dt.Columns[1].ColumnName + " = " + objid.ToString();
                        DataRow[] foundRows = dt.Select(filter);
                        if (foundRows.Length == 0)
                            dt.Rows.Add(table.Rows[i].ItemArray);
                        else
                            foundRows[0].ItemArray = table.Rows[i].ItemArray;
                    }
                    da.Update(dt.Select(null, null, DataViewRowState.Deleted));
                    da.Update(dt.Select(null, null, DataViewRowState.ModifiedCurrent));
                    da.Update(dt.Select(null, null, DataViewRowState.Added));
                }
            }
        }

        /// <summary>
        /// Removes every object representation mode of one profile, matched by ProfileKey. Errors
        /// are swallowed.
        /// </summary>
        public void DeleteFromObjReprModesTable(int key)
        {
            try
            {
                IDatabase db = DatabaseFactory.CreateDatabase();
                using (DbConnection conn = db.CreateConnection(GetDatabase()))
                {
                    conn.Open();
                    string sqlDelete = "DELETE FROM [ObjectReprModes] WHERE [ProfileKey] = " + key.ToString();
                    DbCommand cmdDelete = db.CreateCommand(sqlDelete, conn);
                    cmdDelete.ExecuteNonQuery();
                    conn.Close();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Returns only the ObjectReprModes rows of one profile, with the primary key loaded by
        /// FillSchema. It also returns the same three column names as GetObjReprMode. There is no
        /// try block, so errors reach the caller.
        /// </summary>
        public DataTable GetSpecificObjReprModes(int key, out string keyName, out string objName, out string reprModeName)
        {
            keyName = "ProfileKey";
            objName = "ObjectType";
            reprModeName = "ReprMode";
            DataTable dt = new DataTable();
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlSelect = "SELECT * FROM ObjectReprModes WHERE [ProfileKey] = " + key.ToString();
                using (DbDataAdapter da = db.CreateDataAdapter(sqlSelect, conn))
                {
                    DbCommandBuilder cb = db.CreateCommandBuilder(da);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";
                    da.FillSchema(dt, SchemaType.Source);
                    da.Fill(dt);
                }
            }
            return dt;
        }

        /// <summary>
        /// Every connection in this class is created for this database, so all the tables above are
        /// read from and written to the ASAViewer database.
        /// </summary>
        public override eDatabase GetDatabase()
        {
            return eDatabase.ASAViewer;
        }
    }
}
