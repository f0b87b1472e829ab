// Stand-in for the steel repository's SQLite database, through Mono.Data.Sqlite.
using System;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace ASRepository.SQLite
{
    public class SQLiteDatabase : IDatabase
    {
        static readonly object fileLock = new object();

        public DbConnection CreateConnection(eDatabase database)
        {
            string file = Path.Combine(DatabaseFactory.DataFolder, database + ".sqlite");
            lock (fileLock)
            {
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(DatabaseFactory.DataFolder);
                    string script = Path.Combine(DatabaseFactory.ScriptFolder, database + ".sql");
                    RunScript(file, File.Exists(script) ? File.ReadAllText(script) : "", false);
                }
            }
            return Open(file);
        }

        public DbConnection CreateConnection(DbFile file)
        {
            return Open(file.Path);
        }

        static SqliteConnection Open(string file)
        {
            return new SqliteConnection("Data Source=" + file + ";Version=3;");
        }

        /// <summary>Runs a script's statements in one transaction; with schemaOnly, only its CREATE statements.</summary>
        internal static void RunScript(string file, string script, bool schemaOnly)
        {
            using (SqliteConnection connection = Open(file))
            {
                connection.Open();
                using (DbTransaction transaction = connection.BeginTransaction())
                {
                    foreach (string statement in Regex.Split(Regex.Replace(script, @"^--.*$", "", RegexOptions.Multiline), @";\s*(?:\r?\n|$)"))
                    {
                        string sql = statement.Trim();
                        if (sql.Length == 0 || (schemaOnly && !sql.StartsWith("CREATE", StringComparison.OrdinalIgnoreCase)))
                            continue;
                        using (var command = new SqliteCommand(sql, connection, (SqliteTransaction)transaction))
                            command.ExecuteNonQuery();
                    }
                    transaction.Commit();
                }
            }
        }

        public DbCommand CreateCommand(string commandText, DbConnection connection)
        {
            return new SqliteCommand(commandText, (SqliteConnection)connection);
        }

        public DbDataAdapter CreateDataAdapter()
        {
            return new SqliteDataAdapter();
        }

        public DbDataAdapter CreateDataAdapter(string selectCommandText, DbConnection connection)
        {
            return new SqliteDataAdapter(selectCommandText, (SqliteConnection)connection);
        }

        public DbCommandBuilder CreateCommandBuilder()
        {
            return new SqliteCommandBuilder();
        }

        public DbCommandBuilder CreateCommandBuilder(DbDataAdapter adapter)
        {
            return new SqliteCommandBuilder((SqliteDataAdapter)adapter);
        }

        /// <summary>Lets go of the file: pooled connections to it are closed.</summary>
        public int DetachDatabase(DbFile file)
        {
            SqliteConnection.ClearAllPools();
            return 0;
        }

        public void CopyTable(eDatabase database, string originalTable, string targetTable, bool copyOnlySchema)
        {
            using (DbConnection connection = CreateConnection(database))
            {
                connection.Open();
                string sql = "CREATE TABLE [" + targetTable + "] AS SELECT * FROM [" + originalTable + "]" + (copyOnlySchema ? " WHERE 0" : "");
                using (DbCommand command = CreateCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }
    }
}

namespace ASRepository.Migration
{
    /// <summary>Brings a database file to the current schema: the tables of the steel database that it lacks are created.</summary>
    public sealed class DatabaseUpdater
    {
        public static DatabaseUpdater Instance { get; } = new DatabaseUpdater();

        public void UpdateDatabase(string databaseName)
        {
            string script = Path.Combine(DatabaseFactory.ScriptFolder, eDatabase.A360 + ".sql");
            if (File.Exists(script))
                SQLite.SQLiteDatabase.RunScript(databaseName, File.ReadAllText(script), true);
        }
    }
}
