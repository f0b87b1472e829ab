/*
 * Reads connection-joint and category data from the Rules database through one shared instance.
 * The single-value readers each open their own connection, bind the key as a parameter and return
 * the value through an out argument. Their bool result means no exception occurred, not that a row
 * was found. Two methods return whole tables sorted by SortOrder, and one fills a combo box from a
 * table's RunName column.
 */
using ASRepository;
using ASRepository.SQLite;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed class AstorRules : DatabaseAccessBasis
    {
        private static readonly AstorRules instance = new AstorRules();
        private AstorRules() { }
        public static AstorRules Instance { get { return instance; } }

        /// <summary>
        /// Returns true with both outputs empty when no joint matches. Only BitmapID is checked for
        /// null before both columns are read; if JointDescription is null, GetString throws and the
        /// method returns false, possibly after sBitmapID has already been set.
        /// </summary>
        public bool ReadJointDisplayedData(string jointInternalName, out string sBitmapID, out string sDescription)
        {
            string sSelect = "SELECT [BitmapID], [JointDescription]" +
                             " FROM [ConnectionCenter_Joints]" +
                             " WHERE [InternalName] = @jointInternalName;";

            sBitmapID = "";
            sDescription = "";

            IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = sqliteInstance.CreateConnection(eDatabase.Rules))
            {
                DbCommand command = sqliteInstance.CreateCommand(sSelect, connection);
                DbParameter param1 = command.CreateParameter();
                param1.ParameterName = "@jointInternalName";
                param1.Value = jointInternalName;
                command.Parameters.Add(param1);

                try
                {
                    connection.Open();
                    DbDataReader reader = command.ExecuteReader();

                    if (reader.Read())
                    {
                        if (false == reader.IsDBNull(0))
                        {
                            sBitmapID = reader.GetString(0);
                            sDescription = reader.GetString(1);
                        }
                    }
                    reader.Close();
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Looks up a category's bitmap by run name. Returns true with an empty sBitmapID when no
        /// row matches or the value is null, and false only when an exception occurs.
        /// </summary>
        public bool ReadCategoryBitmap(string sCategoryRunName, out string sBitmapID)
        {
            string sSelect = "SELECT [BitmapID]" +
                             " FROM [ConnectionCenter_Categories]" +
                             " WHERE [RunName] = @sCategoryRunName;";

            sBitmapID = "";

            IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = sqliteInstance.CreateConnection(GetDatabase()))
            {
                DbCommand command = sqliteInstance.CreateCommand(sSelect, connection);
                DbParameter param1 = command.CreateParameter();
                param1.ParameterName = "@sCategoryRunName";
                param1.Value = sCategoryRunName;
                command.Parameters.Add(param1);

                try
                {
                    connection.Open();
                    DbDataReader reader = command.ExecuteReader();

                    if (reader.Read())
                    {
                        if (!reader.IsDBNull(0))
                            sBitmapID = reader.GetString(0);
                    }

                    reader.Close();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true with an empty ruleRunName when nothing matches, and false only on an
        /// exception, like the other readers.
        /// </summary>
        public bool getJointRuleRunName(string jointInternalName, int oldHRLJoint, out string ruleRunName)
        {
            ruleRunName = "";
            string query = "";
            // A value of 1 reads JointName from Rules2nd by JointID; any other value, such as 0 or
            // 2, reads RuleRunName from HRLDefinition by InternalName.
            if (1 == oldHRLJoint) // 2nd joint
                query = "SELECT [JointName] FROM [Rules2nd] WHERE [JointID] = @jointInternalName;";
            else
                query = "SELECT [RuleRunName] FROM [HRLDefinition] WHERE [InternalName] = @jointInternalName;";

            IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = sqliteInstance.CreateConnection(GetDatabase()))
            {
                DbCommand command = sqliteInstance.CreateCommand(query, connection);
                DbParameter param1 = command.CreateParameter();
                param1.ParameterName = "@jointInternalName";
                param1.Value = jointInternalName;
                command.Parameters.Add(param1);

                try
                {
                    connection.Open();
                    DbDataReader reader = command.ExecuteReader();

                    if (reader.Read())
                    {
                        if (false == reader.IsDBNull(0))
                            ruleRunName = reader.GetString(0);
                    }

                    reader.Close();
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return true;
        }

        public DataTable ReadConnectionCenterJointsTable()
        {
            // Only these four columns are read, and the rows come back in SortOrder order.
            string query = "SELECT [InternalName], [ConnectionCategory], [ToolbarIcon], [HRLJoint]" +
                           " FROM [ConnectionCenter_Joints] ORDER BY [SortOrder]";
            return ReadTable("ConnectionCenter_Joints", query);
        }

        public DataTable ReadConnectionCenterCategoryTable()
        {
            string query = "SELECT [Key], [RunName], [ToolbarIcon] FROM [ConnectionCenter_Categories] ORDER BY [SortOrder]";
            return ReadTable("ConnectionCenter_Joints", query);
        }

        /// <summary>
        /// Clears the combo, then adds each RunName value from tableName in reader order; the table
        /// name is concatenated into the SQL. If an exception occurs, the method returns without
        /// reporting it, leaving any items already added in the combo.
        /// </summary>
        public void fillComboWithItemsFromTable(string tableName, ref System.Windows.Forms.ComboBox combo)
        {
            string value = "";
            combo.Items.Clear();
            string cmdString = "SELECT [RunName] FROM [" + tableName + "]";
            IDatabase sqliteInstance = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = sqliteInstance.CreateConnection(GetDatabase()))
            {
                DbCommand command = sqliteInstance.CreateCommand(cmdString, connection);
                try
                {
                    connection.Open();
                    DbDataReader reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        value = reader.GetString(0);
                        combo.Items.Add(value);
                    }
                    reader.Close();
                }
                catch (Exception e)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// This class caches no tables of its own, so only the base cache is cleared.
        /// </summary>
        public override void ResetCache()
        {
            base.ResetCache();
        }

        public override eDatabase GetDatabase() { return eDatabase.Rules; }
    }
}
