// Stand-in for the steel repository's database interface and factory (ADO.NET over SQLite).
using System;
using System.Data.Common;
using System.IO;

namespace ASRepository
{
    public interface IDatabase
    {
        DbConnection CreateConnection(eDatabase database);
        DbConnection CreateConnection(DbFile file);
        DbCommand CreateCommand(string commandText, DbConnection connection);
        DbDataAdapter CreateDataAdapter();
        DbDataAdapter CreateDataAdapter(string selectCommandText, DbConnection connection);
        DbCommandBuilder CreateCommandBuilder();
        DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter);
        int DetachDatabase(DbFile file);
        void CopyTable(eDatabase database, string originalTable, string targetTable, bool copyOnlySchema);
    }

    public static class DatabaseFactory
    {
        // CodeBase, not Location: a test runner's shadow copy leaves the scripts behind.
        static readonly string binFolder = Path.Combine(Path.GetDirectoryName(new Uri(typeof(DatabaseFactory).Assembly.CodeBase).LocalPath), "data");

        /// <summary>Where the SQL scripts that create each database lie (NAME.sql, NAME being an eDatabase value).</summary>
        public static string ScriptFolder { get; set; } = binFolder;

        /// <summary>Where the database files are made from those scripts at first use (NAME.sqlite).</summary>
        public static string DataFolder { get; set; } = binFolder;

        public static IDatabase CreateDatabase()
        {
            return new SQLite.SQLiteDatabase();
        }
    }

    public static class DatabaseAccess
    {
        public static void DropTable(IDatabase database, DbConnection connection, string tableName)
        {
            using (DbCommand command = database.CreateCommand("DROP TABLE [" + tableName + "]", connection))
                command.ExecuteNonQuery();
        }
    }
}
