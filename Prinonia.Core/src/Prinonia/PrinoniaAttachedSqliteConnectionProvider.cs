/*
 * Extends NHibernate's driver connection provider so that every connection it returns has first
 * run an ATTACH DATABASE command on it.
 */
using NHibernate.Connection;
using System.Data;
using System.Data.Common;

namespace Prinonia
{
    class PrinoniaAttachedSqliteConnectionProvider : DriverConnectionProvider
    {
        public override DbConnection GetConnection()
        {
            var connection = base.GetConnection();
            var command = connection.CreateCommand();
            command.CommandText = @"ATTACH DATABASE FOO";
            var s = command.ExecuteNonQuery();
            return connection;
        }
    }
}
