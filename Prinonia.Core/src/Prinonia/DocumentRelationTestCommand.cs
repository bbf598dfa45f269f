/*
 * Runs a document test against an archive target. The template constructor stores a count query
 * over earlier test results and logged events. shouldRun uses the dispatcher's database to check
 * whether the target holds documents at all. execute registers the document-identification
 * columns, sets up the old-style job and then runs one schema-version action.
 */
using System;
using System.Collections.Generic;

using JALMENIA.Remoting;
using Prinonia.Common;
using Prinonia.Common.TestActions;

using Prinonia.Core;

using Prinonia.Common.Log;





namespace Prinonia {
    public class DocumentRelationTestCommand : PrinoniaTestCommand   {

        public DocumentRelationTestCommand(Messenger context, DocumentRelationTestCommand template)
            : base(context, template)
        {
            // The query returns one number: TestLog rows matching the listed testCode/errorCode
            // pairs plus logEVENTS rows with any listed event type id. The leading "SELECT(" is
            // closed after the testCode 3 clause, and the second count is added as a bracketed
            // subquery.
            canRunQuery = "SELECT(" +

                                    //bin ausgeführt 

                                    "SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19)) OR " +// ausgeführt und hat dokumente, oder nicht, ich wurde also ausgeführt
                                    "(testCode = 4 AND (errorCode = 7 OR errorCode = 9 OR errorCode =10)) OR " +                            // ausgeführt maschineel auswertung
                                    "(testCode = 3 AND errorCode = 9))" +                                                                  //ausgeführt und pdf/tifs nicht an tabelle zugeordnet

                                    " + " +

                                    //hat Dokumente und ist mind 1 mal ausgeführt

                                    "(select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '6.C_2'  OR eventtypeid = '4.C_1' OR eventtypeid = '4.C_4' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'" +
                                    "  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C_5' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C.5_3' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_5' OR eventtypeid = '4.F_7'" +
                                    " OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' OR eventtypeid = '6.C_22' OR " +
                                    " eventtypeid = '6.C_3' OR eventtypeid = '4.C.1_7' OR eventtypeid = '4.C.1_8' OR eventtypeid = '4.C.1_9' OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_20' OR eventtypeid = '6.C_21') ";
        }

        // wird für simulationstest OHNE tds und OHNE destination verwendet, da hier der ctor mit dem target nicht verwendet werden kann

        public DocumentRelationTestCommand(AViD target, JobSettings settings) : base(target, settings)
        {
        }

        protected override void execute(CommandContext context)
        {
            // Columns whose functional description is 'Dokumentidentifikation' are found by
            // joining on columnKey and loaded under the name "DokID" before any job below is
            // created.
            context.DataProxy.LoadTable("DokID", "SELECT Columns.tableName, Columns.colName FROM functionalDescription INNER JOIN columns ON functionalDescription.columnKey = Columns.columnKey WHERE functionalDescription.functionalDescription = 'Dokumentidentifikation'", false, true);

            OldJob = new DocumentRelationTestOldJob(this.Settings, context);
            // DocumentRelationTest receives OldJob through a cast, and the new instance is not
            // kept here.
            new DocumentRelationTest(OldJob as DocumentRelationTestOldJob);

            // The log is keyed by the local mapping's AVID, an empty Guid and the runtime type, so
            // a subclass logs under its own type.
            IPrinoniaTestLog log = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, System.Guid.Empty, this.GetType(), 1);


            // The event id "4.F_8" is also one of those counted by canRunQuery.
            IPrinoniaAction action = new TestSchemaVersionAction("XMLSchema", "4.F_8");

            Job actions = new Job(this.Settings, context, log, new List<IPrinoniaAction> { action });
            actions.Execute();

        }

        protected override bool shouldRun()
        {

            // With any context other than a Dispatcher, the command never runs.
            if (_context is Dispatcher)
            {
                DB db = (_context as Dispatcher).GetDB(Target);
                System.Data.Common.DbConnection con = db.GetConnection();
                con.Open();
                // Both counts use one connection, which is closed after they are read.
                object answerDocs = db.ExecuteScalar("SELECT COUNT(*) FROM archiveIndex WHERE containsDigitalDocuments='1'", con, null);
                object answerMediaDocs = db.ExecuteScalar("SELECT COUNT(*) FROM Media WHERE hasDocuments = 'True'", con, null);
                con.Close();

                // All four conditions must hold; 3 archiveIndex rows with digital documents but 0
                // Media rows with documents gives false.
                if (Settings.TestSettings.Documents.Active && Settings.TestSettings.TableTest.Active && Convert.ToInt32(answerDocs) > 0 && Convert.ToInt32(answerMediaDocs) > 0) //macht der test nur wenn er unter Document aktiv ist und überhaupt dokumente gibt
                {
                    return true;
                }
            }
            return false;
        }
    }
}
