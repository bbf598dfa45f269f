/*
 * Implements DB over a single SQLite file through the Devart provider. The constructor makes sure
 * the file exists, and GetConnection hands out new, unopened connections to it. The execute
 * helpers run command text on a connection the caller supplies, with an optional transaction, and
 * Delete removes the file.
 */
using System;
using System.Data.Common;
using System.IO;

using Devart.Data.SQLite;

namespace Prinonia.Core
{
    public class SQLiteDB : DB
    {
        private string _filePath;

        public SQLiteDB(string path)
        {
            _filePath = path;
            // An empty database file is created only when none exists, so an existing file is
            // reused as it is.
            if (!File.Exists(_filePath))
	        {
		        SQLiteConnection.CreateFile(_filePath);
	        }
        }
        /// <summary>
        /// Returns a new connection that is not yet open, so the caller must open and dispose it.
        /// Pooling is off, so each call yields a separate connection. ReadUncommitted only takes
        /// effect in SQLite's shared-cache mode, which the call below enables.
        /// </summary>
        public DbConnection GetConnection()
        {
            try
            {
                SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder();
                SQLiteConnection.EnableSharedCache();
                builder.DataSource = _filePath;
                builder.Pooling = false;
                builder.JournalMode = JournalMode.Wal;
                builder.ReadUncommitted = true;                
                
                SQLiteConnection sqlite = new SQLiteConnection(builder.ConnectionString);

                return sqlite;
            }
            catch (SQLiteException ex)
            { throw ex; }
        }



        /// <summary>
        /// The casts expect Devart SQLite objects, and a connection or transaction from another
        /// provider becomes null. Rethrowing with throw ex makes the stack trace start in this
        /// method.
        /// </summary>
        public Object ExecuteScalar(string commandText, DbConnection connection, DbTransaction transaction = null)
        {
            try
            {
                return CreateCommand(commandText, connection as SQLiteConnection, transaction as SQLiteTransaction).ExecuteScalar();
            }
            catch (SQLiteException ex)
            { throw ex; }
        }

        public int ExecuteNonQuery(string commandText, DbConnection connection, DbTransaction transaction = null)
        {
            try
            {
                return CreateCommand(commandText, connection as SQLiteConnection, transaction as SQLiteTransaction).ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            { throw ex; }
        }

        private SQLiteCommand CreateCommand(string commandText, SQLiteConnection connection, SQLiteTransaction transaction)
        {
            SQLiteCommand cmd = new SQLiteCommand(commandText, connection);
            if (transaction != null)
            { cmd.Transaction = transaction; }

            return cmd;
        }


        public DbDataAdapter GetAdapter(string queryText, DbConnection connection)
        {
            return new SQLiteDataAdapter(queryText, connection as SQLiteConnection);
        }

        public DbCommandBuilder GetBuilder(DbDataAdapter adapter)
            {
                return new SQLiteCommandBuilder(adapter as SQLiteDataAdapter);
            }

        /// <summary>
        /// Returns false on any exception, for example if an open connection still holds the file.
        /// File.Delete does not throw for a missing file, so that case returns true.
        /// </summary>
        public Boolean Delete()
        {
            try
            {
                File.Delete(_filePath);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
            
        }
    }
}
