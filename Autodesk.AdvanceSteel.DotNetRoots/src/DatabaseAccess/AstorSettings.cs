/*
 * Reads and writes default settings and default profiles in the astordb database through one
 * shared instance. Typed default lookups by key query the Default_INT, Default_STR and Default_DBL
 * tables. Each answer, including a miss, is kept in a per-type dictionary until ResetCache clears
 * it. The overloads taking a class number and name, and GetAnchorDefaults, go instead through a
 * DSCODBCCOMLib helper created in the constructor. The other members open a fresh connection per
 * call to update values, manage Default_Profile rows, and copy, drop, rename or fill tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ASRepository;
using DSCODBCCOMLib;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed class AstorSettings : DatabaseAccessBasis
    {

        /// <summary>
        /// An explicit static constructor, even an empty one, stops the type being marked
        /// beforefieldinit, so the instance field below is initialized when the class is first
        /// used.
        /// </summary>
        static AstorSettings()
        {
        }
        

        /// <summary>
        /// Built once during type initialization. Every caller shares it, along with its caches and
        /// its odbcUtils helper.
        /// </summary>
        private static readonly AstorSettings instance = new AstorSettings();
        
        /// <summary>
        /// If the helper cannot be created the failure is swallowed and odbcUtils stays null,
        /// so every overload that takes a defaultClass will then throw a NullReferenceException.
        /// </summary>
        private AstorSettings()
        {
            try
            {
                odbcUtils = new OdbcUtilsClass();
            }
            catch (Exception)
            {
            }
        }
        
        public static AstorSettings Instance
        {
            get
            {
                return instance;
            }
        }



        private readonly string _SQL_SELECT_DEFAULT = "SELECT [Value] FROM [{0}] WHERE [Key] = @key";

        private OdbcUtils odbcUtils;
        /// <summary>
        /// Per-type caches keyed by the exact key string, compared ordinally and case-sensitively.
        /// They hold misses as well as hits and are emptied only by ResetCache.
        /// </summary>
        private Dictionary<string, int> defaultInt = new Dictionary<string, int>();
        private Dictionary<string, string> defaultStr = new Dictionary<string, string>();
        private Dictionary<string, double> defaultDbl = new Dictionary<string, double>();

        /// <summary>
        /// Passes straight through to the helper with no caching, unlike the string-key overload.
        /// </summary>
        public int GetDefaultInt(int defaultClass, string defaultName)
        {
            return odbcUtils.GetDefaultInt(defaultClass, defaultName);
        }

        /// <summary>
        /// Returns 0 when the key has no row in Default_INT. The first lookup of a key queries the
        /// database and stores the result. Later calls for that key return the stored value until
        /// ResetCache.
        /// </summary>
        public int GetDefaultInt(string key)
        {
            int result = 0;

            bool ret = false;

            // ret becomes true only for a cached key, so an uncached key falls through to the
            // database query.
            if (defaultInt.ContainsKey(key))
            {
               ret = defaultInt.TryGetValue(key, out result);
            }

            if (!ret)
            {
                IDatabase database = DatabaseFactory.CreateDatabase();

                // Connects to eDatabase.astordb directly, the same value GetDatabase returns. An
                // exception while opening or querying propagates before the Add below, so nothing
                // is cached and the next call tries again.
                using (DbConnection connection = database.CreateConnection(eDatabase.astordb))
                {
                    connection.Open();

                    string sql = string.Format(_SQL_SELECT_DEFAULT, "Default_INT");
                    DbCommand command = database.CreateCommand(sql, connection);

                    DbParameter parameter1 = command.CreateParameter();
                    parameter1.ParameterName = "@key";
                    parameter1.Value = key;
                    command.Parameters.Add(parameter1);

                    // Only the first matching row is read; further rows with the same key are
                    // ignored.
                    DbDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        reader.Read();
                        result = reader.GetInt32(0);
                    }
                    reader.Close();
                }
                // A key with no row is cached as 0 too, so a row added later elsewhere is not seen
                // until ResetCache. Add cannot collide here because the key was just found absent.
                defaultInt.Add(key, result);
            }
            return result;
        }

        public string GetDefaultString(int defaultClass, string defaultName)
        {
            return odbcUtils.GetDefaultString(defaultClass, defaultName);
        }

        /// <summary>
        /// Same caching scheme as GetDefaultInt, over Default_STR; a missing key yields and caches
        /// an empty string.
        /// </summary>
        public string GetDefaultString(string key)
        {
            String result = "";

            bool ret = false;

            if (defaultStr.ContainsKey(key))
            {
                ret = defaultStr.TryGetValue(key, out result);
            }

            if (!ret)
            {
                IDatabase database = DatabaseFactory.CreateDatabase();

                using (DbConnection connection = database.CreateConnection(GetDatabase()))
                {
                    connection.Open();

                    string sql = string.Format(_SQL_SELECT_DEFAULT, "Default_STR");
                    DbCommand command = database.CreateCommand(sql, connection);

                    DbParameter parameter1 = command.CreateParameter();
                    parameter1.ParameterName = "@key";
                    parameter1.Value = key;
                    command.Parameters.Add(parameter1);

                    DbDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        reader.Read();
                        // Reads the first column of the first matching row only.
                        result = reader.GetString(0);
                    }
                    reader.Close();
                }
                defaultStr.Add(key, result);
            }
            return result;
        }

        public double GetDefaultDouble(int defaultClass, string defaultName)
        {
            return odbcUtils.GetDefaultDouble(defaultClass, defaultName);
        }

        /// <summary>
        /// Same caching scheme over Default_DBL; a missing key yields and caches 0.0.
        /// </summary>
        public double GetDefaultDouble(string key)
        {
            double result = 0;

            bool ret = false;

            if (defaultDbl.ContainsKey(key))
            {
                ret = defaultDbl.TryGetValue(key, out result);
            }

            if (!ret)
            {
                IDatabase database = DatabaseFactory.CreateDatabase();

                using (DbConnection connection = database.CreateConnection(GetDatabase()))
                {
                    connection.Open();

                    string sql = string.Format(_SQL_SELECT_DEFAULT, "Default_DBL");
                    DbCommand command = database.CreateCommand(sql, connection);

                    DbParameter parameter1 = command.CreateParameter();
                    parameter1.ParameterName = "@key";
                    parameter1.Value = key;
                    command.Parameters.Add(parameter1);

                    DbDataReader reader = command.ExecuteReader();
                    if (reader.HasRows)
                    {
                        reader.Read();
                        result = reader.GetDouble(0);
                    }
                    reader.Close();
                }
                defaultDbl.Add(key, result);
            }
            return result;
        }

        /// <summary>
        /// Sets the Value column of the row whose Key matches, in the named table. If no row has
        /// that key nothing changes and no row is inserted. Every exception, including a failed
        /// connection, is swallowed, so the caller gets no sign of failure. The GetDefault caches
        /// are not touched, so a cached value stays until ResetCache.
        /// </summary>
        public void SetStringValueInTable(string key, string value, string table)
        {
            try
            {
                IDatabase database = DatabaseFactory.CreateDatabase();
                using (DbConnection connection = database.CreateConnection(GetDatabase()))
                {
                    connection.Open();

                    // GetSchema lists the database tables and DataTable.Select filters them by
                    // name. Single quotes are doubled, so a name like a'b becomes the filter
                    // TABLE_NAME = 'a''b'. The update runs only when a match is found.
                    if (connection.GetSchema("Tables").Select(string.Format("TABLE_NAME = '{0}'", table.Replace("'", "''"))).Length > 0)
                    {
                        
                        // The table name goes into the SQL text inside brackets; only the value
                        // and the key travel as parameters.
                        string sql = string.Format("UPDATE [{0}] SET[Value]=@value  WHERE [Key]=@key", table);
                        DbCommand command = database.CreateCommand(sql, connection);

                        DbParameter parameter1 = command.CreateParameter();
                        DbParameter parameter2 = command.CreateParameter();

                        parameter1.ParameterName = "@value";
                        parameter1.Value = value;
                        command.Parameters.Add(parameter1);

                        parameter2.ParameterName = "@key";
                        parameter2.Value = key;
                        command.Parameters.Add(parameter2);

                        command.ExecuteNonQuery();
                    }

                }
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Works like SetStringValueInTable, but the value is an object and no DbType is set. The
        /// parameter takes its type from the runtime type of the boxed value.
        /// </summary>
        public void SetNumberValueInTable(string key, object value, string table)
        {
            try
            {
                IDatabase database = DatabaseFactory.CreateDatabase();
                using (DbConnection connection = database.CreateConnection(GetDatabase()))
                {
                    connection.Open();

                    if (connection.GetSchema("Tables").Select(string.Format("TABLE_NAME = '{0}'", table.Replace("'", "''"))).Length > 0)
                    {
                        
                        string sql = string.Format("UPDATE [{0}] SET[Value]=@value  WHERE [Key]=@key", table);
                        DbCommand command = database.CreateCommand(sql, connection);

                        DbParameter parameter1 = command.CreateParameter();
                        DbParameter parameter2 = command.CreateParameter();

                        parameter1.ParameterName = "@value";
                        parameter1.Value = value;
                        command.Parameters.Add(parameter1);

                        parameter2.ParameterName = "@key";
                        parameter2.Value = key;
                        command.Parameters.Add(parameter2);

                        command.ExecuteNonQuery();
                    }

                }
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// The helper returns the anchor length and fills the other four values through out
        /// parameters. This wrapper stores that return value in dAnchorLength.
        /// </summary>
        public void GetAnchorDefaults(int key, out string strAnchorType, out string strAnchorAssembly, out string strAnchorGrade, out double dAnchorDiameter, out double dAnchorLength)
        {
            dAnchorLength = odbcUtils.GetAnchorDefaults(key, out strAnchorType, out strAnchorAssembly, out strAnchorGrade, out dAnchorDiameter);
        }

        /// <summary>
        /// Resets the base state first, then empties the three typed caches so the next GetDefault
        /// call re-reads the database.
        /// </summary>
        public override void ResetCache()
        {
            base.ResetCache();

            defaultInt.Clear();
            defaultStr.Clear();
            defaultDbl.Clear();
        }

        /// <summary>
        /// Returns every NameProfile in the order the reader yields them; the query has no ORDER
        /// BY. An empty table gives an empty array.
        /// </summary>
        public String[] GetDefaultsProfiles()
        {
            List<String> profiles = new List<string>();

            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();

              
                string sql = "SELECT NameProfile FROM Default_Profile";
                DbCommand command = database.CreateCommand(sql, connection);

                DbDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        profiles.Add(reader.GetString(0));
                    }
                }
                reader.Close();
            }

            return profiles.ToArray();
        }

        /// <summary>
        /// The current profile is a row with a nonzero DefaultProfile flag. Only the first such row
        /// is read. If no row is flagged, the result is String.Empty.
        /// </summary>
        public String GetDefaultsCurrentProfile()
        {
            string profile = String.Empty;

            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();


                string sql = "SELECT NameProfile FROM Default_Profile WHERE DefaultProfile <> 0";
                DbCommand command = database.CreateCommand(sql, connection);

                DbDataReader reader = command.ExecuteReader();
                if (reader.HasRows)
                {
                    reader.Read();
                    profile = reader.GetString(0);
                }
                reader.Close();
            }

            return profile;
        }

        /// <summary>
        /// The new row gets DefaultProfile 0, so adding a profile here does not change which one is
        /// current.
        /// </summary>
        public void AddProfile(String profile)
        {

            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();


                string sql = "INSERT INTO Default_Profile (NameProfile, DefaultProfile) VALUES(@profile, 0)";
                DbCommand command = database.CreateCommand(sql, connection);

                DbParameter parameter1 = command.CreateParameter();
                parameter1.ParameterName = "@profile";
                parameter1.Value = profile;
                command.Parameters.Add(parameter1);

                command.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// Clearing every flag first and then setting the named rows leaves only rows with that
        /// name flagged. If no row has that name, nothing is flagged afterwards and
        /// GetDefaultsCurrentProfile returns an empty string.
        /// </summary>
        public void SetProfileAsDefault(String profile)
        {
            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();

              
                // Resets the flag on all rows, including the profile about to be set.
                string sql = "UPDATE Default_Profile SET DefaultProfile = 0";
                DbCommand command = database.CreateCommand(sql, connection);
                command.ExecuteNonQuery();

              
                 sql = "UPDATE Default_Profile SET DefaultProfile = 1 WHERE NameProfile = @profile";
                 DbCommand command2 = database.CreateCommand(sql, connection);

                DbParameter parameter1 = command2.CreateParameter();
                parameter1.ParameterName = "@profile";
                parameter1.Value = profile;
                command2.Parameters.Add(parameter1);

                command2.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// Renames every row whose name equals oldProfile and leaves the DefaultProfile flag as it
        /// was, so a renamed current profile stays current. No row changes if oldProfile is absent.
        /// </summary>
        public void RenameProfile(String oldProfile, String newProfile)
        {

            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();


                string sql = "UPDATE Default_Profile SET NameProfile = @newName WHERE NameProfile = @oldName";
                DbCommand command = database.CreateCommand(sql, connection);

                DbParameter parameter1 = command.CreateParameter();
                parameter1.ParameterName = "@newName";
                parameter1.Value = newProfile;
                command.Parameters.Add(parameter1);

                DbParameter parameter2 = command.CreateParameter();
                parameter2.ParameterName = "@oldName";
                parameter2.Value = oldProfile;
                command.Parameters.Add(parameter2);

                command.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// Deletes all rows with that name. If the deleted profile was the only flagged row, none
        /// is flagged afterwards and GetDefaultsCurrentProfile returns an empty string.
        /// </summary>
        public void DeleteProfile(String profile)
        {

            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();


                string sql = "DELETE FROM Default_Profile WHERE NameProfile=@profile";
                DbCommand command = database.CreateCommand(sql, connection);

                DbParameter parameter1 = command.CreateParameter();
                parameter1.ParameterName = "@profile";
                parameter1.Value = profile;
                command.Parameters.Add(parameter1);

                command.ExecuteNonQuery();
                connection.Close();
            }
        }

        /// <summary>
        /// copyOnlySchema is handed on unchanged to the database object. A null factory result
        /// means nothing is copied. Every exception is swallowed, so a failed copy is silent.
        /// </summary>
        public void CopyTable(string originalTable, string targetTable, bool copyOnlySchema)
        {
            try
            {
                IDatabase database = DatabaseFactory.CreateDatabase();
               
                if (database != null)
                {
                    database.CopyTable(GetDatabase(),originalTable, targetTable, copyOnlySchema);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the connection here and hands it, with the table name, to the shared DropTable
        /// routine.
        /// </summary>
        public void DropTable(string tableName)
        {
            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                connection.Open();
                ASRepository.DatabaseAccess.DropTable(database, connection, tableName);
            }
        }

        /// <summary>
        /// The copy is made directly so its errors reach the caller, and the original table is
        /// dropped only after the copy succeeds.
        /// </summary>
        public void RenameTable(string originalTable, string targetTable)
        {
            IDatabase database = DatabaseFactory.CreateDatabase();
            database.CopyTable(GetDatabase(), originalTable, targetTable, false);
            DropTable(originalTable);
        }

        /// <summary>
        /// Creates table.TableName by copying originalTable with copyOnlySchema set, then writes
        /// the caller's rows into it. CopyTable swallows its errors, so a failed copy only shows
        /// when the fill or update below fails.
        /// </summary>
        public void AddDefaultsTable(DataTable table, string originalTable)
        {
            CopyTable(originalTable, table.TableName, true);

            IDatabase database = DatabaseFactory.CreateDatabase();
            // The connection is not opened here; the data adapter opens and closes it itself for
            // FillSchema, Fill and Update.
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                // Copy keeps each row's RowState, and Update writes only Added, Modified or
                // Deleted rows. Rows the caller has already accepted, which are Unchanged, are
                // therefore not inserted.
                DataTable dataTable = table.Copy();

                string sql = string.Format("SELECT * FROM {0}", table.TableName);

                using (DbDataAdapter dataAdapter = database.CreateDataAdapter(sql, connection))
                {
                    // The builder supplies the INSERT, UPDATE and DELETE commands that Update
                    // needs, and bracket quoting is applied to the table and column names in them.
                    DbCommandBuilder cb = database.CreateCommandBuilder(dataAdapter);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";

                    // FillSchema adds the database's columns and primary key to the copy before
                    // Fill loads any rows already in the new table.
                    dataAdapter.FillSchema(dataTable, SchemaType.Source);
                    dataAdapter.Fill(dataTable);
                    dataAdapter.Update(dataTable);
                }
            }
        }

        /// <summary>
        /// Inserts into an existing table the rows of table whose first-column value is not already
        /// there. Rows whose value already exists are skipped, not updated.
        /// </summary>
        public void AddTable(DataTable table)
        {
            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DataTable dataTable = new DataTable();
                
                string sql = string.Format("SELECT * FROM {0}", table.TableName);
                
                using (DbDataAdapter dataAdapter = database.CreateDataAdapter(sql, connection))
                {
                    DbCommandBuilder cb = database.CreateCommandBuilder(dataAdapter);
                    cb.QuotePrefix = "[";
                    cb.QuoteSuffix = "]";

          

                    dataAdapter.FillSchema(dataTable, SchemaType.Source);
                    dataAdapter.Fill(dataTable);

                    // The first column serves as the match key for each incoming row.
                    for (int i = 0; i < table.Rows.Count; i++)
                    {
                        object valTest = table.Rows[i].ItemArray[0];
                        string val = valTest.ToString();
                        // String values are quoted with embedded quotes doubled, so it's becomes
                        // 'it''s' and, with a first column called Code, the filter reads Code =
                        // 'it''s'. Other types use ToString, so 42 gives Code = 42.
                        if (valTest is string)
                        {
                            val = "'" + val.Replace("'", "''") + "'";
                        }
                        
                        // Select also sees rows added earlier in this loop, so a value repeated
                        // within table is added only once.
                        if (dataTable.Select(dataTable.Columns[0].ColumnName + " = " + val).Length == 0)
                            dataTable.Rows.Add(table.Rows[i].ItemArray);

                    }

                    // Rows are written deleted, then modified, then added. Only added rows arise
                    // in this method, but this order lets a key freed by a delete be reused by an
                    // insert.
                    dataAdapter.Update(dataTable.Select(null, null, DataViewRowState.Deleted));
                    dataAdapter.Update(dataTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                    dataAdapter.Update(dataTable.Select(null, null, DataViewRowState.Added));
                }

                
            }
        }
        /// <summary>
        /// Every connection opened through GetDatabase in this class targets astordb.
        /// </summary>
        public override eDatabase GetDatabase()
        {
            return eDatabase.astordb;
        }
    }
}
