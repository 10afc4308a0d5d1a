// SQL Server stand-in: the provider factory that DbProviderFactories finds under the invariant name
// "SqlServerStub"; it hands out the connection, command and data adapter that run T-SQL on SQLite.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public sealed class SqlServerStubFactory : DbProviderFactory
    {
        // DbProviderFactories.GetFactory reads this public static field.
        public static readonly SqlServerStubFactory Instance = new SqlServerStubFactory();

        public override DbConnection CreateConnection() { return new StubConnection(); }
        public override DbCommand CreateCommand() { return new StubCommand(); }
        public override DbDataAdapter CreateDataAdapter() { return new StubDataAdapter(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() { return new DbConnectionStringBuilder(); }
    }

    // Fill(DataSet, "name") reads every result set of the command's reader into tables name, name1, ...
    public sealed class StubDataAdapter : DbDataAdapter
    {
    }
}
