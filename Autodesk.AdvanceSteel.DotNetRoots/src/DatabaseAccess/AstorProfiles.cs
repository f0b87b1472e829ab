/*
 * Reads profile (section) data from the Profiles database through one shared instance. The profile
 * master table maps a class key (TypeNameText) to a run name, a subtype key and the name of the
 * table that holds that class's sections, and the other lookups chain through it. A section is
 * identified by an internal name made of the class key and the section key joined by a fixed
 * separator. Master, subtype and class-definition tables and each section table are read once and
 * cached until ResetCache. The numeric readers, the Revit conversion lookups and the ...ForPS list
 * builders query the database on every call.
 */
using ASRepository;
using ASRepository.SQLite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed class AstorProfiles : DatabaseAccessBasis
    {
        /// <summary>
        /// Caches the section tables read by getSectionsTable, keyed by table name without regard
        /// to case, so "abc" and "ABC" share one entry; ResetCache empties it.
        /// </summary>
        private readonly Dictionary<string, DataTable> sectionsDictionary = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private static readonly AstorProfiles instance = new AstorProfiles();
        /// <summary>
        /// Each field stays null until its accessor first reads the table; null means the table is
        /// read on the next request.
        /// </summary>
        private DataTable ProfileTypeClassDefinition, ProfileSubtypes, INFO, ProfileMasterTable;

        /// <summary>
        /// Joins class key and section key into an internal section name; splitSectionName and
        /// getSectionInternalName both depend on this exact text.
        /// </summary>
        private const string sectionNameSeparator = "#@§@#";

        private AstorProfiles() { }

        public DataTable getProfileTypeClassDefinitionTable()
        {
            if (ProfileTypeClassDefinition == null)
                ProfileTypeClassDefinition = base.ReadTable(nameof(ProfileTypeClassDefinition));
            return ProfileTypeClassDefinition;
        }

        public DataTable getProfileSubtypesTable()
        {
            if (ProfileSubtypes == null)
                ProfileSubtypes = ReadTable(nameof(ProfileSubtypes));
            return ProfileSubtypes;
        }

        /// <summary>
        /// Reads the INFO table on first access and returns the same instance on later accesses.
        /// </summary>
        public DataTable InfoTable
        {
            get
            {
                if (INFO == null)
                    INFO = base.ReadTable(nameof(INFO));

                return INFO;
            }
        }

        public DataTable getProfileMasterTable()
        {
            if (ProfileMasterTable == null)
                ProfileMasterTable = ReadTable(nameof(ProfileMasterTable));
            return ProfileMasterTable;
        }

        /// <summary>
        /// Drops the cached master, subtype and class-definition tables and every cached section
        /// table, so later calls read them from the database again.
        /// </summary>
        public override void ResetCache()
        {
            base.ResetCache();
            ProfileTypeClassDefinition = null;
            ProfileSubtypes = null;
            ProfileMasterTable = null;
            sectionsDictionary.Clear();
        }

        private bool isLanguageDependentTable(ref string tableName)
        {
            return false;
        }

        private void getLanguageDependentColumns(string tableName,out string[] runNameColumnsNames, out string[] currentInstalledColumnsNames, out string[] allLanguageColumnsNames)
        {
            runNameColumnsNames = new string[0];
            currentInstalledColumnsNames = new string[0];
            allLanguageColumnsNames = new string[0];
        }

        /// <summary>
        /// Splits an internal name on the separator, dropping empty pieces, and succeeds only when
        /// exactly two pieces remain. For example, "K1#@§@#S1" gives ("K1", "S1"). "K1#@§@#" leaves
        /// one piece and "a#@§@#b#@§@#c" leaves three, so both return false with empty outputs. A
        /// leading or trailing separator is tolerated because its empty piece is removed. A null
        /// name throws from Split.
        /// </summary>
        private bool splitSectionName(string sectionInternalName, out string sectionClassKey, out string sectionNameKey)
        {
            bool res = false;
            sectionClassKey = sectionNameKey = string.Empty;
            string[] names = sectionInternalName.Split(new string[] { sectionNameSeparator},StringSplitOptions.RemoveEmptyEntries);
            if(2==names.Length)
            {
                sectionClassKey = names[0];
                sectionNameKey = names[1];
                res = true;
            }
            return res;
        }
        
        public static AstorProfiles Instance { get { return instance; } }

        /// <summary>
        /// Finds the ProfileMasterTable row whose TypeNameText equals the key. Returns the first
        /// match, or null when the table is missing or nothing matches.
        /// </summary>
        public DataRow getSectionClassRowByKey(string profileMasterKey)
        {
            DataRow row = null;
            DataTable table = getProfileMasterTable();
            if (null!=table)
            {
                // Single quotes are doubled so the value stays one literal in the DataTable.Select
                // expression: a'b becomes 'a''b'. A null key filters on the empty string.
                DataRow[] selectedRows = table.Select("TypeNameText = '" + (profileMasterKey ?? string.Empty).Replace("'", "''") +"'");
                if(0!=selectedRows.Length)
                {
                    row = selectedRows[0];
                }
            }
            return row;
        }

        /// <summary>
        /// Same lookup as getSectionClassRowByKey, but on the RunName column;
        /// getSectionInternalName uses it to go from a class run name to the class row.
        /// </summary>
        public DataRow getSectionClassRowByRunName(string profileMasterRunName)
        {
            DataRow row = null;
            DataTable table = getProfileMasterTable();
            if (null != table)
            {
                DataRow[] selectedRows = table.Select("RunName = '" + (profileMasterRunName ?? string.Empty).Replace("'", "''") + "'");
                if (0 != selectedRows.Length)
                {
                    row = selectedRows[0];
                }
            }
            return row;
        }

        /// <summary>
        /// Returns a section table from the cache, or reads it on the first request. A table that
        /// TableExist rejects yields null and is not cached, so later calls check again. A null
        /// name throws from the dictionary.
        /// </summary>
        public DataTable getSectionsTable(string tableName)
        {
            DataTable table = null;
            if (sectionsDictionary.ContainsKey(tableName))
            {
                sectionsDictionary.TryGetValue(tableName, out table);
            }
            else
            {
                if ( TableExist(tableName))
                {
                    table = ReadTable(tableName);
                    sectionsDictionary.Add(tableName, table);
                }
            }
            return table;
        }

        /// <summary>
        /// Looks up a section by its key in the SectionName column of the given section table;
        /// returns null when the table or the row is absent.
        /// </summary>
        public DataRow getSectionRowByKey(string sectionsTableName,string sectionNameKey)
        {
            DataRow row = null;
            DataTable table = getSectionsTable( sectionsTableName );
            if(null!=table)
            {
                DataRow[] selectedRows = table.Select("SectionName = '"+(sectionNameKey ?? string.Empty).Replace("'", "''")+"'");
                if(0!=selectedRows.Length)
                {
                    row = selectedRows[0];
                }
            }
            return row;
        }

        /// <summary>
        /// getSectionInternalName uses this to turn a displayed section name back into its row;
        /// when several rows share the name, the first match wins.
        /// </summary>
        public DataRow getSectionRowByRunName(string sectionsTableName, string sectionNameRunName)
        {
            DataRow row = null;
            DataTable table = getSectionsTable(sectionsTableName);
            if (null != table)
            {
                // This filters on StandardName, the displayed name that getSectionName returns.
                DataRow[] selectedRows = table.Select("StandardName = '" + (sectionNameRunName ?? string.Empty).Replace("'", "''") + "'");
                if (0 != selectedRows.Length)
                {
                    row = selectedRows[0];
                }
            }
            return row;
        }


        /// <summary>
        /// Resolves a class key to the name of its section table through the master row's
        /// TableName. Returns an empty string when the row or the value is missing, and the numeric
        /// readers below pass that result to TableExist.
        /// </summary>
        public string getSectionTableName(string _profileMasterKey)
        {
            string table = string.Empty;
            DataRow sectionClassRow = getSectionClassRowByKey(_profileMasterKey);
            if(null!= sectionClassRow)
            {
                if (!sectionClassRow.IsNull("TableName"))
                {
                    table = sectionClassRow["TableName"].ToString();
                }
            }
            return table;
        }

        /// <summary>
        /// Finds a ProfileSubtypes row by SubtypeName; getSectionName uses it to turn a class's
        /// subtype key into its Description text.
        /// </summary>
        public DataRow getSectionSubTypeRowByKey(string sectionSubtypeKey)
        {
            DataRow row = null;
            DataTable table = getProfileSubtypesTable();
            if (null != table)
            {
                DataRow[] selectedRows = table.Select("[SubtypeName]='" + (sectionSubtypeKey ?? string.Empty).Replace("'", "''") + "'");
                if (0 != selectedRows.Length)
                {
                    row = selectedRows[0];
                }
            }
            return row;
        }

        /// <summary>
        /// Matches on Description, the text getSectionName returns as the subtype name, so this
        /// reverses that mapping.
        /// </summary>
        public DataRow getSectionSubTypeRowByRunName(string sectionSubtypeRunName)
        {
            DataRow row = null;
            DataTable table = getProfileSubtypesTable();
            if (null != table)
            {
                DataRow[] selectedRows = table.Select("[Description]='" + (sectionSubtypeRunName ?? string.Empty).Replace("'", "''") + "'");
                if (0 != selectedRows.Length)
                {
                    row = selectedRows[0];
                }
            }
            return row;
        }

        /// <summary>
        /// Turns an internal name into three display texts through three lookups. The class key
        /// gives the master row, with RunName as the class name and SubTypeName and TableName as
        /// keys. The section key is looked up in that section table for StandardName. The subtype
        /// key gives the subtype Description. Each output stays empty when its step finds nothing,
        /// and the method returns true only when all three are non-empty.
        /// </summary>
        public bool getSectionName(string sectionInternalName, out string sectionSubTypeName, out string sectionClassName, out string sectionName)
        {
            sectionSubTypeName = sectionClassName = sectionName = string.Empty;
            // sectionsTableName and sectionSubTypeKey start empty so the later lookups still run
            // when no class row is found; splitSectionName assigns sectionClassKey and
            // sectionNameKey.
            string sectionClassKey, sectionNameKey,sectionSubTypeKey, sectionsTableName = sectionSubTypeKey = string.Empty;

            if (splitSectionName( sectionInternalName,out sectionClassKey, out sectionNameKey))
            {
                DataRow sectionClassRow = getSectionClassRowByKey(sectionClassKey);
                if (null!= sectionClassRow)
                {
                    if(!sectionClassRow.IsNull("RunName"))
                    {
                        sectionClassName = sectionClassRow["RunName"].ToString();
                    }
                    if (!sectionClassRow.IsNull("SubTypeName"))
                    {
                        sectionSubTypeKey = sectionClassRow["SubTypeName"].ToString();
                    }
                    if (!sectionClassRow.IsNull("TableName"))
                    {
                        sectionsTableName = sectionClassRow["TableName"].ToString();
                    }
                }
                // This runs even without a class row, in which case getSectionsTable is asked for
                // an empty table name.
                DataRow sectionNameRow = getSectionRowByKey(sectionsTableName, sectionNameKey);
                if (null != sectionNameRow)
                {
                    if (!sectionNameRow.IsNull("StandardName"))
                    {
                        sectionName = sectionNameRow["StandardName"].ToString();
                    }
                }

                DataRow sectionSubTypeRow = getSectionSubTypeRowByKey(sectionSubTypeKey);
                if (null!= sectionSubTypeRow)
                {
                    if (!sectionSubTypeRow.IsNull("SubtypeName"))
                    {
                        sectionSubTypeName = sectionSubTypeRow["Description"].ToString();
                    }
                }
            }

            return (!string.IsNullOrEmpty(sectionSubTypeName) && !string.IsNullOrEmpty(sectionClassName) && !string.IsNullOrEmpty(sectionName)) ? true : false;
        }

        /// <summary>
        /// Builds the internal name from display names, the reverse of getSectionName. The class
        /// run name gives the master row, its TableName gives the section table, and the section's
        /// StandardName gives its SectionName. The result is TypeNameText + separator +
        /// SectionName, so class key K1 and section key S1 give "K1#@§@#S1". Returns empty when any
        /// step finds nothing or a needed column is null.
        /// </summary>
        public string getSectionInternalName(string sectionClassRunName, string sectionRunName)
        {
            string sectionInternalName = string.Empty;
            string sectionsTableName = string.Empty;
            string sectionClassKey = string.Empty;
            DataRow sectionClassrow = getSectionClassRowByRunName(sectionClassRunName);
            if (null != sectionClassrow)
            {
                if (!sectionClassrow.IsNull("TableName") && !sectionClassrow.IsNull("TypeNameText"))
                {
                    sectionsTableName = sectionClassrow["TableName"].ToString();
                    DataRow sectionrow = getSectionRowByRunName(sectionsTableName, sectionRunName);
                    if (null != sectionrow)
                    {
                        if (!sectionrow.IsNull("SectionName"))
                        {
                            sectionInternalName = sectionClassrow["TypeNameText"].ToString() + sectionNameSeparator + sectionrow["SectionName"].ToString();
                        }
                    }
                }
            }
            return sectionInternalName;
        }

        /// <summary>
        /// Reads the sectional area of one section: the class key picks the section table, and the
        /// section key is bound as a parameter while the table name is concatenated into the SQL.
        /// Returns 0.0 when the table does not exist, when no row matches, or when any exception
        /// occurs on open, execute or read, so 0.0 does not tell these cases apart.
        /// </summary>
        public double getSectionalArea(string _profileMasterKey, string _sectionKey)
        {
            string sTable = getSectionTableName(_profileMasterKey);
            double dArea = 0.0;
            if (TableExist(sTable))
            {
                string sSelect = "SELECT [A = Sectional Area] FROM [" + sTable + "] WHERE [SectionName] = @_sectionKey";
                IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
                using (DbConnection connection = sqliteInstance.CreateConnection(eDatabase.Profiles))
                {
                    DbCommand command = sqliteInstance.CreateCommand(sSelect, connection);
                    DbParameter param1 = command.CreateParameter();
                    param1.ParameterName = "@_sectionKey";
                    param1.Value = _sectionKey;
                    command.Parameters.Add(param1);
                    try
                    {
                        connection.Open();
                        DbDataReader reader = command.ExecuteReader();
                        // Only the first matching row is read.
                        if (reader.Read())
                            dArea = reader.GetDouble(0);
                        reader.Close();
                        return dArea;
                    }
                    catch (Exception e)
                    {
                        return dArea;
                    }
                }
            }


            return dArea;
        }

        /// <summary>
        /// Same pattern as getSectionalArea for the y-axis moment of inertia. Because the loop
        /// keeps reading, when several rows share a SectionName the last row's value is returned.
        /// </summary>
        public double getMomentOfInertia(string sTypeName, string sBeamType)
        {
            double moi = 0.0;
            string sTableName = Instance.getSectionTableName(sTypeName);
            if (TableExist(sTableName))
            {
                string sqlCmd = "SELECT [Iy = y - Moment of inertia] FROM [" + sTableName + "] WHERE [SectionName] = @sBeamType";
                IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
                using (DbConnection connection = sqliteInstance.CreateConnection(this.GetDatabase()))
                {
                    DbCommand command = sqliteInstance.CreateCommand(sqlCmd, connection);
                    DbParameter param1 = command.CreateParameter();
                    param1.ParameterName = "@sBeamType";
                    param1.Value = sBeamType;
                    command.Parameters.Add(param1);
                    try
                    {
                        connection.Open();
                        DbDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                            moi = reader.GetDouble(0);
                        reader.Close();
                        return moi;
                    }
                    catch (Exception e)
                    {
                        return moi;
                    }
                }
            }
            return moi;
        }

        /// <summary>
        /// Reads the plastic section modulus about y, or about z when the beam is rotated. As in
        /// getMomentOfInertia, the last matching row wins, and 0.0 comes back for a missing table
        /// or on any exception.
        /// </summary>
        public double getPlasticCrossSectModulus(string sTypeName, string sBeamType, bool bIsBeamRotated)
        {
            double cSectMod = 0.0;
            string sTableName = Instance.getSectionTableName(sTypeName);
            if (TableExist(sTableName))
            {
                string sqlCmd;
                // Only the selected column differs between the two queries; the parameter binding
                // below is shared by both.
                if (!bIsBeamRotated)
                    sqlCmd = "SELECT [Wy-pl = y - plastic section modulus] FROM [" + sTableName + "] WHERE [SectionName] = @sBeamType";
                else
                    sqlCmd = "SELECT [Wz-pl = z - plastic section modulus] FROM [" + sTableName + "] WHERE [SectionName] = @sBeamType";

                IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
                using (DbConnection connection = sqliteInstance.CreateConnection(this.GetDatabase()))
                {
                    DbCommand command = sqliteInstance.CreateCommand(sqlCmd, connection);
                    DbParameter param1 = command.CreateParameter();
                    param1.ParameterName = "@sBeamType";
                    param1.Value = sBeamType;
                    command.Parameters.Add(param1);
                    try
                    {
                        connection.Open();
                        DbDataReader reader = command.ExecuteReader();
                        while (reader.Read())
                            cSectMod = reader.GetDouble(0);
                        reader.Close();
                        return cSectMod;
                    }
                    catch (Exception e)
                    {
                        return cSectMod;
                    }
                }

            }
            return cSectMod;
        }

        /// <summary>
        /// Builds an explicit column list from the table's schema and passes it to the two-argument
        /// ReadTable instead of selecting *.
        /// </summary>
        public override DataTable ReadTable(string tableName)
        {
            // to read only the needed columns according to the current language and not all the columns
            DataTable schema = ReadTableSchema(tableName);
            string query = "SELECT ";

            foreach (DataColumn col in schema.Columns)
            {
                query += "[";
                query += col.ColumnName;
                query += "],";
            }
            // For schema columns Key and RunName of table T, the loop yields "SELECT
            // [Key],[RunName],". Remove drops the trailing comma, and the next line produces
            // "SELECT [Key],[RunName] FROM [T]".
            query = query.Remove(query.Length - 1);
            query = query + " FROM [" + tableName + "]";

            return ReadTable(tableName, query);
        }

        /// <summary>
        /// Wraps ReadTable(name) so that any failure, such as an unknown table, gives null instead
        /// of an exception.
        /// </summary>
        public DataTable getTableForPS(string name)
        {
            try
            {
                return ReadTable(name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public DataTable getSectionTableForPSList(out string displayColumnName, out string selectedColumnName)
        {
            // Return all the intances of the Masters classes table name, type name abbreviation and the run names
            displayColumnName = "RunName";
            // The out names tell the caller to show RunName and use TypeNameText as the value. The
            // empty condition string below means no WHERE clause, so every master row is read, and
            // any exception yields null.
            selectedColumnName = "TypeNameText";
            try
            {
                string query = "SELECT [TableName], [TypeNameText], [RunName]";
                return ReadTableForPS(ASRepository.SQLite.ASTable.ProfileMasterTable.ToString(), query, "");
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Keeps only the master rows whose TypeNameText appears in column index of the filter
        /// table, with one query per filter row and in filter order; values with no master row are
        /// skipped. Any exception, including a null filter or an index out of range, returns null.
        /// </summary>
        public DataTable getFilteredSectionTableForPSList(DataTable filter, int index)
        {
            try
            {
                // Create the output table and the columns
                DataTable selectionTable = new DataTable();
                // The three string columns are added in the same order as the SELECT list below,
                // because rows are copied by position through ItemArray.
                DataColumn col = new DataColumn();
                col.DataType = System.Type.GetType("System.String");
                col.ColumnName = "TableName";
                selectionTable.Columns.Add(col);
                col = new DataColumn();
                col.DataType = System.Type.GetType("System.String");
                col.ColumnName = "TypeNameText";
                selectionTable.Columns.Add(col);
                col = new DataColumn();
                col.DataType = System.Type.GetType("System.String");
                col.ColumnName = "RunName";
                selectionTable.Columns.Add(col);

                // Go through all the rows in the filter table and take the value from the correct column (index-column in the filter table)
                foreach (DataRow row in filter.Rows)
                {
                    string value = row[index].ToString();
                    string query = "SELECT [TableName], [TypeNameText], [RunName]";
                    Dictionary<string, object> whereClausePair = new Dictionary<string, object>();
                    whereClausePair.Add("TypeNameText", value);
                    DataTable resultTable = ReadTableForPS(ASRepository.SQLite.ASTable.ProfileMasterTable.ToString(), query, whereClausePair);
                    if (resultTable.Rows.Count > 0) // always a maximum of one element
                        selectionTable.Rows.Add(resultTable.Rows[0].ItemArray);
                }

                return selectionTable;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Same as getSectionTableForPSList, but limited to master rows whose SubTypeName equals
        /// subTypeName and with SubTypeName added to the columns; exceptions yield null.
        /// </summary>
        public DataTable getSectionTableForPS(string subTypeName, out string displayColumnName, out string selectedColumnName)
        {
            // Return all the intances of the Masters classes table name, subtype, type name abbreviation and the run names
            displayColumnName = "RunName";
            selectedColumnName = "TypeNameText";
            try
            {
                string query = "SELECT [TypeNameText],[TableName], [SubTypeName], [RunName]";
                Dictionary<string, object> whereClausePair = new Dictionary<string, object>();
                whereClausePair.Add("SubTypeName", subTypeName);
                return ReadTableForPS(ASRepository.SQLite.ASTable.ProfileMasterTable.ToString(), query, whereClausePair);
            }
            catch (Exception)
            {
                return null;
            }

        }

        /// <summary>
        /// Works in two steps: it looks up the master row for class key name to get its section
        /// table, then reads SectionName and StandardName from that table. Returns null when the
        /// class key has no master row or on any exception. The out names select StandardName for
        /// display and SectionName as the value.
        /// </summary>
        public DataTable getSectionsForPS(string name, out string displayColumnName, out string selectedColumnName)
        {
            displayColumnName = "StandardName";
            selectedColumnName = "SectionName";
            try
            {
                string query = "SELECT [TableName] FROM [ProfileMasterTable]";
                Dictionary<string, object> whereClausePair = new Dictionary<string, object>();
                whereClausePair.Add("TypeNameText", name);
                DataTable resultsTable = ReadTable(ASRepository.SQLite.ASTable.ProfileMasterTable.ToString(), query, whereClausePair, "", "");
                if (resultsTable.Rows.Count > 0)
                {
                    string TableName = resultsTable.Rows[0]["TableName"].ToString();
                    query = "SELECT [SectionName], [StandardName]";
                    // LIKE with 'zzzz%' matches any SectionName that starts with zzzz.
                    string whereStr = " WHERE [SectionName] Not Like 'zzzz%'"; // exlude forbidden values
                    resultsTable = ReadTableForPS(TableName, query, whereStr);
                    return resultsTable;
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Turns selected keys back into display rows from one of three sources, chosen by
        /// masterTableID: subtypes, master classes, or the sections of the class named by
        /// masterKeyValue. For each filter row, the value in column index is looked up and the
        /// first matching row is copied; misses are skipped. The result has runNameColumn first and
        /// keyColumnName second, and any exception gives null.
        /// </summary>
        public DataTable getSelectionForPSList(DataTable filter, int index, string runNameColumn, string masterKeyValue, int masterTableID, string keyColumnName)
        {
            try
            {
                // Create the output table and the columns
                DataTable selectionTable = new DataTable();
                // Columns are created in the same order in which each SELECT below returns its
                // fields, run name first and key second, because ItemArray copies by position.
                DataColumn col = new DataColumn();
                col.DataType = System.Type.GetType("System.String");
                col.ColumnName = runNameColumn;
                selectionTable.Columns.Add(col);
                col = new DataColumn();
                col.DataType = System.Type.GetType("System.String");
                col.ColumnName = keyColumnName; // SectionName/ SubtypeName /TypeNameText
                selectionTable.Columns.Add(col);

                // Go through all the rows in the filter table and take the value from the correct column (index-column in the filter table)
                if (masterTableID == (int)ASRepository.SQLite.ASTable.ProfileSubtypes)
                {
                    // In the subtype branch, the displayed value is the subtype Description.
                    foreach (DataRow row in filter.Rows) // go throug the filter table
                    {
                        string value = row[index].ToString();
                        string query = "SELECT [Description], [SubtypeName]";
                        Dictionary<string, object> whereClausePair = new Dictionary<string, object>();
                        whereClausePair.Add("SubTypeName", value);
                        DataTable resultTable = ReadTableForPS(ASRepository.SQLite.ASTable.ProfileSubtypes.ToString(), query, whereClausePair);
                        if (resultTable.Rows.Count > 0)
                            selectionTable.Rows.Add(resultTable.Rows[0].ItemArray);
                    }
                }
                else if (masterTableID == (int)ASRepository.SQLite.ASTable.ProfileTypeClassDefinition)
                {
                    // This branch reads RunName and TypeNameText from ProfileMasterTable.
                    foreach (DataRow row in filter.Rows) // go throug the filter table
                    {
                        string value = row[index].ToString();
                        string query = "SELECT [RunName],[TypeNameText]";
                        Dictionary<string, object> whereClausePair = new Dictionary<string, object>();
                        whereClausePair.Add("TypeNameText", value);
                        DataTable resultTable = ReadTableForPS(ASRepository.SQLite.ASTable.ProfileMasterTable.ToString(), query, whereClausePair);
                        if (resultTable.Rows.Count > 0) // always a maximum of one element
                            selectionTable.Rows.Add(resultTable.Rows[0].ItemArray);
                    }
                }
                else
                {
                    // Any other id is treated as sections: masterKeyValue names the class, and its
                    // master row supplies the section table. If no master row matches, the loop
                    // never runs and the result holds only the two columns.
                    string query = "SELECT * FROM [ProfileMasterTable]";
                    Dictionary<string, object> whereClausePair = new Dictionary<string, object>();
                    whereClausePair.Add("TypeNameText", masterKeyValue);

                    DataTable tableNameLookupTable = ReadTable(ASRepository.SQLite.ASTable.ProfileMasterTable.ToString(), query, whereClausePair, "", "");
                    if (tableNameLookupTable.Rows.Count > 0)
                    {
                        string tableName = tableNameLookupTable.Rows[0]["TableName"].ToString();

                        foreach (DataRow row in filter.Rows) // go throug the filter table
                        {
                            string value = row[index].ToString();
                            query = "SELECT [StandardName],[SectionName] FROM [" + tableName + "]";
                            Dictionary<string, object> whereClausePair2 = new Dictionary<string, object>();
                            whereClausePair2.Add("SectionName", value);
                            tableNameLookupTable = ReadTable(tableName, query, whereClausePair2, "", "");
                            if (tableNameLookupTable.Rows.Count > 0)
                                selectionTable.Rows.Add(tableNameLookupTable.Rows[0].ItemArray);
                        }
                    }
                }

                return selectionTable;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private DataTable ReadTableForPS(string tableName, string selectCmdText, string conditionCmdText)
        {
            string cmdString = selectCmdText;

            // Careful to not replace this with the ASRepository.SQLite-Function "AddTableName" because there is only a distinction for runname or englischname
            cmdString += " FROM [" + tableName + "]";
            // The condition is appended verbatim, so it must start with a space, as in " WHERE
            // ...", and an empty string reads every row.
            cmdString += conditionCmdText;

            return ReadTable(tableName, cmdString);
        }

        private DataTable ReadTableForPS(string tableName, string selectCmdText, Dictionary<string, object> whereClausePair)
        {
            string cmdString = selectCmdText;
            // Careful to not replace this with the ASRepository.SQLite-Function "AddTableName" because there is only a distinction for runname or englischname
            cmdString += " FROM [" + tableName + "]";

            // The FROM clause is built the same way, but the filter goes to the ReadTable overload
            // as column/value pairs instead of raw text.
            return ReadTable(tableName, cmdString, whereClausePair, "", "");
        }

        /// <summary>
        /// Get the profile class corresponding to Revit Profile Class name and Revit Profile Name
        /// </summary>
        /// <param name="RVTClass">Revit Profile Class name</param>
        /// <param name="RVTSection">Revit Profile Name</param>
        /// <param name="ASClass">Corresponding Advance Steel Profile Class name</param>
        /// <returns>true if successful</returns>
        public bool GetASProfile(string RVTClass, string RVTSection, out string ASClass, out string ASSection)
        {
            // Maps a Revit family and section to an Advance Steel class. RevitASProfileConversion
            // lists the candidate section tables for the family, the first table with a row whose
            // SectionName equals RVTSection wins, and ProfileMasterTable gives that table's
            // TypeNameText as ASClass. ASSection is set to RVTSection before any check and is not
            // changed afterwards. Returns false when an input is null or empty, when no table
            // matches, or when an exception occurs, which is swallowed.
            bool ret = false;
            ASClass = string.Empty;
            ASSection = RVTSection;
            if (String.IsNullOrEmpty(RVTClass) || String.IsNullOrEmpty(RVTSection))
            {
                return false;
            }

            List<string> ASTables = new List<string>();
            string query = "SELECT [ASProfileTable] FROM RevitASProfileConversion WHERE RevitFamily= @RVTClass";
            try
            {
                IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
                using (DbConnection connection = sqliteInstance.CreateConnection(this.GetDatabase()))
                {
                    connection.Open();
                    using (DbCommand command = sqliteInstance.CreateCommand(query, connection))
                    {
                        DbParameter param1 = command.CreateParameter();
                        param1.ParameterName = "@RVTClass";
                        param1.Value = RVTClass;
                        command.Parameters.Add(param1);
                        // The reader is disposed before the same command object is reused for the
                        // per-table queries below.
                        using (DbDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                ASTables.Add(reader.GetString(0));
                            }
                        }

                        string strTableFound = string.Empty;
                        // Tables are tried in the order the conversion query returned them, and
                        // the first one with a non-zero count stops the search.
                        foreach (string table in ASTables)
                        {
                            // The table name comes from the conversion table and is concatenated
                            // into the SQL; only the section name is a parameter.
                            query = "SELECT COUNT(*) FROM [" + table + "] WHERE SectionName=@RVTSection";
                            DbParameter param2 = command.CreateParameter();
                            param2.ParameterName = "@RVTSection";
                            param2.Value = RVTSection;
                            command.Parameters.Add(param2);
                            command.CommandText = query;
                            int record = Convert.ToInt32(command.ExecuteScalar());
                            if (0 != record)
                            {
                                strTableFound = table;
                                break;
                            }
                        }

                        if (!String.IsNullOrEmpty(strTableFound))
                        {
                            query = "SELECT TypeNameText FROM ProfileMasterTable WHERE TableName=@strTableFound";
                            command.CommandText = query;
                            DbParameter param3 = command.CreateParameter();
                            param3.ParameterName = "@strTableFound";
                            param3.Value = strTableFound;
                            command.Parameters.Add(param3);
                            using (DbDataReader reader = command.ExecuteReader())
                            {
                                if (reader.Read())
                                {
                                    ASClass = reader.GetString(0);
                                    ret = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            
            return ret;
        }

        /// <summary>
        /// Get the profile family names corresponding to Advance Steel profile class name 
        /// </summary>
        /// <param name="sectionClass"> Advance Steel profile class name</param>
        /// <returns>list of corresponding Revit profile family names</returns>
        public IReadOnlyList<string> GetFamilyNames(string sectionClass)
        {
            // Collects every RevitFamily whose conversion row points at the section table of class
            // sectionClass, through the join on table name. Duplicates are kept, and an empty list
            // means no mapping exists. Unlike GetASProfile, this method does not catch exceptions,
            // so errors on open or read reach the caller.
            List<string> families = new List<string>();
            string query = @"SELECT [RevitFamily] FROM RevitASProfileConversion 
                             INNER JOIN ProfileMasterTable ON RevitASProfileConversion.ASProfileTable = ProfileMasterTable.TableName 
                             WHERE ProfileMasterTable.TypeNameText=@sectionClass";

            IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = sqliteInstance.CreateConnection(this.GetDatabase()))
            {
                connection.Open();
                using (DbCommand command = sqliteInstance.CreateCommand(query, connection))
                {
                    DbParameter param1 = command.CreateParameter();
                    param1.ParameterName = "@sectionClass";
                    param1.Value = sectionClass;
                    command.Parameters.Add(param1);
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            families.Add(reader.GetString(0));
                        }
                    }
                }
            }
            return families;
        }

        /// <summary>
        /// Selects the Profiles database for the connections this class opens through GetDatabase.
        /// </summary>
        public override eDatabase GetDatabase() {  return eDatabase.Profiles; }
    }
}
