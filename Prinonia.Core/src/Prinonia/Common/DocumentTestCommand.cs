/*
 * Runs the document test for a target and then logs a summary of file types. First, execute loads
 * three tables into the context's data proxy: a hasGML flag, the Documents rows and a
 * per-extension overview. It then creates a DocumentTestOldJob, stores it in OldJob and passes it
 * to Prinonia_Test_Documents. Next, it loads a pidCount table from a query the job supplies.
 * Finally, it writes one text line per file type to the job's log. shouldRun checks the database
 * before the command is dispatched.
 */
using System;
using System.Data;
using System.Data.Common;
using Prinonia.Core;
using Prinonia.Test.Documents;
using static Prinonia.Common.Error;
using JALMENIA.Remoting;

namespace Prinonia.Common
{
    public class DocumentTestCommand : PrinoniaTestCommand
    {

        public DocumentTestCommand(Messenger context, DocumentTestCommand template)
            : base(context, template)
        {

            // The query gives one number: a count of TestLog rows with test code 2 and one of the
            // listed error codes, added to a count of logEVENTS rows with one of the listed event
            // type ids.
            canRunQuery =
                 "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 7 OR errorCode = 9 OR errorCode = 11 or errorCode = 15 or errorCode=17))) + " +
                     "(select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2' " +
                     " OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C_5' OR eventtypeid = '4.F_1' OR " +
                     "eventtypeid = '4.F_6' OR eventtypeid = '4.F_7' OR eventtypeid = '4.F_8' OR eventtypeid = '4.C_1' )";
        }


        public DocumentTestCommand(AViD target, JobSettings settings) : base(target, settings)
        {

        }


        protected override void execute(CommandContext context)
        {
            
            context.DataProxy.LoadTable("hasGML", "SELECT EXISTS ( SELECT 1 " +
                                                    " FROM documents WHERE lower(archiveExtension)='gml') AS GML", false, false);

            context.DataProxy.LoadTable("Documents", "SELECT dID, medieNumber, relativePath, pID, originalFileName, originalExtension, gmlXSD " +
                                                        "FROM Documents", false, true);

            // For each originalExtension, Total counts the distinct documents of that type.
            // Children counts how many of those documents are the pID of at least one other
            // document. The LEFT JOIN keeps types that have no children, and they get a count of
            // 0.
            context.DataProxy.LoadTable("Overview", "SELECT A.originalExtension As FileType ,COUNT(DISTINCT A.dID) as Total, COUNT(DISTINCT B.pID) " +
                                                        "As Children FROM Documents as A LEFT JOIN Documents as B ON A.dID = B.pID GROUP BY A.originalExtension", false, false);

            var documentTest = new Prinonia_Test_Documents();
            // OldJob must be assigned before StartTest, because the pidCount query and the final
            // log entry are both taken from it afterwards.
            OldJob = new DocumentTestOldJob(Settings, context);
            documentTest.StartTest((DocumentTestOldJob)OldJob);

            context.DataProxy.LoadTable("pidCount", OldJob.GetQuery("pidCount"), false, false);

            string reportString = string.Empty;

            for (int j = 0; j < context.DataProxy.GetRecordCount("Overview"); j++)
            {
                string type = (string) context.DataProxy.GetValue("Overview", "FileType", j);
                long total = (long) context.DataProxy.GetValue("Overview", "Total", j);
                long children = (long) context.DataProxy.GetValue("Overview", "Children", j);
                // Example: Total 8 and Children 2 give "25.00" in the text. The float casts matter
                // because long division would truncate 2/8 to 0.
                float ratio = ((float) children / (float) total) * 100;
                reportString += total + " fil(er) med original extension \'" + type + "\' heraf " + children +
                                " (" + ratio.ToString("0.00") + "%) med underdokumenter\n\t"; 
            }
            OldJob.Log(Documents.DocumentInfo, "", reportString, 0);
        }


       

        protected override bool shouldRun()
        {
           
            // Only a Dispatcher context can run this command. It runs only if the documents
            // setting is active and at least one Media row has hasDocuments 'True'. The count is
            // queried even when the setting is off.
            if (_context is Dispatcher)
            {
                DB dbManager = ( _context as Dispatcher).GetDB(Target);
                DbConnection dbCon = dbManager.GetConnection();
                dbCon.Open();
                object value = dbManager.ExecuteScalar("SELECT COUNT(*) FROM Media WHERE hasDocuments = 'True'", dbCon);
                dbCon.Close();
                if (Settings.TestSettings.Documents.Active && Convert.ToInt32(value) > 0)
                  
                {
                    return true;
                }

            }
            return false;
        }
    }
}
