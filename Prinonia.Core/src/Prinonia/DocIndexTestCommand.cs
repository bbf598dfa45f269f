/*
 * Runs the document index test for an archive: it validates the archive's docIndex.xml against its
 * docIndex.xsd schema as one test job. TestIndex builds both file paths from the local mapping and
 * gets a test log for the archive. It maps XML reader events to log event codes, then runs a Job
 * with a schema version check followed by a document index ingest action. shouldRun allows the
 * test only when the command runs under a Dispatcher, document tests are active in the settings,
 * and the target's Media table has at least one row with documents.
 */
namespace Prinonia
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;

    using Prinonia.PRINONIA.Common.IngestActions;
    using Prinonia.Common;
    using Prinonia.Common.IngestActions;
    using Prinonia.Common.Log;
    using Prinonia.Common.TestActions;
    using Prinonia.Core;

    using global::JALMENIA.Remoting;

    using Telvevio.Common;
    using Telvevio.Common.Xml;

    #endregion

    /// <summary>
    ///     The Document index test command.
    /// </summary>
    public class DocIndexTestCommand : IndexTestCommand
    {
        /// <summary>
        ///     The doc index test command.
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        /// <param name="template">
        ///     The template.
        /// </param>
        public DocIndexTestCommand(Messenger context, DocIndexTestCommand template) : base(context, template)
        {
            // This constructor copies from a template and sets the inherited canRunQuery field.
            // The query adds the count of TestLog rows with the listed test and error codes to the
            // count of logEVENTS rows with the listed event type ids, and returns one number.
            canRunQuery = @"SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 7 OR errorCode = 9 OR errorCode = 11 or errorCode = 15 or errorCode=17))) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' OR eventtypeid = '4.C_5' OR eventtypeid = '4.C_1' )";
        }

        /// <summary>
        ///     The doc index test command.
        /// </summary>
        /// <param name="target">
        ///     The target.
        /// </param>
        /// <param name="settings">
        ///     The settings.
        /// </param>
        public DocIndexTestCommand(AViD target, JobSettings settings)
            : base(target, settings, "docIndex")
        {
        }

        /// <summary>
        ///     The test index.
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        protected sealed override void TestIndex(CommandContext context)
        {
            XmlEventFilter filter = new XmlEventFilter();
            // For example, the path is the local path, then FullID, then ".1\Indices\docIndex.xml".
            string path = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Indices", "docIndex.xml");
            // Built from the same concatenated root as the index path, so the index and the schema
            // always come from the same ".1" folder.
            string schemaPath = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Schemas", "Standard", "docIndex.xsd");
            PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(context.LocalMapping.AVID);
            // The test log is keyed on this archive, an empty Guid and this command's runtime
            // type; the last argument is 0 here and 1 in the table index command.
            IPrinoniaTestLog testlog = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, default(Guid), this.GetType(), 0);
            // Both illegal attribute values and illegal element values go to the same code, so the
            // log cannot tell them apart.
            Dictionary<XmlEventType, string> dictionary = new Dictionary<XmlEventType, string>()
            {
                { XmlEventType.CreateElement, "0.2" },
                { XmlEventType.DuplicateAttribute, "4.C.1_9" },
                { XmlEventType.IlegalAttributeValue, "4.C.1_10" },
                { XmlEventType.IlegalElementValue, "4.C.1_10" },
                { XmlEventType.NameSpaceError, "4.C.1_11" }
            };
            // The logger writes through testlog, the same log the Job gets below, so XML events
            // and job results land in one log.
            IXmlEventLogger xmlLogger = new XmlEventLogger(testlog, dictionary);

            // The reader gets a default event filter and null as its second argument.
            IArchivalXmlReader oReader = new ArchivalXmlReader(filter, null);
            // The schema version check, with code "4.F_7", comes before the ingest action, which
            // reads the index file and its schema through buffered progress streams.
            IList<IPrinoniaAction> actions = new List<IPrinoniaAction>
                                            {
                                                new TestSchemaVersionAction(
                                                    "docIndex", 
                                                    "4.F_7"), 
                                                new DocumentIndexIngestAction(
                                                    oReader, 
                                                    xmlLogger, 
                                                    new BufferedProgressStream(new FileInfo(path)),new BufferedProgressStream(new FileInfo(schemaPath)))
                                            };

            Job job = new Job(this.Settings, context, testlog, actions);
            job.Execute();
        }

        /// <summary>
        ///     The should run.
        /// </summary>
        /// <returns>
        ///     The System.Boolean.
        /// </returns>
        protected override bool shouldRun()
        {
            // Only a Dispatcher can give access to the target's database. Any other context,
            // including null, fails the "is" test and reaches return false.
            if (this._context is Dispatcher)
            {
                DB db = (this._context as Dispatcher).GetDB(this.Target);
                // The using block disposes the connection on every exit, including the early
                // return true.
                using (DbConnection con = db.GetConnection())
                {
                    con.Open();
                    // Counts media rows whose hasDocuments column holds the text 'True'. The query
                    // runs even when document tests are turned off, because the settings are
                    // checked only afterwards.
                    object scalar = db.ExecuteScalar("SELECT COUNT(*) FROM Media WHERE hasDocuments = 'True'", con, null);

                    // Both conditions must hold. For example, with documents active and a count of
                    // 3, the method returns true; with a count of 0, it falls through to false.
                    if (Settings.TestSettings.Documents.Active && System.Convert.ToInt32(scalar) > 0)
                    {
                        return true;
                    }
                }
            }

            // Reached when the context is not a Dispatcher, when document tests are inactive, or
            // when no media row has documents.
            return false;
        }
    }
}
