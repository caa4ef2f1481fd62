// Stand-in for System.Data.SqlServerCe (SQL Server Compact runs on Windows only): the members that
// DatabaseHelper and BlogBotDataLayer call, handing on to SQLite through Mono.Data.Sqlite. The given
// T-SQL runs as written; Translate changes only what SQLite lacks.
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Creates the database file named by a "Data Source=path" connection string.
    /// </summary>
    public class SqlCeEngine
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            SqliteConnection.CreateFile(new SqliteConnectionStringBuilder(_connectionString).DataSource);
        }
    }

    /// <summary>
    /// A connection to the database file; Guids are stored as text so that the sqlite3 tool shows them.
    /// </summary>
    public class SqlCeConnection : IDisposable
    {
        internal readonly SqliteConnection Connection;

        public SqlCeConnection(string connectionString)
        {
            Connection = new SqliteConnection(connectionString + ";BinaryGUID=False");
        }

        public ConnectionState State
        {
            get { return Connection.State; }
        }

        public void Open()
        {
            Connection.Open();
        }

        public void Close()
        {
            Connection.Close();
        }

        public SqlCeTransaction BeginTransaction()
        {
            return new SqlCeTransaction(Connection.BeginTransaction());
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    /// <summary>
    /// A transaction on a connection; a commit after a rollback throws, as in SQL CE.
    /// </summary>
    public class SqlCeTransaction : IDisposable
    {
        internal readonly SqliteTransaction Transaction;

        internal SqlCeTransaction(SqliteTransaction transaction)
        {
            Transaction = transaction;
        }

        public void Commit()
        {
            Transaction.Commit();
        }

        public void Rollback()
        {
            Transaction.Rollback();
        }

        public void Dispose()
        {
            Transaction.Dispose();
        }
    }

    /// <summary>
    /// A named value; its DbType follows the value as in SQL CE.
    /// </summary>
    public class SqlCeParameter
    {
        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; private set; }

        public object Value { get; set; }

        public DbType DbType
        {
            get { return ToSqlite().DbType; }
        }

        internal SqliteParameter ToSqlite()
        {
            return new SqliteParameter(ParameterName, Value);
        }
    }

    /// <summary>
    /// The parameters of a command.
    /// </summary>
    public class SqlCeParameterCollection : List<SqlCeParameter>
    {
    }

    /// <summary>
    /// A T-SQL command, run by SQLite after Translate.
    /// </summary>
    public class SqlCeCommand : IDisposable
    {
        private readonly SqlCeConnection _connection;
        private readonly SqlCeTransaction _transaction;

        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
        {
            CommandText = commandText;
            _connection = connection;
            _transaction = transaction;
            Parameters = new SqlCeParameterCollection();
        }

        public string CommandText { get; set; }

        public CommandType CommandType { get; set; }

        public SqlCeParameterCollection Parameters { get; private set; }

        public int ExecuteNonQuery()
        {
            using (var command = CreateCommand())
            {
                return command.ExecuteNonQuery();
            }
        }

        public object ExecuteScalar()
        {
            using (var command = CreateCommand())
            {
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// The reader owns the SQLite command and disposes it when it is closed.
        /// </summary>
        public SqlCeDataReader ExecuteReader()
        {
            var command = CreateCommand();
            return new SqlCeDataReader(command, command.ExecuteReader());
        }

        public void Dispose()
        {
        }

        private SqliteCommand CreateCommand()
        {
            var command = new SqliteCommand(Translate(CommandText), _connection.Connection, _transaction == null ? null : _transaction.Transaction);
            foreach (var parameter in Parameters)
            {
                command.Parameters.Add(parameter.ToSqlite());
            }
            return command;
        }

        /// <summary>
        /// SELECT TOP n becomes a LIMIT n at the end, a + next to a string literal becomes ||,
        /// NONCLUSTERED is dropped, and an index name gets its table's name in front, because SQL CE
        /// scopes index names per table and SQLite per database.
        /// </summary>
        private static string Translate(string query)
        {
            query = Regex.Replace(query, @"^(\s*SELECT\s+)TOP\s+(\d+)\s+(.*?)\s*$", "$1$3 LIMIT $2", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            query = Regex.Replace(query, @"(?<='\s*)\+|\+(?=\s*')", "||");
            query = Regex.Replace(query, @"\bNONCLUSTERED\s+", "", RegexOptions.IgnoreCase);
            return Regex.Replace(query, @"\bINDEX\s+(\w+)\s+ON\s+\[?(\w+)\]?", "INDEX ${2}_${1} ON ${2}", RegexOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// Reads the rows of a query; values come back as the CLR types of their declared columns.
    /// </summary>
    public class SqlCeDataReader : IDisposable
    {
        private readonly SqliteCommand _command;
        private readonly SqliteDataReader _reader;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader reader)
        {
            _command = command;
            _reader = reader;
        }

        public bool IsClosed
        {
            get { return _reader.IsClosed; }
        }

        public object this[int ordinal]
        {
            get { return _reader[ordinal]; }
        }

        public bool Read()
        {
            return _reader.Read();
        }

        public void Close()
        {
            _reader.Close();
            _command.Dispose();
        }

        public void Dispose()
        {
            if (!_reader.IsClosed)
            {
                Close();
            }
        }
    }
}
