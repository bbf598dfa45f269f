// Stand-in for the Devart.Data.SQLite provider, which is not served. It offers only the members
// the project calls and hands the work on to System.Data.SQLite 2.0.4 (see README, "Stubs").
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using Sds = System.Data.SQLite;

namespace Devart.Data.SQLite
{
    /// <summary>
    /// A connection over one System.Data.SQLite connection. After Dispose the object can be given a
    /// connection string and opened again; each Open makes a fresh inner connection.
    /// </summary>
    public class SQLiteConnection : DbConnection
    {
        private string connectionString = string.Empty;
        internal Sds.SQLiteConnection Inner { get; private set; }

        [DllImport("e_sqlite3", CallingConvention = CallingConvention.Cdecl)]
        private static extern int sqlite3_enable_shared_cache(int enable);

        public SQLiteConnection() { }

        public SQLiteConnection(string connectionString) { this.connectionString = connectionString ?? string.Empty; }

        /// <summary>Creates an empty database file.</summary>
        public static void CreateFile(string fileName)
        {
            Sds.SQLiteConnection.CreateFile(fileName);
        }

        /// <summary>Turns SQLite's shared cache on for the connections this process opens later.</summary>
        public static void EnableSharedCache()
        {
            sqlite3_enable_shared_cache(1);
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set { connectionString = value ?? string.Empty; }
        }

        public override string Database { get { return "main"; } }

        public override string DataSource { get { return new SQLiteConnectionStringBuilder(connectionString).DataSource; } }

        public override string ServerVersion { get { return Sds.SQLiteConnection.SQLiteVersion; } }

        public override ConnectionState State
        {
            get { return Inner == null ? ConnectionState.Closed : Inner.State; }
        }

        public override void Open()
        {
            if (State == ConnectionState.Open)
                throw new InvalidOperationException("The connection is already open.");
            // Open acts only on Data Source, Pooling, Journal Mode, Read Uncommitted and Attach in
            // this stub. Any other key stays in ConnectionString but never reaches the inner
            // System.Data.SQLite connection, whereas the full provider accepts further keys.
            var builder = new SQLiteConnectionStringBuilder(connectionString);
            var inner = new Sds.SQLiteConnectionStringBuilder();
            inner.DataSource = builder.DataSource;
            inner.Pooling = builder.Pooling;
            if (builder.ContainsKey(SQLiteConnectionStringBuilder.JournalModeKey))
                inner.JournalMode = (Sds.SQLiteJournalModeEnum)Enum.Parse(typeof(Sds.SQLiteJournalModeEnum), builder.JournalMode.ToString());
            Inner = new Sds.SQLiteConnection(inner.ConnectionString);
            try
            {
                Inner.Open();
                if (builder.ReadUncommitted)
                    Run("PRAGMA read_uncommitted = 1", null, null);
                if (!string.IsNullOrEmpty(builder.Attach))
                {
                    // The attached file is known under its file name without extension.
                    string alias = System.IO.Path.GetFileNameWithoutExtension(builder.Attach);
                    Run("ATTACH DATABASE @file AS \"" + alias.Replace("\"", "\"\"") + "\"", "@file", builder.Attach);
                }
            }
            catch (Sds.SQLiteException e)
            {
                Inner.Dispose();
                Inner = null;
                throw new SQLiteException(e);
            }
        }

        private void Run(string sql, string parameterName, object value)
        {
            using (var cmd = new Sds.SQLiteCommand(sql, Inner))
            {
                if (parameterName != null)
                    cmd.Parameters.AddWithValue(parameterName, value);
                cmd.ExecuteNonQuery();
            }
        }

        public override void Close()
        {
            if (Inner != null)
            {
                Inner.Dispose();
                Inner = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        public new SQLiteCommand CreateCommand()
        {
            return new SQLiteCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        public new SQLiteTransaction BeginTransaction()
        {
            return (SQLiteTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (Inner == null)
                throw new InvalidOperationException("The connection is not open.");
            try
            {
                return new SQLiteTransaction(this, Inner.BeginTransaction(isolationLevel));
            }
            catch (Sds.SQLiteException e)
            {
                throw new SQLiteException(e);
            }
        }
    }

    /// <summary>
    /// Builds a connection string: the file (DataSource), Pooling, a file to attach on open (Attach),
    /// the journal mode and ReadUncommitted.
    /// </summary>
    public class SQLiteConnectionStringBuilder : DbConnectionStringBuilder
    {
        internal const string DataSourceKey = "Data Source";
        internal const string PoolingKey = "Pooling";
        internal const string AttachKey = "Attach";
        internal const string JournalModeKey = "Journal Mode";
        internal const string ReadUncommittedKey = "Read Uncommitted";

        public SQLiteConnectionStringBuilder() { }

        public SQLiteConnectionStringBuilder(string connectionString) { ConnectionString = connectionString; }

        private string Get(string key)
        {
            object value;
            return TryGetValue(key, out value) ? Convert.ToString(value) : null;
        }

        public string DataSource
        {
            get { return Get(DataSourceKey) ?? string.Empty; }
            set { this[DataSourceKey] = value; }
        }

        public bool Pooling
        {
            get { string v = Get(PoolingKey); return v != null && bool.Parse(v); }
            set { this[PoolingKey] = value; }
        }

        public string Attach
        {
            get { return Get(AttachKey) ?? string.Empty; }
            set { this[AttachKey] = value; }
        }

        public JournalMode JournalMode
        {
            get { return (JournalMode)Enum.Parse(typeof(JournalMode), Get(JournalModeKey), true); }
            set { this[JournalModeKey] = value.ToString(); }
        }

        public bool ReadUncommitted
        {
            get { string v = Get(ReadUncommittedKey); return v != null && bool.Parse(v); }
            set { this[ReadUncommittedKey] = value; }
        }
    }

    /// <summary>SQLite journal modes.</summary>
    public enum JournalMode
    {
        /// <summary>
        /// Only Wal is defined in this stub, while SQLite itself also has the Delete, Truncate,
        /// Persist, Memory and Off journal modes. Any other name under Journal Mode in a connection
        /// string makes the JournalMode getter's Enum.Parse throw, and so does Open.
        /// </summary>
        Wal
    }

    /// <summary>A transaction over a System.Data.SQLite transaction.</summary>
    public class SQLiteTransaction : DbTransaction
    {
        private readonly SQLiteConnection connection;
        internal Sds.SQLiteTransaction Inner { get; private set; }

        internal SQLiteTransaction(SQLiteConnection connection, Sds.SQLiteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        public new SQLiteConnection Connection { get { return connection; } }

        protected override DbConnection DbConnection { get { return connection; } }

        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }

        public override void Commit()
        {
            try { Inner.Commit(); }
            catch (Sds.SQLiteException e) { throw new SQLiteException(e); }
        }

        public override void Rollback()
        {
            try { Inner.Rollback(); }
            catch (Sds.SQLiteException e) { throw new SQLiteException(e); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>An error reported by SQLite.</summary>
    [Serializable]
    public class SQLiteException : DbException
    {
        public SQLiteException(Sds.SQLiteException inner) : base(inner.Message, inner) { }
    }
}
