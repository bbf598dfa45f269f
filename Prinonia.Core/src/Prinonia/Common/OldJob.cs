/*
 * Base for jobs that run inside a CommandContext and record test errors as rows of the TestLog
 * table in the context's data target. The constructor takes the local mapping and test settings
 * from its arguments. It also opens a PrinoniaTestLog with an empty session key and the concrete
 * job type as source. Each Log and LogAccu overload turns a typed error enum into a group and code
 * pair and passes it to the protected Log, which also counts errors.
 */
using System;
using System.Data;
using static Prinonia.Common.Error;
using Prinonia.Common.Log;
using Prinonia.Core;

namespace Prinonia.Common
{
    public abstract class OldJob
    {
        public CommandContext context;
        protected DataSet _dataSet;
        public IPrinoniaTestLog newLog;
        public JobSettings _settings;
        public AVMapping Mapping { get; private set; }
        public TestSettings TestSettings { get; private set; }

        /// <summary>
        /// Used by subclasses as the index of the next table row to read.
        /// </summary>
        protected int _currentIndex;

        public OldJob(JobSettings jobSettings, CommandContext context)
        {
            this.context = context;
            _settings = jobSettings;
            TestSettings = _settings.TestSettings;
            Mapping = context.LocalMapping;
            newLog = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, Guid.Empty, this.GetType());
        }

        public void ReportProgress(int percentageProgress, string message)
        {
            context.ReportProgress(percentageProgress, message);
        }

        public bool CancellationPending
        {
            get { return context.CancellationPending; }
        }

        public int ErrorCount { get; private set; }
        public bool ErrorLimitExceeded { get; private set; }

        /// <summary>
        /// Returns the stored query text only when exactly one prinoniaQueries row matches; zero or
        /// several matches give an empty string.
        /// </summary>
        public string GetQuery(string name)
        {
            string table = "Query" + name;
            string retVal = string.Empty;
            string escapedName = (name ?? string.Empty).Replace("'", "''");


            // Results go into a table named Query plus the name. Single quotes are doubled so the
            // name stays one SQL literal, e.g. O'Hara becomes O''Hara.
            context.DataProxy.LoadTable(table, "SELECT query FROM prinoniaQueries WHERE name='" + escapedName + "'", false, false);

            if (context.DataProxy.GetRecordCount(table) == 1)
            {
                retVal = context.DataProxy.GetValue(table, "query", 0).ToString();
            }


            return retVal;
        }


        public void Log(SystemError error, string path, string message, int pos)
        {
            Log((int)ErrorGroup.SystemError, (int)error, path, message, pos, false);
        }

        public void Log(Documents error, string path, string message, int pos)
        {
            Log((int)ErrorGroup.Documents, (int)error, path, message, pos, false);
        }

        public void Log(Structure error, string path, string message, int pos)
        {
            Log((int)ErrorGroup.Structure, (int)error, path, message, pos, false);
        }

        public void Log(XmlParser error, string path, string message, int pos)
        {
            Log((int)ErrorGroup.XmlParser, (int)error, path, message, pos, false);
        }

        public void Log(Tables error, string path, string message, int pos)
        {
            Log((int)ErrorGroup.Tables, (int)error, path, message, pos, false);
        }


        /// <summary>
        /// LogAccu stores an accumulated count in the position column and marks the row as
        /// accumulated.
        /// </summary>
        public void LogAccu(SystemError error, string path, string message, int count)
        {
            Log((int)ErrorGroup.SystemError, (int)error, path, message, count, true);
        }

        public void LogAccu(Documents error, string path, string message, int count)
        {
            Log((int)ErrorGroup.Documents, (int)error, path, message, count, true);
        }

        public void LogAccu(Structure error, string path, string message, int count)
        {
            Log((int)ErrorGroup.Structure, (int)error, path, message, count, true);
        }

        public void LogAccu(XmlParser error, string path, string message, int count)
        {
            Log((int)ErrorGroup.XmlParser, (int)error, path, message, count, true);
        }

        protected void Log(int errorGroup, int errorCode, string path,
                           string message, int pos_or_count, bool accu)
        {
            // Null paths are stored as dummy so the path column always gets a value.
            if (path == null) { path = "dummy"; }
            string path_lower = path;

            string timestamp = DateTime.Now.ToString();
            int guid = 0;
            string link = "";

            // ErrorCount rises on every call; ErrorLimitExceeded is set by any accumulated entry
            // and is never cleared here.
            ErrorCount++;
            if (accu)
            {
                ErrorLimitExceeded = true;
            }

            // Values follow TestLog's column order: zero id, empty link, path, group, code,
            // position or count, message, accumulated flag, local timestamp, then the retention
            // field.
            context.DataProxy.AddRow("TestLog",
                    new object[] { guid, link, path_lower, errorGroup, errorCode, pos_or_count, message, accu, timestamp, 1 }
                    // Sidste felt til log-record-retention
                    );
        }
    }
}
