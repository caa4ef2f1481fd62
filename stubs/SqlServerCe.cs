// Stand-in for System.Data.SqlServerCe (SQL Server Compact runs on Windows only). SKELETON: to be
// replaced by the version that hands on to SQLite through Mono.Data.Sqlite.
using System;
using System.Collections.Generic;
using System.Data;

namespace System.Data.SqlServerCe
{
    public class SqlCeConnection : IDisposable
    {
        public SqlCeConnection(string connectionString) { }
        public ConnectionState State { get { throw new NotImplementedException(); } }
        public void Open() { throw new NotImplementedException(); }
        public void Close() { throw new NotImplementedException(); }
        public SqlCeTransaction BeginTransaction() { throw new NotImplementedException(); }
        public void Dispose() { }
    }

    public class SqlCeTransaction : IDisposable
    {
        public void Commit() { throw new NotImplementedException(); }
        public void Rollback() { throw new NotImplementedException(); }
        public void Dispose() { }
    }

    public class SqlCeParameter
    {
        public SqlCeParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }
        public string ParameterName { get; set; }
        public object Value { get; set; }
        public DbType DbType { get; set; }
    }

    public class SqlCeParameterCollection : List<SqlCeParameter>
    {
    }

    public class SqlCeCommand : IDisposable
    {
        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction) { CommandText = commandText; Parameters = new SqlCeParameterCollection(); }
        public string CommandText { get; set; }
        public CommandType CommandType { get; set; }
        public SqlCeParameterCollection Parameters { get; private set; }
        public int ExecuteNonQuery() { throw new NotImplementedException(); }
        public object ExecuteScalar() { throw new NotImplementedException(); }
        public SqlCeDataReader ExecuteReader() { throw new NotImplementedException(); }
        public void Dispose() { }
    }

    public class SqlCeDataReader : IDisposable
    {
        public bool IsClosed { get { throw new NotImplementedException(); } }
        public bool Read() { throw new NotImplementedException(); }
        public object this[int ordinal] { get { throw new NotImplementedException(); } }
        public void Close() { throw new NotImplementedException(); }
        public void Dispose() { }
    }
}
