// Stand-in for the kernel's ODBC helper COM object: message strings and defaults read from the steel database.
using System;
using System.Data.Common;
using ASRepository;

namespace DSCODBCCOMLib
{
    public interface OdbcUtils
    {
        string GetUPSString(int number);
        string GetGUIString(int number);
        string GetPrompt(string errorClass, string errorType, int number);
        int GetDefaultInt(int defaultClass, string defaultName);
        string GetDefaultString(int defaultClass, string defaultName);
        double GetDefaultDouble(int defaultClass, string defaultName);
        double GetAnchorDefaults(int key, out string anchorType, out string anchorAssembly, out string anchorGrade, out double anchorDiameter);
    }

    /// <summary>
    /// Strings come from the kUPS database (UPS_PRP, GUI_PRP, Prompts), defaults from the astordb database
    /// (Default_INT, Default_STR, Default_DBL by name, AnchorDefaults by key). What is not found reads as empty or 0.
    /// </summary>
    public class OdbcUtilsClass : OdbcUtils
    {
        public string GetUPSString(int number)
        {
            return Convert.ToString(Read(eDatabase.kUPS, "SELECT [Text] FROM [UPS_PRP] WHERE [Number] = @p0", number)?[0]) ?? "";
        }

        public string GetGUIString(int number)
        {
            return Convert.ToString(Read(eDatabase.kUPS, "SELECT [Text] FROM [GUI_PRP] WHERE [Number] = @p0", number)?[0]) ?? "";
        }

        public string GetPrompt(string errorClass, string errorType, int number)
        {
            return Convert.ToString(Read(eDatabase.kUPS, "SELECT [Text] FROM [Prompts] WHERE [Class] = @p0 AND [Type] = @p1 AND [Number] = @p2", errorClass, errorType, number)?[0]) ?? "";
        }

        public int GetDefaultInt(int defaultClass, string defaultName)
        {
            return Convert.ToInt32(Read(eDatabase.astordb, "SELECT [Value] FROM [Default_INT] WHERE [Key] = @p0", defaultName)?[0] ?? 0);
        }

        public string GetDefaultString(int defaultClass, string defaultName)
        {
            return Convert.ToString(Read(eDatabase.astordb, "SELECT [Value] FROM [Default_STR] WHERE [Key] = @p0", defaultName)?[0]) ?? "";
        }

        public double GetDefaultDouble(int defaultClass, string defaultName)
        {
            return Convert.ToDouble(Read(eDatabase.astordb, "SELECT [Value] FROM [Default_DBL] WHERE [Key] = @p0", defaultName)?[0] ?? 0.0);
        }

        public double GetAnchorDefaults(int key, out string anchorType, out string anchorAssembly, out string anchorGrade, out double anchorDiameter)
        {
            object[] row = Read(eDatabase.astordb, "SELECT [AnchorType], [Assembly], [Grade], [Diameter], [Length] FROM [AnchorDefaults] WHERE [Key] = @p0", key) ?? new object[] { "", "", "", 0.0, 0.0 };
            anchorType = Convert.ToString(row[0]);
            anchorAssembly = Convert.ToString(row[1]);
            anchorGrade = Convert.ToString(row[2]);
            anchorDiameter = Convert.ToDouble(row[3]);
            return Convert.ToDouble(row[4]);
        }

        /// <summary>The first row's values, or null when no row matches.</summary>
        static object[] Read(eDatabase db, string query, params object[] values)
        {
            IDatabase database = DatabaseFactory.CreateDatabase();
            using (DbConnection connection = database.CreateConnection(db))
            {
                connection.Open();
                DbCommand command = database.CreateCommand(query, connection);
                for (int i = 0; i < values.Length; i++)
                {
                    DbParameter parameter = command.CreateParameter();
                    parameter.ParameterName = "@p" + i;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    return row;
                }
            }
        }
    }
}
