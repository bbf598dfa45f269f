/*
 * Buffers rows of named tables that arrive over a message channel in chunks and serves them by
 * absolute row number. A caller first calls LoadTable, which records the table in three per-table
 * dictionaries and posts a Fill request. Each request marks the table locked, and the matching
 * DataResponse arriving through IncomingMessageHandler unlocks it. Readers and writers poll that
 * lock every 100 ms, so they block until the reply has been applied to the shared dataset _ds.
 * Reads outside the buffered window request a new window starting at the wanted row.
 * UpdateAndClose blocks until a close response sets _done.
 */
using JALMENIA.Remoting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;
using log4net;

namespace Prinonia.Core
{
    /// <summary>
    /// Every per-table dictionary is keyed by table name, but all tables share one dataset, _ds,
    /// which each Fill response replaces as a whole.
    /// </summary>
    public class DataTarget : PrinoniaDataComponent, ITestDataTarget
    {
        private ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by any UpdateAndClose or UpdateCloseAndRenameHack response; nothing here resets it.
        /// </summary>
        private bool _done = false;
        /// <summary>
        /// Rows asked for per Fill request, and the buffered row count at which AddRow flushes the
        /// table with Update.
        /// </summary>
        private int _chunkSize;
        /// <summary>
        /// Absolute row number of the first buffered row, so row N sits at index N - offset; with
        /// offset 200, row 205 is buffer index 5.
        /// </summary>
        protected Dictionary<string, int> _offSet = new Dictionary<string, int>();
        /// <summary>
        /// Total taken from the latest Fill response, raised by one for each AddRow.
        /// </summary>
        protected Dictionary<string, int> _recordCount = new Dictionary<string, int>();
        /// <summary>
        /// True while a request for the table awaits its reply; a missing key means the table was
        /// never loaded.
        /// </summary>
        protected Dictionary<string, bool> _locked = new Dictionary<string, bool>();

        public DataTarget(int chunkSize, string channel)
            : base(channel)
        {
            _chunkSize = chunkSize;
        }

        /// <summary>
        /// Waits out any pending request first, so the count reflects the latest Fill; a table
        /// never loaded returns -1.
        /// </summary>
        public int GetRecordCount(string tableName)
        {
            while (_locked.ContainsKey(tableName) && _locked[tableName])
            {
                Thread.Sleep(100);
            }
            if (_recordCount.ContainsKey(tableName))
            {
                return _recordCount[tableName];
            }
            return -1;
        }

        /// <summary>
        /// Only DataResponse messages on this component's own Channel are handled; anything else is
        /// ignored.
        /// </summary>
        public override sealed void IncomingMessageHandler(object sender, CommandMessageArgs args)
        {
            if (args.Channel == Channel)
            {
                if (args.Message is DataResponse)
                {
                    handleIncomingMessage(args.Message as DataResponse);
                }
            }
        }

        /// <summary>
        /// Only a response for a table with a pending request clears that request. A response with
        /// Error set clears it too, but leaves the buffer as it was.
        /// </summary>
        protected void handleIncomingMessage(DataResponse response)
        {
            // A response for a table that is unknown or not locked changes nothing here, so a
            // reply arriving after its lock was cleared is dropped.
            if (_locked.ContainsKey(response.TableName))
            {
                if (_locked[response.TableName])
                {
                    if (!response.Error)
                    {
                        if (response.Type == RequestType.Fill)
                        {
                            // The total arrives as a wider value and is cast to int; the dataset
                            // of the response then becomes the buffer for every table.
                            _recordCount[response.TableName] = (int)response.RecordCount;
                            _ds = response.Data;
                        }
                        if (response.Type == RequestType.Update)
                        {
                            // Clearing the sent rows lets AddRow fill a fresh chunk after a flush.
                            _ds.Tables[response.TableName].Rows.Clear();
                        }
                    }
                    _locked[response.TableName] = false;
                }
            }
            // Close responses set _done whatever their table or lock state, which releases
            // UpdateAndClose.
            if (response.Type == RequestType.UpdateAndClose ||
                response.Type == RequestType.UpdateCloseAndRenameHack)
            {
                _done = true;
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key, so loading a name twice
        /// returns false without sending; a null name throws ArgumentNullException, also caught.
        /// True means the request was sent, not that data arrived.
        /// </summary>
        public bool LoadTable(string tableName, string query, bool schemaOnly = false, bool writeable = true)
        {
            try
            {
                _locked.Add(tableName, true);
                _offSet.Add(tableName, 0);
                _recordCount.Add(tableName, 0);
                postFillReQuest(tableName, 0, query, schemaOnly, writeable);
                return true;
            }
            catch(System.ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Does not wait on the lock; returns whatever _ds holds at that moment.
        /// </summary>
        public DataTable GetTable(string tableName)
        {
            return _ds.Tables[tableName];
        }

        /// <summary>
        /// The lock is set before sending because the handler ignores replies for unlocked tables.
        /// Reloads pass no query; schemaOnly sends a chunk size of 0.
        /// </summary>
        private void postFillReQuest(string tableName, int offset, string query = null, bool schemaOnly = false, bool writeable = true)
        {
            _locked[tableName] = true;
            DataRequest request = new DataRequest(tableName,RequestType.Fill);
            request.Offset = offset;
            request.ChunkSize = _chunkSize;
            request.Query = query;
            request.writeable = writeable;
            if (schemaOnly)
            {
                request.ChunkSize = 0;
            }
            sendNewMessage(request);
        }

        /// <summary>
        /// Example with offset 0 and 100 buffered rows: row 150 gives offset 150, out of range, so
        /// the window moves to 150, a Fill is posted and awaited, and the recursive call finds it
        /// at index 0. An empty reply throws ArgumentOutOfRangeException.
        /// </summary>
        public object[] GetRow(string tableName, int rowNumber)
        {
            int offset = rowNumber - _offSet[tableName];
            while (_locked[tableName])
            {
                Thread.Sleep(100);
            }
            if (offset >= 0 && offset < _ds.Tables[tableName].Rows.Count)
            {
                return _ds.Tables[tableName].Rows[offset].ItemArray;
            }
            _offSet[tableName] = rowNumber;
            postFillReQuest(tableName, _offSet[tableName]);
            while (_locked[tableName])
            {
                Thread.Sleep(100);
            }
            if (_ds.Tables[tableName].Rows.Count == 0)
            {
                throw new ArgumentOutOfRangeException("rowNumber");
            }
            return GetRow(tableName, rowNumber);
        }

        /// <summary>
        /// Same window logic as GetRow, returning one column of the row instead of the whole item
        /// array.
        /// </summary>
        public object GetValue(string tableName, string columnName, int rowNumber)
        {
            int offset = rowNumber - _offSet[tableName];
            while (_locked[tableName] == true)
            {
                Thread.Sleep(100);
            }
            if (offset >= 0 && offset < _ds.Tables[tableName].Rows.Count)
            {
                return _ds.Tables[tableName].Rows[offset][columnName];
            }
            _offSet[tableName] = rowNumber; 
            postFillReQuest(tableName, _offSet[tableName]);
            while (_locked[tableName])
            {
                Thread.Sleep(100);
            }
            if (_ds.Tables[tableName].Rows.Count == 0)
            {
                throw new ArgumentOutOfRangeException("rowNumber");
            }
            return GetValue(tableName, columnName, rowNumber);
        }

        /// <summary>
        /// When the buffer holds exactly _chunkSize rows, Update sends it and locks the table; the
        /// second wait holds until the reply clears the rows. Values map to columns by position.
        /// </summary>
        public void AddRow(string tableName, params object[] args)
        {
            while (_locked[tableName] == true)
            {
                Thread.Sleep(100);
            }
            if (_ds.Tables[tableName].Rows.Count == _chunkSize)
            {
                Update(tableName);
            }
            while (_locked[tableName])
            {
                Thread.Sleep(100);
            }
            _ds.Tables[tableName].Rows.Add(args);
            _recordCount[tableName] = _recordCount[tableName] + 1;
        }

        /// <summary>
        /// Inside the window the value is written to the buffered row after any pending request.
        /// Otherwise a Fill at rowNumber is posted and awaited, after which the row sits at index
        /// 0.
        /// </summary>
        public void UpdateValue(string tableName, string columnName, int rowNumber, object value)
        {
            int offset = rowNumber - _offSet[tableName];
            if (offset >= 0 && offset < _ds.Tables[tableName].Rows.Count)
            {
                while (_locked[tableName]) 
                {
                    System.Threading.Thread.Sleep(100);
                }
                _ds.Tables[tableName].Rows[offset][columnName] = value;
            }
            else
            {
                postFillReQuest(tableName, rowNumber);
                _offSet[tableName] = rowNumber;
                while (_locked[tableName])
                {
                    System.Threading.Thread.Sleep(100);
                }
                offset = rowNumber - _offSet[tableName];
                _ds.Tables[tableName].Rows[offset][columnName] = value;
            }
        }

        /// <summary>
        /// The request carries only the table name; its reply clears the buffered rows.
        /// </summary>
        public void Update(string tableName)
        {
            _locked[tableName] = true;

            DataRequest request = new DataRequest(tableName,RequestType.Update);
            sendNewMessage(request);
        }

        /// <summary>
        /// Sends with an empty table name and does not wait for a reply.
        /// </summary>
        public void CloseConnection()
        {
            DataRequest request = new DataRequest("", RequestType.Close);
            sendNewMessage(request);
        }

        /// <summary>
        /// The flag picks the request type; the call then polls until a close response has set
        /// _done.
        /// </summary>
        public void UpdateAndClose(bool sendUpdateCloseAndRenameHackRequest)
        {
            if (sendUpdateCloseAndRenameHackRequest)
            {
                sendNewMessage(new DataRequest("", RequestType.UpdateCloseAndRenameHack));
            }
            else
            {
                sendNewMessage(new DataRequest("", RequestType.UpdateAndClose));
            }
            while (!_done) 
            {
                System.Threading.Thread.Sleep(100);
            }
        }

        /// <summary>
        /// The index is a buffer index, not an absolute row number, and there is no wait on the
        /// lock.
        /// </summary>
        internal DataRow GetDataRow(String tableName, int index)
        {
            return _ds.Tables[tableName].Rows[index];
        }
    }

    /// <summary>
    /// Both values are set only in the constructor.
    /// </summary>
    public class DataCommunique
    {
        public DataCommunique(string tableName, RequestType requestType)
        {
            TableName = tableName;
            Type = requestType;
        }

        public string TableName {get; private set;}
        public RequestType Type { get; private set; }

    }
}
