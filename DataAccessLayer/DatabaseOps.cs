using System;
using System.Data;
using System.IO;
using Microsoft.Data.Sqlite;

namespace DataAccessLayer
{
    /// <summary>
    /// The database, on SQLite in place of SQL Server. A database ships as a script,
    /// &lt;databaseDirectory&gt;/&lt;databaseName&gt;.sql (its schema and rows); attaching it loads the
    /// script into an in-memory database of that name, which lives while it stays attached.
    /// </summary>
    public static class DatabaseOps
    {
        private static SqliteConnection _attached;
        private static string _connectionString;

        public static void AttachDatabase(string databaseName, string databaseDirectory)
        {
            string script = File.ReadAllText(Path.Combine(databaseDirectory, databaseName + ".sql"));
            string connectionString = new SqliteConnectionStringBuilder
            {
                DataSource = databaseName,
                Mode = SqliteOpenMode.Memory,
                Cache = SqliteCacheMode.Shared,
                Pooling = false
            }.ToString();
            // Closing the connection that kept an earlier attachment alive drops that database.
            if (_attached != null) _attached.Dispose();
            _attached = new SqliteConnection(connectionString);
            _attached.Open();
            using (SqliteCommand command = _attached.CreateCommand())
            {
                command.CommandText = script;
                command.ExecuteNonQuery();
            }
            _connectionString = connectionString;
        }

        /// <summary>A command on a new connection to the attached database, with the given parameters (@p0, @p1, ...).</summary>
        internal static SqliteCommand Command(string sql, params object[] values)
        {
            if (_connectionString == null) throw new InvalidOperationException("No database is attached.");
            SqliteConnection connection = new SqliteConnection(_connectionString);
            connection.Open();
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
                command.Parameters.AddWithValue("@p" + i, values[i]);
            return command;
        }

        internal static object Scalar(string sql, params object[] values)
        {
            using (SqliteCommand command = Command(sql, values))
            using (command.Connection)
                return command.ExecuteScalar();
        }

        /// <summary>Adds a row to the table for each result row, column by column name.</summary>
        internal static void Fill(DataTable table, string sql, params object[] values)
        {
            using (SqliteCommand command = Command(sql, values))
            using (command.Connection)
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    DataRow row = table.NewRow();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = Convert.ChangeType(reader.GetValue(i), table.Columns[reader.GetName(i)].DataType);
                    table.Rows.Add(row);
                }
            }
        }
    }
}
