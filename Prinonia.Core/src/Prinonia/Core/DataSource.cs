/*
 * Serves table data over a command-message channel from one open database connection. Each
 * DataRequest on the matching channel is handled under a lock. Fill creates or reuses a per-table
 * adapter and loads a chunk of rows into the shared DataSet; the update types push changed rows
 * back inside transactions; the close types shut the connection. A DataResponse with the DataSet,
 * a record count and an error flag is always sent back, and rows added to TestLog are forwarded to
 * DataRowChanged subscribers.
 */
using JALMENIA.Remoting;
using Prinonia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Data.Common;
using System.Data;
using System.Threading;
using System.Reflection;

namespace Prinonia.Core
{
    public class DataSource : PrinoniaDataComponent, ITestDataSource
    {
        private DB _db = null;

        private System.Data.Common.DbConnection _conn = null;
        
        /// <summary>
        /// Set while updates run, and reset in the catch so a later Close request is not left
        /// waiting on it.
        /// </summary>
        private bool updating = false;

        private DataRowChangeEventHandler _dataRowChanged;

        /// <summary>
        /// Adapters keyed by table name; a name is added once, on its first Fill, and later Fills
        /// reuse the adapter and its query.
        /// </summary>
        Dictionary<string, System.Data.Common.DbDataAdapter> _tables = new Dictionary<string, DbDataAdapter>();
        /// <summary>
        /// Only tables marked writeable get an update command and are written back by the update
        /// requests.
        /// </summary>
        Dictionary<string, bool> _writeable = new Dictionary<string, bool>();
      
        /// <summary>
        /// Holds the COUNT command text per table, not the count itself; it is built from the query
        /// of the first Fill and reused thereafter.
        /// </summary>
        Dictionary<string, string> _recordCount = new Dictionary<string, string>();

        private log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

 
       
        public DataSource( DB db, string channel ) : base( channel )
        {
            _db = db;
            _conn = _db.GetConnection();
            // Polls every 100 ms until the connection leaves the executing, fetching or connecting
            // states; a broken connection is closed before it is opened again.
            while (_conn.State == ConnectionState.Executing
                || _conn.State == ConnectionState.Fetching 
                || _conn.State == ConnectionState.Connecting)
            {
                Thread.Sleep(100);
            }
            // Now we test the status of the connection
            if (_conn.State == ConnectionState.Broken)
            {
                _conn.Close();
            }
            _conn.Open();
        }

        public void Close()
        {
            _conn.Close();
        }

        #region ICommandMessageConsumer Members

        public sealed override void IncomingMessageHandler( object sender, CommandMessageArgs args )
        {
            if (args.Channel == Channel && (args.Message is DataRequest))
            {
                handleIncomingMessage(args.Message as DataRequest);
            }
        }

        #endregion

        public event DataRowChangeEventHandler DataRowChanged
        {
            add
            {
                // Custom accessors keep one delegate from being registered twice, so a subscriber
                // is not notified twice per added row.
                if (_dataRowChanged == null || !_dataRowChanged.GetInvocationList().Contains(value))
                {
                    _dataRowChanged += value;
                }
            }
            remove
            {
                _dataRowChanged -= value;
            }
        }

        protected void handleIncomingMessage( DataRequest request )
        {
            DataResponse response = new DataResponse( request.TableName, request.Type );
            // The response always carries the whole shared DataSet, not just the requested table.
            response.Data = _ds;
            // The lock serializes requests, so fills, updates and closes never interleave on the
            // shared connection and DataSet.
            lock( this ) {
                try 
                {
                    // Requests arrive on threads of their own, so a fill may come after the close;
                    // the connection is checked under the lock, where no close can overtake it.
                    if (_conn.State == System.Data.ConnectionState.Closed) 
                        _conn.Open();
                    if (request.Type == RequestType.Fill) 
                    {
                        // if we have seen it before we may need to clear the list before inserting
                        if (_tables.ContainsKey(request.TableName))
                        {
                            // A repeat Fill replaces the table's rows: with Offset 100 and
                            // ChunkSize 50 the table ends up holding at most result rows 100 to
                            // 149, counted from zero.
                            _ds.Tables[request.TableName].Clear();
                            fillTable(request.TableName, request.Offset, request.ChunkSize);
                            response.RecordCount = getRecordCount(request.TableName);
                        }
                        else
                        {
                            // First sight of a table name: build the adapter from the request's
                            // query, then fill and count with that same query.
                            initializeTable(request.TableName, request.Query, request.writeable);
                            fillTable(request.TableName, request.Offset, request.ChunkSize);
                            response.RecordCount = getRecordCount(request.TableName, request.Query);
                        }
                    }

                    if (request.Type == RequestType.Update)
                    {
                        updating = true;
                        upDateTable(request.TableName);
                        response.RecordCount = getRecordCount(request.TableName);
                        updating = false;
                    }
                    if (request.Type == RequestType.UpdateAndClose)
                    {
                        updating = true;
                        foreach (KeyValuePair<string, DbDataAdapter> pair in _tables)
                        {
                            upDateTable(pair.Key);
                        }
                        updating = false;
                        _conn.Close();
                    }
                    // Special update method used to update table without foreign key issues table
                    // is updated in order and filesOnDiskTemp replaces filesOnDisk
                    if (request.Type == RequestType.UpdateCloseAndRenameHack)
                    {
                        updating = true;
                        foreach (var pair in _tables )
                        {
                            updateTableSequentially(pair.Key);
                        }
                        // After the sequential updates, filesOnDisk is renamed aside,
                        // filesOnDiskTemp takes its name and the old table is dropped, all through
                        // one command before the connection closes.
                        DbCommand cmd = _conn.CreateCommand();
                        {
                            DbTransaction t = _conn.BeginTransaction();
                            cmd.CommandText = "alter table filesOnDisk rename to fisk; " +
                                  "alter table filesOnDiskTemp rename to filesOnDisk; drop table fisk;";
                            cmd.ExecuteNonQuery();
                            t.Commit();
                            updating = false;
                            _conn.Close();
                        }
                    }
                    if (request.Type == RequestType.Close)
                    {
                        while (updating)
                        {
                            Thread.Sleep(25);
                        }
                        _conn.Close();
                    }
                } // end TRY 
                catch (Exception e)
                {
                    // Any failure, including a rethrown update error, clears the flag, shows the
                    // message and query in a message box and marks the response as failed; the
                    // response is still sent below.
                    updating = false;
                    MessageBox.Show(e.Message + " " + request.Query + " : SQl Fejl ved skrivning til TestDB");
                    response.Error = true;
                }
            }
            sendNewMessage(response);
        }

        private int getRecordCount(string table, string query = null)
        {

            string command = null;
            // is it fetched
            if (!_recordCount.ContainsKey(table))
            {
                // The query is wrapped as a subquery, so SELECT * FROM TestLog becomes SELECT
                // COUNT(1) FROM (SELECT * FROM TestLog); later calls for the table ignore the
                // query argument.
                command = "SELECT COUNT(1) FROM (" + query + ")";
                _recordCount[table] = command;
            }
            else
            {
                command = _recordCount[table];
            }
            
            int count = Convert.ToInt32(_db.ExecuteScalar(command, _conn));

            return count;
        }

        private void initializeTable(string tableName, string query, bool writeable)
        {
            // Writeable tables get an update command generated by a command builder from the
            // select query; read-only tables get none, and adding a name already present would
            // throw.
            DbDataAdapter _da = _db.GetAdapter(query, _conn);

            if (writeable)
            {
                DbCommandBuilder _builder = _db.GetBuilder(_da);

                _da.UpdateCommand = _builder.GetUpdateCommand();
            }

            _tables.Add(tableName, _da);
            _writeable.Add(tableName, writeable);
        }

        private void fillTable(string tableName, int startRecord, int maxRecords)
        {
            if (_tables.ContainsKey(tableName))
            {
                // Fill loads up to maxRecords rows starting at the zero-based startRecord into the
                // DataSet table named tableName.
                _tables[tableName].Fill(_ds, startRecord, maxRecords, tableName);
                // Only do this for the transaction log, may be problems with large resultsets...
                if (tableName == "TestLog")
                {
                        // Detaching before attaching keeps exactly one handler on the TestLog
                        // table however often it is refilled.
                        _ds.Tables[tableName].RowChanged -= new DataRowChangeEventHandler(DataSource_RowChanged);
                        _ds.Tables[tableName].RowChanged += new DataRowChangeEventHandler(DataSource_RowChanged);
                }
            }
        }
        
        public void DataSource_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Only added rows are forwarded, with this DataSource as sender; changes and deletions
            // are not.
            if (_dataRowChanged != null && e.Action == DataRowAction.Add)
            {
               _dataRowChanged(this, e);
            }
        }

        private void updateTableSequentially(string tableName)
        {
            // Same as upDateTable except that a table named exactly FilesOnDisk is skipped.
            if (_tables.ContainsKey(tableName) && _writeable[tableName])
            {
                // Excluded to make the transaction priting faster.
                // Causes trgigger ofr comments on %-file unless comment merge is prohibited somehow
                    if (tableName.Equals("FilesOnDisk")) return;
                DbDataAdapter da = _tables[tableName];

                // The update runs in its own transaction; on failure it is rolled back and the
                // exception rethrown to handleIncomingMessage.
                DbTransaction t = _conn.BeginTransaction();
                try
                {
                    if (Log.IsDebugEnabled) Log.Debug("Ready to update " + tableName);
                    da.UpdateCommand.Transaction = t;
                    da.Update(_ds, tableName);
                    da.UpdateCommand.Transaction.Commit();
                    if (Log.IsDebugEnabled) Log.Debug("Updated " + tableName);
                }
                catch (Exception e)
                {
                    Log.Error("Caught exception ", e);
                    t.Rollback();
                    throw;
                }
            }
        }

        private void upDateTable(string tableName)
        { 
            if (_tables.ContainsKey(tableName) && _writeable[tableName])
            {
                DbDataAdapter da = _tables[tableName];

                DbTransaction t = _conn.BeginTransaction();
                try 
                {
                    if (Log.IsDebugEnabled) Log.Debug("Ready to update " + tableName);
                    da.UpdateCommand.Transaction = t;
                    da.Update(_ds, tableName);
                    da.UpdateCommand.Transaction.Commit();
                    if (Log.IsDebugEnabled) Log.Debug("Updated " + tableName);
                }
                catch (Exception e)
                {
                    Log.Error( "Caught exception ",e);
                    t.Rollback();
                    throw;
                }
            }
        }
    }
}
