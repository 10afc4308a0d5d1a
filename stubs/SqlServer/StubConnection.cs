// SQL Server stand-in: a DbConnection over a SQLite file (Mono.Data.Sqlite).
// Connection string: "Data Source=file.db;Scripts=FolderA|FolderB" (relative paths resolve against the
// application's base directory). When the file does not exist yet it is built from the *.sql files of the
// Scripts folders (folders in the order listed, files in ordinal name order, batches split on GO lines).
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace SqlServerStub
{
    public sealed class StubConnection : DbConnection
    {
        string _connectionString = "";
        SqliteConnection _sqlite;
        StubTransaction _transaction;

        public StubConnection() { }
        public StubConnection(string connectionString) { ConnectionString = connectionString; }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                if (_sqlite != null) throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
                _connectionString = value ?? "";
            }
        }

        public override string Database { get { return "main"; } }
        public override string DataSource { get { return Setting("Data Source"); } }
        public override string ServerVersion { get { return _sqlite == null ? "" : "SQLite " + _sqlite.ServerVersion; } }
        public override ConnectionState State { get { return _sqlite == null ? ConnectionState.Closed : ConnectionState.Open; } }

        // The open SQLite connection and the transaction the commands must run on (null when none).
        internal SqliteConnection Sqlite { get { return _sqlite; } }
        internal SqliteTransaction ActiveTransaction { get { return _transaction == null ? null : _transaction.Inner; } }

        public override void Open()
        {
            if (_sqlite != null) throw new InvalidOperationException("The connection is already open.");
            string dataSource = Setting("Data Source");
            if (string.IsNullOrWhiteSpace(dataSource)) throw new ArgumentException("SqlServerStub: the connection string has no 'Data Source'.");
            string file = Resolve(dataSource);
            if (!File.Exists(file)) CreateDatabase(file, Setting("Scripts"));

            var sqlite = new SqliteConnection(SqliteConnectionString(file));
            sqlite.Open();
            try
            {
                // A statement waits up to 3 s for a lock held by another connection, then fails "database is locked".
                using (var cmd = new SqliteCommand("PRAGMA busy_timeout=3000", sqlite))
                    cmd.ExecuteNonQuery();
            }
            catch
            {
                sqlite.Dispose();
                throw;
            }
            _sqlite = sqlite;
        }

        public override void Close()
        {
            if (_sqlite == null) return;
            if (_transaction != null)
            {
                try { _transaction.Rollback(); } catch { }
                _transaction = null;
            }
            _sqlite.Dispose();
            _sqlite = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException("SqlServerStub has a single database per connection string.");
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (_sqlite == null) throw new InvalidOperationException("BeginTransaction requires an open connection.");
            if (_transaction != null) throw new InvalidOperationException("SqlServerStub does not support parallel transactions.");
            // A deferred transaction (BEGIN) takes the write lock at its first write, as SQL Server locks only
            // what it writes: one that only read and was abandoned blocks nobody.
            _transaction = new StubTransaction(this, _sqlite.BeginTransaction(true));
            return _transaction;
        }

        internal void TransactionEnded(StubTransaction transaction)
        {
            if (_transaction == transaction) _transaction = null;
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StubCommand { Connection = this };
        }

        string Setting(string key)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = _connectionString };
            object value;
            return builder.TryGetValue(key, out value) ? Convert.ToString(value) : null;
        }

        // Mono's SqliteConnection.Open runs "PRAGMA journal_mode=<Journal Mode>" with Delete as the default,
        // which would take the file out of WAL (and fails while another connection has it open): ask for WAL.
        // Default Timeout=0 stops Mono's own retry loop on a busy database, leaving the wait to busy_timeout.
        static string SqliteConnectionString(string file)
        {
            return "Data Source=" + file + ";Version=3;Journal Mode=WAL;Default Timeout=0;";
        }

        static string Resolve(string path)
        {
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.Trim()));
        }

        // Builds the database in a temporary file next to the target and moves it into place only when every
        // script succeeded, so a failed build leaves no half-made database behind.
        static void CreateDatabase(string file, string scripts)
        {
            string dir = Path.GetDirectoryName(file);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string temp = file + "." + Guid.NewGuid().ToString("N") + ".building";
            try
            {
                using (var sqlite = new SqliteConnection(SqliteConnectionString(temp)))
                {
                    sqlite.Open();
                    using (var tx = sqlite.BeginTransaction())
                    {
                        foreach (string folder in (scripts ?? "").Split('|').Select(f => f.Trim()).Where(f => f.Length > 0))
                            RunScripts(sqlite, tx, Resolve(folder));
                        tx.Commit();
                    }
                }
                try { File.Move(temp, file); }
                catch (IOException) { if (!File.Exists(file)) throw; } // another opener built it first
            }
            finally
            {
                foreach (string leftover in new[] { temp, temp + "-wal", temp + "-shm", temp + "-journal" })
                    if (File.Exists(leftover)) File.Delete(leftover);
            }
        }

        static void RunScripts(SqliteConnection sqlite, SqliteTransaction tx, string folder)
        {
            if (!Directory.Exists(folder)) throw new DirectoryNotFoundException("SqlServerStub: scripts folder not found: " + folder);
            var files = Directory.GetFiles(folder, "*.sql").OrderBy(f => Path.GetFileName(f), StringComparer.Ordinal);
            foreach (string path in files)
            {
                foreach (string batch in TSql.SplitBatches(File.ReadAllText(path)))
                {
                    try
                    {
                        Runner.RunBatch(sqlite, tx, batch, null);
                    }
                    catch (Exception e)
                    {
                        string start = batch.Trim();
                        if (start.Length > 200) start = start.Substring(0, 200) + "...";
                        throw new InvalidOperationException(
                            "SqlServerStub: script " + Path.GetFileName(path) + " failed: " + e.Message + "\nBatch: " + start, e);
                    }
                }
            }
        }
    }

    // A thin wrapper so that Transaction.Connection is the stand-in connection.
    public sealed class StubTransaction : DbTransaction
    {
        readonly StubConnection _connection;
        internal SqliteTransaction Inner { get; private set; }

        internal StubTransaction(StubConnection connection, SqliteTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return _connection; } }
        public override IsolationLevel IsolationLevel { get { return IsolationLevel.Serializable; } }

        public override void Commit()
        {
            if (Inner == null) throw new InvalidOperationException("This transaction has completed; it is no longer usable.");
            Inner.Commit();
            End();
        }

        public override void Rollback()
        {
            if (Inner == null) throw new InvalidOperationException("This transaction has completed; it is no longer usable.");
            Inner.Rollback();
            End();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Inner != null)
            {
                try { Inner.Rollback(); } catch { }
                End();
            }
            base.Dispose(disposing);
        }

        void End()
        {
            Inner.Dispose();
            Inner = null;
            _connection.TransactionEnded(this);
        }
    }
}
