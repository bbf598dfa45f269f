// Stand-in for the Devart.Data.SQLite provider, which is not served. It offers only the members
// the project calls and hands the work on to System.Data.SQLite 2.0.4 (see README, "Stubs").
using System.Data;
using System.Data.Common;

namespace Devart.Data.SQLite
{
    /// <summary>Fills DataTables from a select command and writes their changes back.</summary>
    public class SQLiteDataAdapter : DbDataAdapter
    {
        internal event System.EventHandler<RowUpdatingEventArgs> RowUpdating;

        public SQLiteDataAdapter(string selectCommandText, SQLiteConnection connection)
        {
            SelectCommand = new SQLiteCommand(selectCommandText, connection);
        }

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            RowUpdating?.Invoke(this, value);
        }
    }

    /// <summary>Makes the insert, update and delete commands of an adapter from its select command.</summary>
    public class SQLiteCommandBuilder : DbCommandBuilder
    {
        public SQLiteCommandBuilder(SQLiteDataAdapter adapter)
        {
            QuotePrefix = "\"";
            QuoteSuffix = "\"";
            DataAdapter = adapter;
        }

        /// <summary>A value parameter takes its type from its value (the builder may reuse a parameter that was typed before).</summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause)
        {
            parameter.ResetDbType();
        }

        protected override string GetParameterName(int parameterOrdinal) { return "@p" + parameterOrdinal; }

        protected override string GetParameterName(string parameterName) { return "@" + parameterName; }

        protected override string GetParameterPlaceholder(int parameterOrdinal) { return "@p" + parameterOrdinal; }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            var a = (SQLiteDataAdapter)adapter;
            if (adapter == DataAdapter)
                a.RowUpdating -= Handler;
            else
                a.RowUpdating += Handler;
        }

        private void Handler(object sender, RowUpdatingEventArgs e) { RowUpdatingHandler(e); }
    }
}
