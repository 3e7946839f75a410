/*
 * Stand-in for the System.Data.OleDb members that DAL calls, compiled into DAL in place of
 * Mono's OleDb (which throws NotImplementedException) and of the Access database engine, which
 * can't be had here. The work is handed to Mono.Data.Sqlite on the file that the connection
 * string's Data Source names. DAL's Access SQL runs as it stands: SELECT TOP n becomes SQLite's
 * LIMIT n, and @name placeholders are bound by position, as OleDb binds them; IIf, [bracketed]
 * names and LIKE with % are SQLite's own.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal readonly SqliteConnection Sqlite;

        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder access = new DbConnectionStringBuilder();
            access.ConnectionString = connectionString;
            SqliteConnectionStringBuilder sqlite = new SqliteConnectionStringBuilder();
            // Only Data Source is read from the connection string. Provider and every other
            // keyword are ignored here, whereas the library's OleDbConnection rejects a connection
            // string that names no Provider.
            sqlite.DataSource = access["Data Source"].ToString().Replace('\\', Path.DirectorySeparatorChar);
            // Access opens only a database that exists.
            sqlite.FailIfMissing = true;
            Sqlite = new SqliteConnection(sqlite.ConnectionString);
        }

        public void Open()
        {
            if (Sqlite.State == ConnectionState.Open)
            {
                throw new InvalidOperationException("The connection is already open.");
            }
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite.Close();
        }

        public OleDbTransaction BeginTransaction()
        {
            return new OleDbTransaction(Sqlite.BeginTransaction());
        }
    }

    public class OleDbTransaction
    {
        internal readonly SqliteTransaction Sqlite;

        internal OleDbTransaction(SqliteTransaction transaction)
        {
            Sqlite = transaction;
        }

        public void Commit()
        {
            Sqlite.Commit();
        }

        public void Rollback()
        {
            Sqlite.Rollback();
        }
    }

    public class OleDbParameter
    {
        public OleDbParameter(string name, object value)
        {
            ParameterName = name;
            Value = value;
        }

        public string ParameterName { get; set; }

        public object Value { get; set; }
    }

    public class OleDbParameterCollection : List<OleDbParameter>
    {
        public OleDbParameter AddWithValue(string parameterName, object value)
        {
            OleDbParameter parameter = new OleDbParameter(parameterName, value);
            Add(parameter);
            return parameter;
        }
    }

    public class OleDbCommand
    {
        readonly string commandText;
        readonly OleDbConnection connection;
        readonly OleDbTransaction transaction;

        public OleDbCommand(string cmdText, OleDbConnection connection) : this(cmdText, connection, null)
        {
        }

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction)
        {
            commandText = cmdText;
            this.connection = connection;
            this.transaction = transaction;
            Parameters = new OleDbParameterCollection();
        }

        public OleDbParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            using (SqliteCommand command = ToSqlite())
            {
                return command.ExecuteNonQuery();
            }
        }

        public OleDbDataReader ExecuteReader()
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader());
        }

        public OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return new OleDbDataReader(ToSqlite().ExecuteReader(behavior));
        }

        /// <summary>
        /// The same statement in SQLite's words, with the k-th placeholder bound to Parameters[k]
        /// whatever the names; a placeholder without a value throws, as OleDb's does.
        /// </summary>
        internal SqliteCommand ToSqlite()
        {
            string text = commandText;
            Match top = Regex.Match(text, @"^\s*SELECT\s+TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
            {
                // LIMIT keeps exactly n rows, whereas Access's TOP n also keeps the rows tied with
                // the n-th one under ORDER BY. A TOP anywhere other than the start of the
                // statement reaches SQLite unchanged, and SQLite has no TOP.
                text = "SELECT " + text.Substring(top.Length) + " LIMIT " + top.Groups[1].Value;
            }
            SqliteCommand command = new SqliteCommand(connection.Sqlite);
            command.Transaction = transaction == null ? null : transaction.Sqlite;
            command.CommandText = Regex.Replace(text, @"'[^']*'|@\w+", match =>
            {
                if (match.Value[0] == '\'')
                {
                    return match.Value;
                }
                int position = command.Parameters.Count;
                if (position >= Parameters.Count)
                {
                    throw new InvalidOperationException("No value given for one or more required parameters.");
                }
                // A null Value is bound as SQL NULL here. The library's OleDb command instead
                // treats a null Value as unset and fails, and sends NULL only for DBNull.Value.
                command.Parameters.AddWithValue("@p" + position, Parameters[position].Value ?? DBNull.Value);
                return "@p" + position;
            });
            return command;
        }
    }

    public class OleDbDataReader
    {
        readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public bool Read()
        {
            return reader.Read();
        }

        public void Close()
        {
            reader.Close();
        }
    }

    public class OleDbDataAdapter : IDisposable
    {
        readonly OleDbCommand selectCommand;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection) : this(new OleDbCommand(selectCommandText, selectConnection))
        {
        }

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            this.selectCommand = selectCommand;
        }

        public int Fill(DataSet dataSet, string srcTable)
        {
            using (SqliteCommand command = selectCommand.ToSqlite())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
            {
                return adapter.Fill(dataSet, srcTable);
            }
        }

        public int Fill(DataTable dataTable)
        {
            using (SqliteCommand command = selectCommand.ToSqlite())
            using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
            {
                return adapter.Fill(dataTable);
            }
        }

        public void Dispose()
        {
        }
    }
}
