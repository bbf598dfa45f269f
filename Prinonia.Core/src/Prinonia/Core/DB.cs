using System;
using System.Data.Common;

namespace Prinonia.Core
{
    /// <summary>
    /// One database file of an AV, as SQLiteDB offers it.
    /// </summary>
    public interface DB
    {
        DbConnection GetConnection();
        Object ExecuteScalar(string commandText, DbConnection connection, DbTransaction transaction = null);
        int ExecuteNonQuery(string commandText, DbConnection connection, DbTransaction transaction = null);
        DbDataAdapter GetAdapter(string queryText, DbConnection connection);
        DbCommandBuilder GetBuilder(DbDataAdapter adapter);
        Boolean Delete();
    }
}
