/*
 * Checks that each table's column entries in the job's test database are named c1, c2, c3 and so
 * on, in the order the rows come back. It first reads every table's name and folder. It then
 * reuses one command to query each table's columns and queues one error per offending table,
 * tagged with table name and folder. The queued errors are logged to the job only after all tables
 * are checked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prinonia.Common;
using Prinonia.Entities.Archive;
using log4net;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.PRINONIA.Common.TestActions
{
    class TestTableColumnNameConsecutivity : IPrinoniaAction
    {
        private readonly string _errorCode;
        private ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public TestTableColumnNameConsecutivity(string errorCode)
        {
            _errorCode = errorCode;
        }

        public void Run(Prinonia.Common.Job job)
        {
            //Get all tables.
            var tables = new List<TableInfo>();
            var logEvents = new List<LogEvent>();
            using (var uow = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                IDbCommand cmd = uow.Session.Connection.CreateCommand();
                cmd.CommandText = "SELECT folder, tableName FROM tables";
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    var tableInfo = new TableInfo
                    {
                        tableName = reader["tableName"].ToString(),
                        folder = reader["folder"].ToString()
                    };
                    tables.Add(tableInfo);
                }
                // The reader must be closed before the same command and connection run the
                // per-table queries.
                reader.Close();

                //Check if column name is consecutive.
                foreach (var tableInfo in tables)
                {
                    // The counter restarts for each table, so every table must begin at c1.
                    int colNumber = 1;
                    cmd.CommandText = "SELECT colNumber FROM columns where tableName=@tableName";
                    // Clears the previous table's parameter, since the command object is reused on
                    // every pass.
                    cmd.Parameters.Clear();
                    IDbDataParameter tableNameParameter = cmd.CreateParameter();
                    tableNameParameter.ParameterName = "@tableName";
                    tableNameParameter.Value = tableInfo.tableName;
                    cmd.Parameters.Add(tableNameParameter);
                    reader = cmd.ExecuteReader();
                    while (reader.Read())
                    {
                        // For rows c1, c2, c4, the third row expects c3 and fails. The break means
                        // each table yields at most one event and skips its remaining rows.
                        if (!reader["colNumber"].ToString().Equals("c" + colNumber))
                        {
                            var eventLog = new LogEvent();
                            eventLog.EventTypeId = _errorCode;
                            eventLog.AddTag("TableName", tableInfo.tableName);
                            eventLog.AddTag("FolderNumber", tableInfo.folder);
                            logEvents.Add(eventLog);
                            Log.Debug("Found violation of rule " + _errorCode + " in table: " + tableInfo.tableName + ", folder: " + tableInfo.folder + ".");
                            break;
                        }
                        colNumber += 1;
                    }
                    reader.Close();
                }

                // Errors are logged only after every table has been scanned, while the unit of
                // work is still open.
                foreach (var logEvent in logEvents)
                {
                    job.Log.LogError(logEvent);
                }
            }
        } 
    }
}
