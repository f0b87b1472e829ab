using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using ASRepository;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
	/// <summary>
	/// Base of the database access singletons: reads tables of the database that GetDatabase names.
	/// A read that fails (a missing table, a wrong column) throws to the caller.
	/// </summary>
	public abstract class DatabaseAccessBasis
	{
		protected const string _SQL_SELECT_DETOBJQUALIFIERSET = "SELECT * FROM [DetObjQualifierSet]";

		private readonly Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>();

		public abstract eDatabase GetDatabase();

		/// <summary>
		/// Forgets the tables that GetTable keeps, so they are read again.
		/// </summary>
		public virtual void ResetCache()
		{
			tables.Clear();
		}

		/// <summary>
		/// The whole table with its schema (keys included), read once and kept until ResetCache.
		/// </summary>
		public DataTable GetTable(string tableName)
		{
			DataTable table;
			if (!tables.TryGetValue(tableName, out table))
			{
				table = Fill(tableName, "SELECT * FROM [" + tableName + "]", null, true);
				tables.Add(tableName, table);
			}
			return table;
		}

		public virtual DataTable ReadTable(string tableName)
		{
			return ReadTable(tableName, "SELECT * FROM [" + tableName + "]");
		}

		public DataTable ReadTable(string tableName, string selectCmdText)
		{
			return Fill(tableName, selectCmdText, null, false);
		}

		/// <summary>
		/// Adds a WHERE clause with one equality a filter (column = value, values as parameters).
		/// </summary>
		public DataTable ReadTable(string tableName, string selectCmdText, Dictionary<string, object> filters)
		{
			return ReadTable(tableName, selectCmdText, filters, "", "");
		}

		/// <summary>
		/// As the filtered read; joinClause is put after the filter conditions as it is (" AND a.X=b.Y"), and
		/// orderBy, when not empty, orders the rows.
		/// </summary>
		public DataTable ReadTable(string tableName, string selectCmdText, Dictionary<string, object> filters, string orderBy, string joinClause)
		{
			List<string> conditions = new List<string>();
			List<object> values = new List<object>();
			if (filters != null)
			{
				foreach (KeyValuePair<string, object> filter in filters)
				{
					conditions.Add("[" + filter.Key.Replace(".", "].[") + "] = @p" + values.Count);
					values.Add(filter.Value);
				}
			}
			string where = string.Join(" AND ", conditions) + joinClause;
			string query = selectCmdText;
			if (where.Trim().Length > 0)
				query += " WHERE " + (conditions.Count > 0 ? where : where.Trim().Substring(3));
			if (!string.IsNullOrEmpty(orderBy))
				query += " ORDER BY " + orderBy;
			return Fill(tableName, query, values, false);
		}

		/// <summary>
		/// The columns of the table, without rows.
		/// </summary>
		public DataTable ReadTableSchema(string tableName)
		{
			IDatabase database = DatabaseFactory.CreateDatabase();
			DataTable table = new DataTable(tableName);
			using (DbConnection connection = database.CreateConnection(GetDatabase()))
			using (DbDataAdapter adapter = database.CreateDataAdapter())
			{
				adapter.SelectCommand = database.CreateCommand("SELECT * FROM [" + tableName + "] WHERE 0 = 1", connection);
				adapter.FillSchema(table, SchemaType.Source);
			}
			return table;
		}

		public bool TableExist(string tableName)
		{
			IDatabase database = DatabaseFactory.CreateDatabase();
			using (DbConnection connection = database.CreateConnection(GetDatabase()))
			{
				connection.Open();
				DbCommand command = database.CreateCommand("SELECT COUNT(*) FROM sqlite_master WHERE type IN ('table', 'view') AND name = @name COLLATE NOCASE", connection);
				DbParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@name";
				parameter.Value = tableName;
				command.Parameters.Add(parameter);
				return System.Convert.ToInt64(command.ExecuteScalar()) > 0;
			}
		}

		private DataTable Fill(string tableName, string query, List<object> values, bool withSchema)
		{
			IDatabase database = DatabaseFactory.CreateDatabase();
			DataTable table = new DataTable(tableName);
			using (DbConnection connection = database.CreateConnection(GetDatabase()))
			using (DbDataAdapter adapter = database.CreateDataAdapter())
			{
				DbCommand command = database.CreateCommand(query, connection);
				for (int i = 0; values != null && i < values.Count; i++)
				{
					DbParameter parameter = command.CreateParameter();
					parameter.ParameterName = "@p" + i;
					parameter.Value = values[i] ?? System.DBNull.Value;
					command.Parameters.Add(parameter);
				}
				adapter.SelectCommand = command;
				if (withSchema)
					adapter.FillSchema(table, SchemaType.Source);
				adapter.Fill(table);
			}
			return table;
		}
	}
}
