/*
 * Runs the document test on context documentation. It loads a constant hasGML table with GML 0 and
 * the rows of CONTEXTDOCUMENTATIONDOCUMENTS into the data proxy. It then hands a
 * DocumentationTestOldJob to Prinonia_Test_Documents. Unlike the document command, it writes no
 * per-extension summary, and shouldRun decides from settings alone without a database count.
 */
using Prinonia.Common.Log;
using Prinonia.Core;
using Prinonia.Test.Documents;
using JALMENIA.Remoting;

namespace Prinonia.Common
{
    public class DocumentationTestCommand : PrinoniaTestCommand
    {
        public DocumentationTestCommand(Messenger context, DocumentationTestCommand template)
            : base(context, template)
        {
            // The query sums a TestLog count and a logEVENTS count, like the document command's,
            // but the sets of error codes and event type ids differ slightly.
            canRunQuery =
                "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 7 OR errorCode = 9 OR errorCode = 11 or errorCode = 15))) + (select COUNT(*) " +

                "FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.E_6' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2' " +
                "OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C.1_6' OR eventtypeid = '4.F_1' OR " +
                "eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' OR eventtypeid = '4.C_1' )";
        }


        public DocumentationTestCommand(AViD target, JobSettings settings) : base(target, settings)
        {

        }


        protected override void execute(CommandContext context)
        {

            context.DataProxy.LoadTable("hasGML", "SELECT 0 AS GML", false, false);

            // DocumentationTestOldJob.GetNext reads dID, medieNumber and relativePath by position
            // 0, 1 and 2. GetOriginalFileType reads archiveExtension by name.
            context.DataProxy.LoadTable("Documents", "SELECT dID, medieNumber, relativePath, originalFileName, " +
                                                        "archiveExtension, docDescription, docDate FROM CONTEXTDOCUMENTATIONDOCUMENTS", true, true);

        
            var documentTest = new Prinonia_Test_Documents();
            var oldJob = new DocumentationTestOldJob(Settings, context);
            documentTest.StartTest(oldJob);

        }

        protected override bool isReadyForDispatch()
        {
            return base.isReadyForDispatch();
        }

        protected override bool shouldRun()
        {
            return ( _context is Dispatcher && Settings.TestSettings.Documentation.Active );
        }
    }
}
