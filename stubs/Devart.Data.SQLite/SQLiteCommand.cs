// Stand-in for the Devart.Data.SQLite provider, which is not served. It offers only the members
// the project calls and hands the work on to System.Data.SQLite 2.0.4 (see README, "Stubs").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Sds = System.Data.SQLite;

namespace Devart.Data.SQLite
{
    /// <summary>
    /// A command. Each execution makes a System.Data.SQLite command on the connection's current
    /// inner connection, with the parameters copied over. ExecutePageReader reads one page of the
    /// result; GetRecordCount then gives the row count of the whole query.
    /// </summary>
    public class SQLiteCommand : DbCommand
    {
        private SQLiteConnection connection;
        private SQLiteTransaction transaction;
        private readonly SQLiteParameterCollection parameters = new SQLiteParameterCollection();
        private int recordCount;

        public SQLiteCommand() { }

        public SQLiteCommand(string commandText, SQLiteConnection connection)
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public SQLiteCommand(string commandText, SQLiteTransaction transaction)
        {
            CommandText = commandText;
            this.transaction = transaction;
            connection = transaction.Connection;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.None;

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (SQLiteConnection)value; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = (SQLiteTransaction)value; }
        }

        public new SQLiteParameterCollection Parameters { get { return parameters; } }

        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        protected override DbParameter CreateDbParameter() { return new SQLiteParameter(); }

        private Sds.SQLiteCommand MakeInner()
        {
            if (connection == null || connection.Inner == null)
                throw new InvalidOperationException("The command has no open connection.");
            var inner = new Sds.SQLiteCommand(CommandText, connection.Inner);
            inner.CommandTimeout = CommandTimeout;
            if (transaction != null)
                inner.Transaction = transaction.Inner;
            foreach (SQLiteParameter p in parameters)
            {
                var q = new Sds.SQLiteParameter(p.ParameterName, p.Value ?? DBNull.Value);
                if (p.DbTypeSet)
                    q.DbType = p.DbType;
                inner.Parameters.Add(q);
            }
            return inner;
        }

        public override int ExecuteNonQuery()
        {
            try
            {
                using (var inner = MakeInner())
                    return inner.ExecuteNonQuery();
            }
            catch (Sds.SQLiteException e) { throw new SQLiteException(e); }
        }

        public override object ExecuteScalar()
        {
            try
            {
                using (var inner = MakeInner())
                    return inner.ExecuteScalar();
            }
            catch (Sds.SQLiteException e) { throw new SQLiteException(e); }
        }

        public new SQLiteDataReader ExecuteReader()
        {
            return (SQLiteDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var inner = MakeInner();
            try
            {
                return new SQLiteDataReader(inner, inner.ExecuteReader(behavior));
            }
            catch (Sds.SQLiteException e)
            {
                inner.Dispose();
                throw new SQLiteException(e);
            }
        }

        /// <summary>
        /// Runs the command and returns a reader over at most maxRecords rows, starting at the
        /// 0-based row startRecord. The rows after the page are counted for GetRecordCount.
        /// </summary>
        public SQLiteDataReader ExecutePageReader(CommandBehavior behavior, int startRecord, int maxRecords)
        {
            var inner = MakeInner();
            try
            {
                var reader = new SQLiteDataReader(inner, inner.ExecuteReader(behavior));
                recordCount = reader.LoadPage(startRecord, maxRecords);
                return reader;
            }
            catch (Sds.SQLiteException e)
            {
                inner.Dispose();
                throw new SQLiteException(e);
            }
        }

        /// <summary>The number of rows of the whole query last run by ExecutePageReader.</summary>
        public int GetRecordCount()
        {
            return recordCount;
        }

        public override void Cancel() { }

        public override void Prepare() { }
    }

    /// <summary>A named parameter value.</summary>
    public class SQLiteParameter : DbParameter
    {
        private DbType dbType = DbType.String;

        public SQLiteParameter() { }

        public SQLiteParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        internal bool DbTypeSet { get; private set; }

        public override DbType DbType
        {
            get { return dbType; }
            set { dbType = value; DbTypeSet = true; }
        }

        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }

        public override void ResetDbType()
        {
            dbType = DbType.String;
            DbTypeSet = false;
        }
    }

    /// <summary>The parameters of one command.</summary>
    public class SQLiteParameterCollection : DbParameterCollection
    {
        private readonly List<SQLiteParameter> items = new List<SQLiteParameter>();

        public override int Count { get { return items.Count; } }
        public override object SyncRoot { get { return ((ICollection)items).SyncRoot; } }

        public override int Add(object value)
        {
            items.Add((SQLiteParameter)value);
            return items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            foreach (object v in values)
                Add(v);
        }

        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value as SQLiteParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf(value as SQLiteParameter); }

        public override int IndexOf(string parameterName)
        {
            return items.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase));
        }

        public override void Insert(int index, object value) { items.Insert(index, (SQLiteParameter)value); }
        public override void Remove(object value) { items.Remove(value as SQLiteParameter); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = (SQLiteParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[IndexOf(parameterName)] = (SQLiteParameter)value; }
    }
}
