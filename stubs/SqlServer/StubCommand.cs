// SQL Server stand-in: a DbCommand that runs its whole T-SQL CommandText on the connection's SQLite file
// (on the connection's open transaction, if any). Results are read into memory first: ExecuteReader returns
// a DataTableReader with one result set per statement that returned columns.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public sealed class StubCommand : DbCommand
    {
        // Only used for its parameter collection (parameters bind as @name in the text).
        readonly SqliteCommand _parameterHolder = new SqliteCommand();

        public StubCommand() { CommandTimeout = 30; CommandType = CommandType.Text; }

        public override string CommandText { get; set; }
        // Accepted and ignored: SQLite has no statement time-out; a lock wait gives up after about 3 seconds.
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection { get { return _parameterHolder.Parameters; } }

        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new SqliteParameter(); }

        public override int ExecuteNonQuery()
        {
            var connection = OpenConnection();
            long before = TotalChanges(connection);
            Run(connection);
            return (int)(TotalChanges(connection) - before);
        }

        public override object ExecuteScalar()
        {
            var tables = Run(OpenConnection());
            if (tables.Count == 0 || tables[0].Rows.Count == 0 || tables[0].Columns.Count == 0) return null;
            return tables[0].Rows[0][0];
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var connection = OpenConnection();
            var tables = Run(connection);
            if (tables.Count == 0) tables.Add(new DataTable()); // DataTableReader needs at least one table
            // Everything is already read, so CommandBehavior.CloseConnection can close the connection now.
            if ((behavior & CommandBehavior.CloseConnection) != 0) connection.Close();
            return new DataTableReader(tables.ToArray());
        }

        StubConnection OpenConnection()
        {
            var connection = DbConnection as StubConnection;
            if (connection == null) throw new InvalidOperationException("SqlServerStub: the command has no StubConnection.");
            if (connection.State != ConnectionState.Open) throw new InvalidOperationException("SqlServerStub: the command needs an open connection.");
            return connection;
        }

        List<DataTable> Run(StubConnection connection)
        {
            var values = new Dictionary<string, object>();
            foreach (SqliteParameter p in _parameterHolder.Parameters)
                values[TSql.ParameterKey(p.ParameterName)] = p.Value ?? DBNull.Value;
            return Runner.RunBatch(connection.Sqlite, connection.ActiveTransaction, CommandText ?? "", values);
        }

        static long TotalChanges(StubConnection connection)
        {
            using (var cmd = new SqliteCommand("select total_changes()", connection.Sqlite, connection.ActiveTransaction))
                return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }
}
