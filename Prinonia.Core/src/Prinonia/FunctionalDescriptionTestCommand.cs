/*
 * Prepares and starts a functional description test. shouldRun needs only a Dispatcher context and
 * an active TableTest setting, with no database query. execute loads five named tables into the
 * context's DataProxy, then builds a FunctionalDescriptionTestOldJob from that context and passes
 * it to FunctionalDescriptionTest. The copy constructor sets canRunQuery to a count query over
 * TestLog and logEVENTS.
 */
namespace Prinonia
{
    using Prinonia.Common;
    using Prinonia.Core;
    using JALMENIA.Remoting;
    using System.Data.Common;

    /// <summary>
    /// The Prinonia Functional Description Test Class that hold all informtion of that need to run the test
    /// </summary>
	public class FunctionalDescriptionTestCommand : PrinoniaTestCommand
	{
        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="context"><see cref="Messenger"></see>.</param>
        /// <param name="template"><see cref="FunctionalDescriptionTestCommand"></see>.</param>
		public FunctionalDescriptionTestCommand(Messenger context, FunctionalDescriptionTestCommand template)
			: base(context, template)
		{
            // The result is the number of TestLog rows matching any listed testCode and errorCode
            // pair, plus the number of logEVENTS rows with any listed eventtypeid. Its code lists
            // differ from the ones in DocumentSystemFileTestCommand.
            this.canRunQuery = "SELECT(SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19)) OR " +
                "(testCode = 4 AND (errorCode = 6 OR errorCode = 7 OR errorCode = 9 OR errorCode =10)) OR (testCode = 3 AND errorCode = 9)) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.C_1' OR eventtypeid = '6.C_2' OR " +
                "eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C.5_3' OR eventtypeid = '4.F_1' OR " +
                "eventtypeid = '4.F_5' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' OR eventtypeid = '4.C.1_8' OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_20' )";
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="target"><see cref="AViD"></see>.</param>
        /// <param name="settings"><see cref="JobSettings"></see>.</param>
        public FunctionalDescriptionTestCommand(AViD target, JobSettings settings)
			: base(target, settings)
        {
        }

        /// <summary>
        /// Executes functional description Test.
        /// </summary>
        protected override void execute(CommandContext context)
        {
            // Each archiveIndex query returns one row per archiveIndex row, holding only the named
            // flag column.
            context.DataProxy.LoadTable("documents", "SELECT containsDigitalDocuments FROM archiveIndex", false, true);
            context.DataProxy.LoadTable("systemFileConcept", "SELECT systemFileConcept FROM archiveIndex", false, true);
            // The docID and sysID loads return one row for each description equal to the given
            // string, and no rows if there are none.
            context.DataProxy.LoadTable("docID", "SELECT functionalDescription FROM functionalDescription WHERE functionalDescription='Dokumentidentifikation'", false, true);
            context.DataProxy.LoadTable("sysID", "SELECT functionalDescription FROM functionalDescription WHERE functionalDescription='Sagsidentifikation'", false, true);
            // Because of the LEFT JOIN, every type appears even when nothing matches it. COUNT
            // over a column skips nulls, so an unmatched type gets typeCount 0, while a type
            // matched by two descriptions gets 2.
            context.DataProxy.LoadTable("funcList", "SELECT functionalDescriptionType, COUNT(functionalDescription) AS typeCount FROM FunctionalDescriptionType LEFT JOIN functionalDescription ON functionalDescriptionType = functionalDescription GROUP BY functionalDescriptionType", false, true);

            // All five tables are loaded before the job is built from the same context.
            OldJob = new FunctionalDescriptionTestOldJob(Settings, context);
			new FunctionalDescriptionTest(OldJob as FunctionalDescriptionTestOldJob);
		}

        protected override bool shouldRun()
        {
            // Unlike the document test, no database check is made here.
            return _context is Dispatcher && Settings.TestSettings.TableTest.Active;
        }
    }
}
