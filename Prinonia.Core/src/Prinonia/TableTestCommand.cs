/*
 * Runs the table tests for an archive. It loads a set of query results into the data proxy under
 * fixed names, then creates a TableTestOldJob for the context. The table parser is run against
 * that job, and the job then checks date and time intervals. The construction order matters here:
 * the "emptyfolders" query comes from the job itself, so the job has to exist before that table
 * can be loaded.
 */
using Prinonia.Common;
using Prinonia.Core;
using Prinonia.Properties;
using JALMENIA.Remoting;
using System.Data.Common;
using Prinonia.Test.Structure;

namespace Prinonia
{
    /// <summary>
     /// encapsulates tests related to tables.
         /// </summary>
    public class TableTestCommand : PrinoniaTestCommand
    {
        #region "constructor"
         public TableTestCommand(Messenger context, TableTestCommand template)
            : base(context, template)
        {
             // The query adds two counts into one number. The first counts TestLog rows with
             // testCode 2 and one of nine error codes, or testCode 4 and one of five error codes.
             // The second counts logEVENTS rows whose event type id is in the listed set.
             canRunQuery = "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19)) OR (testCode = 4 AND (errorCode = 6 OR errorCode = 7 OR errorCode = 3 OR errorCode = 9 OR errorCode =10))) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '6.C_2'  OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C_1' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C_4' OR eventtypeid = '4.C.5_3' OR eventtypeid = '4.C.1_7' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_5' OR eventtypeid = '4.F_8' OR eventtypeid = '6.C_22' OR  eventtypeid = '6.C_3' OR  eventtypeid = '4.C.1_8' OR eventtypeid = '4.F_6' OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_20')";
        }

        /// <summary>
        /// Tests the Tables folder
        /// </summary>
        /// <param name="target">An AViD</param>
        /// <param name="settings">The job settings</param>
        public TableTestCommand(AViD target, JobSettings settings)
            : base(target, settings)
        {
        }
        #endregion


        // ---------------------------------------------------------------
        /// <summary>
        /// loads the tables needed by the table tests and runs them
        /// </summary>
        /// <param name="context">The command context</param>
        protected override void execute(CommandContext context)
         {
             // The queries for these five tables come from application settings rather than being
             // fixed here, so changing them means editing the settings.
             context.DataProxy.LoadTable("tables", Prinonia.Properties.Settings.Default.TablesToTest, false, false);
             context.DataProxy.LoadTable("tablesNotInFileIndex", Prinonia.Properties.Settings.Default.TablesNotInFileIndex, false, false);
             context.DataProxy.LoadTable("TablesOnlyInTableIndex", Prinonia.Properties.Settings.Default.TablesOnlyInTableIndex, false, false);
             context.DataProxy.LoadTable("tablesNotOnDisk", Prinonia.Properties.Settings.Default.TablesNotOnDisk, false, false);
             context.DataProxy.LoadTable("tablesNotInTableIndex", Prinonia.Properties.Settings.Default.tablesNotInTableIndex, false, false);
             // SUBSTR(folderName, 6) drops the first five characters, so "table12" gives fon =
             // "12". Only subfolders of a folder named "Tables" are read.
             context.DataProxy.LoadTable("foldersequence", "SELECT *,SUBSTR(folderName, 6) as fon FROM foldersondisk WHERE PARENT IN(SELECT fullPath FROM foldersondisk WHERE folderName='Tables') ORDER by fon", false, false);
             // The same SUBSTR(…, 6) is applied to the folder column of the index's tables, so the
             // disk sequence and the index sequence are sorted on the same key.
             context.DataProxy.LoadTable("indexsequence", "SELECT *,SUBSTR(folder, 6) as fon FROM tables ORDER by fon", false, false);
             // Only columns typed DATE or TIMESTAMP are loaded, together with their original type
             // and description.
             context.DataProxy.LoadTable("dateTimeColumns", "SELECT tableName, colNumber, colName, colType, colOriginalType, colDescription FROM columns WHERE colType='DATE' or colType='TIMESTAMP'", false, false);
             // Create OldJob
             OldJob = new TableTestOldJob(Settings, context);
             // This load has to come after OldJob is created, because the query text is taken from
             // the job.
             context.DataProxy.LoadTable("emptyfolders",  OldJob.GetQuery("emptyTableFolders"), false, false);
            // The parser receives the job only after every table above has been loaded into the
            // data proxy.
            var tableParserEntrancePoint = new TableParserEntrancePoint();
            tableParserEntrancePoint.EntrancePoint(OldJob as TableTestOldJob);
             (OldJob as TableTestOldJob).CheckdateTimeIntervals();
        }

        // ---------------------------------------------------------------

        /// <summary>
        /// returns a value indicating whether or not conditions have been met for further execution of a process
        /// </summary>
        /// <returns>true when can run or false for the other</returns>
        protected override bool shouldRun()
        {
            // Both conditions must hold: the context must be a Dispatcher and the table test must
            // be active in the settings.
            return _context is Dispatcher && Settings.TestSettings.TableTest.Active;
        }
    }
}
