/*
 * Prepares and starts a document and system file test against an archive database. shouldRun
 * allows a run only under a Dispatcher, when both the Documents and TableTest settings are active
 * and the database has at least one matching archiveIndex row and one matching Media row. execute
 * first loads four named tables into the context's DataProxy and only then builds a
 * DocumentSystemFileTestOldJob from that same context and passes it to DocumentSystemFileTest. The
 * copy constructor also sets canRunQuery to a count query over TestLog and logEVENTS.
 */
namespace Prinonia
{
    using System;
    using Prinonia.Common;
    using Prinonia.Core;
    using JALMENIA.Remoting;

    /// <summary>
    /// The Prinonia Document SystemFile Test Class that hold all informtion of that need to run the test
    /// </summary>
	public class DocumentSystemFileTestCommand : PrinoniaTestCommand
	{
        /// <summary>
        /// Copy Constructor.
        /// </summary>
        /// <param name="context"><see cref="Messenger"></see>.</param>
        /// <param name="template"><see cref="DocumentSystemFileTestCommand"></see>.</param>
		public DocumentSystemFileTestCommand(Messenger context, DocumentSystemFileTestCommand template)
			: base(context, template)
		{
            // The query yields one number: the count of TestLog rows matching any listed testCode
            // and errorCode pair, plus the count of logEVENTS rows with any listed eventtypeid. A
            // match in either table makes it non-zero.
            this.canRunQuery = "SELECT(SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 1 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19)) OR " +
                "(testCode = 4 AND (errorCode = 9 OR errorCode =10)) OR (testCode = 3 AND errorCode = 9)) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.C_1' OR eventtypeid = '6.C_2' OR eventtypeid = '4.C_4' OR eventtypeid = '4.C_5' OR " +
                "eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.5_3' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_5' OR " +
                "eventtypeid = '4.F_6' OR eventtypeid = '4.F_7' OR eventtypeid = '4.F_8' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '6.C_22' OR eventtypeid = '6.C_3' OR eventtypeid = '4.C.1_7' OR eventtypeid = '4.C.1_8' OR " +
                "eventtypeid = '4.C.1_9' OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_20' OR eventtypeid = '6.C_21')";
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="target"><see cref="AViD"></see>.</param>
        /// <param name="settings"><see cref="JobSettings"></see>.</param>
        public DocumentSystemFileTestCommand(AViD target, JobSettings settings)
            : base(target, settings)
        {
        }

        /// <summary>
        /// Executes document and system file Test.
        /// </summary>
        protected override void execute(CommandContext context)
		{
            // Gives one row per column pair of each foreign-key constraint. Ordering by constraint
            // name keeps the columns of a multi-column key on adjacent rows.
            context.DataProxy.LoadTable("all_constraints", "SELECT ConstraintNames.constraintName, ConstraintNames.tableName, referencedTable as referencedTableName, newReferenceColumns.constraintColumn as constraintColumnName, newReferenceColumns.referencedColumn as referencedColumnName " +
                  "FROM ConstraintNames INNER JOIN " +
                  "newReferenceColumns ON ConstraintNames.constraintKey = newReferenceColumns.constraintKey where constraintType = 'FK' order by ConstraintNames.constraintName", false, false);
            // Gives the table and column names whose functional description is the
            // 'Sagsidentifikation' string. The next load does the same for
            // 'Dokumentidentifikation'.
            context.DataProxy.LoadTable("SagsID", "SELECT Columns.tableName, Columns.colName FROM functionalDescription INNER JOIN columns ON functionalDescription.columnKey = Columns.columnKey WHERE functionalDescription.functionalDescription = 'Sagsidentifikation'", false, false);
            context.DataProxy.LoadTable("DokID", "SELECT Columns.tableName, Columns.colName FROM functionalDescription INNER JOIN columns ON functionalDescription.columnKey = Columns.columnKey WHERE functionalDescription.functionalDescription = 'Dokumentidentifikation'", false, false);
            // Only this load passes true for both flags; the other three pass false.
            context.DataProxy.LoadTable("Views", "Select name, query,sessionKey from prinoniaQueries", true, true);

            // The tables are loaded before the job is built, so they are already in the proxy when
            // it receives the context.
            OldJob = new DocumentSystemFileTestOldJob(Settings, context);
			new DocumentSystemFileTest(OldJob as DocumentSystemFileTestOldJob);
		}

        protected override bool shouldRun()
        {
            // Any other context type skips the database checks and falls through to false.
            if (_context is Dispatcher)
            {
                DB ddb = (_context as Dispatcher).GetDB(Target);

                // Both counts share one connection, which is opened here and closed after the
                // second query.
                var con = ddb.GetConnection();
                con.Open();
                var testObj = ddb.ExecuteScalar("SELECT COUNT(*) FROM archiveIndex WHERE containsDigitalDocuments='1' AND systemFileConcept='1'", con, null);
                var documentsObj = ddb.ExecuteScalar("SELECT COUNT(*) FROM Media WHERE hasDocuments = 'True'", con, null);
                con.Close();
                // Convert.ToInt32 turns a null scalar into 0, so an empty result counts as no
                // rows. For example, 3 archiveIndex rows and 0 Media rows give false.
                if (Settings.TestSettings.Documents.Active && Settings.TestSettings.TableTest.Active && Convert.ToInt32(testObj) > 0 && Convert.ToInt32(documentsObj) > 0)
                {
                    return true;
                }
            }

            return false;
        }        
    }
}
