/*
 * Wraps one SQL Server Compact connection, opened in the constructor, and runs text commands on
 * it, optionally inside a single transaction. CreateTransaction must come before any command.
 * After that, every command joins the transaction, a failing one rolls it back, and Dispose
 * commits it unless a rollback happened. Only one reader may be held at a time: while
 * ExecuteReader's result is held, every execute call throws until CloseReader releases it.
 * Failures are rethrown with the SQL text and parameter values attached.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Text;
using BlogBot;
using System.Threading;

namespace BlogBot.DataLayer
{
    public class DatabaseHelper : IDisposable
    {
        public DatabaseHelper(string connectionString)
        {
            ConnectionString = connectionString;
            _connection = new SqlCeConnection(connectionString);

            // sometimes SQLCE hiccups openning the connection, just have a second go at it to make it more installer-friendly.
            var count = 0;
            Exception exception = null;
            // The loop allows up to three failed opens, 300 ms apart. Two failures followed by a
            // success proceed normally. A third failure ends the loop, and the last error is
            // thrown.
            while (_connection.State != ConnectionState.Open && count < 3)
            {
                try
                {
                    _connection.Open();
                }
                catch (Exception ex)
                {
                    count++;
                    exception = ex;
                    Thread.Sleep(300);
                }
            }
            if (_connection.State != ConnectionState.Open && exception != null)
            {
                throw exception;
            }
        }

        public String ConnectionString { get; private set; }
        /// <summary>
        /// Counts successful commands; only CreateTransaction reads it.
        /// </summary>
        private int _numberOfActions;
        private SqlCeConnection _connection;
        private SqlCeTransaction _transaction;
        /// <summary>
        /// This is set when a failed command rolled back, so that Dispose disposes the transaction
        /// without committing it.
        /// </summary>
        private bool _rolledBack;
        /// <summary>
        /// Holds the reader returned by ExecuteReader; while it is non-null, further commands are
        /// refused.
        /// </summary>
        private SqlCeDataReader _reader;

        public void CreateTransaction()
        {
            // cannot open a transaction when there are actions in the past...
            if (_numberOfActions > 0)
                throw new Exception(String.Format(Properties.Resources.DatabaseTransactionError, _numberOfActions));
            // When this is never called, _transaction stays null and the commands below run
            // without a transaction.
            _transaction = _connection.BeginTransaction();
        }

        public void ExecuteNonQuery(String query)
        {
            ExecuteNonQuery(query, null);
        }

        public void ExecuteNonQuery(String query, List<SqlCeParameter> parameters)
        {
            CheckForReader();
            // Null values are swapped for DBNull.Value, the ADO.NET marker for SQL NULL, before
            // the parameters are bound.
            CheckParams(parameters);
            using (var command = new SqlCeCommand(query, _connection, _transaction))
            {
                command.CommandType = CommandType.Text;
                if (parameters != null)
                {
                    command.Parameters.AddRange(parameters.ToArray());
                }
                try
                {
                    command.ExecuteNonQuery();
                    _numberOfActions++;
                }
                catch (Exception exception)
                {
                    // Any failed command rolls back the whole transaction, and Dispose then skips
                    // the commit.
                    if (_transaction != null) { _transaction.Rollback(); _rolledBack = true; }
                    throw DumpException(command, exception);
                }
            }

        }

        public SqlCeDataReader ExecuteReader(String query)
        {
            return ExecuteReader(query, null);
        }

        public SqlCeDataReader ExecuteReader(String query, List<SqlCeParameter> parameters)
        {
            CheckForReader();
            using (var command = new SqlCeCommand(query, _connection, _transaction))
            {
                command.CommandType = CommandType.Text;
                if (parameters != null)
                {
                    command.Parameters.AddRange(parameters.ToArray());
                }
                try
                {
                    // The reader is kept in _reader and also returned. The caller must call
                    // CloseReader before running the next command on this helper.
                    _reader = command.ExecuteReader();
                    _numberOfActions++;
                }
                catch (Exception exception)
                {
                    if (_transaction != null) { _transaction.Rollback(); _rolledBack = true; }
                    throw DumpException(command, exception);
                }
            }

            return _reader;
        }

        public T ExecuteScalar<T>(String query)
        {
            return ExecuteScalar<T>(query, null);
        }

        public T ExecuteScalar<T>(String query, List<SqlCeParameter> parameters)
        {
            CheckForReader();
            object result;
            using (var command = new SqlCeCommand(query, _connection, _transaction))
            {
                command.CommandType = CommandType.Text;
                if (parameters != null)
                {
                    command.Parameters.AddRange(parameters.ToArray());
                }
                try
                {
                    result = command.ExecuteScalar();
                    _numberOfActions++;
                }
                catch (Exception exception)
                {
                    if (_transaction != null) { _transaction.Rollback(); _rolledBack = true; }
                    throw DumpException(command, exception);
                }
            }
            // ChangeType converts the raw scalar, so a COUNT(*) read as long turns the provider's
            // integer 3 into 3L. A query with no rows yields null, which converts for reference
            // types but throws for value types.
            return (T)Convert.ChangeType(result, typeof(T));
        }

        private void CheckForReader()
        {
            if (_reader != null)
                throw new Exception(Properties.Resources.DatabaseReaderError);
        }

        private void CheckParams(List<SqlCeParameter> parameters)
        {
            // FIX any params that have null in them
            if (parameters == null) return;
            foreach (var param in parameters)
            {
                // @Timeout is special-cased: a missing value becomes 0 instead of DBNull because
                // its column is NOT NULL.
                if (param.ParameterName == "@Timeout")
                {
                    if (param.Value == null || param.Value == DBNull.Value)
                    {
                        param.Value = 0;
                        continue;
                    }
                }

                if (param.Value == null)
                {
                    param.Value = DBNull.Value;
                }
            }
        }

        /// <summary>
        /// The original exception becomes the inner one. The message lists the SQL, each parameter
        /// as name (type : value), and whether a transaction was active.
        /// </summary>
        private Exception DumpException(SqlCeCommand command, Exception exception)
        {
            var sb = new StringBuilder();
            sb.AppendLine(Properties.Resources.DatabaseQueryError);
            sb.AppendLine("");
            sb.AppendLine(String.Format(Properties.Resources.DatabaseListQuery, command.CommandText));

            sb.AppendLine("");
            if (command.Parameters != null && command.Parameters.Count > 0)
            {
                sb.AppendLine(Properties.Resources.DatabaseListParameters);
                foreach (SqlCeParameter parameter in command.Parameters)
                {
                    sb.AppendLine(String.Format("{0} ({1} : {2})",
                        parameter.ParameterName,
                        parameter.DbType,
                        parameter.Value
                        ));

                }
            }
            else
            {
                sb.AppendLine(Properties.Resources.DatabaseNoParameters);
            }

            sb.AppendLine("");
            sb.AppendLine(_transaction != null ? Properties.Resources.DatabaseTransactionYes : Properties.Resources.DatabaseTransactionNo);

            return new Exception(sb.ToString(), exception);
        }

        public void CloseReader()
        {
            // This must run after each ExecuteReader before the helper accepts another command.
            if (_reader != null)
            {
                if (!_reader.IsClosed) {   _reader.Close(); }
                _reader.Dispose();
                _reader = null;
            }
        }

        /// <summary>
        /// Being an explicit implementation, this runs through a using block or an IDisposable
        /// cast. It releases in dependency order: first the reader, then the transaction (committed
        /// unless rolled back), then the connection.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (_reader != null)
            {
                if (!_reader.IsClosed) {   _reader.Close(); }
                _reader.Dispose();
                _reader = null;
            }
            if (_transaction != null)
            {
                if (!_rolledBack) _transaction.Commit();
                _transaction.Dispose();
                _transaction = null;
            }
            if (_connection != null)
            {
                if (_connection.State != ConnectionState.Closed) {   _connection.Close(); }
                _connection.Dispose();
                _connection = null;
            }
        }
    }
}
