/*
 * Runs the table index test for an archive: it validates the archive's tableIndex.xml against its
 * tableIndex.xsd schema, then runs further table checks in the same job. TestIndex builds the
 * paths the same way as the document index command and logs XML events under table-specific codes.
 * The Job runs a schema version check, the table index ingest, two single-query actions and a
 * column name consecutivity test. This class has no shouldRun override, so the base class decides
 * whether it runs, and its TestIndex is not sealed.
 */
namespace Prinonia
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;

    using Prinonia.PRINONIA.Common.TestActions;
    using Prinonia.Common;
    using Prinonia.Common.TestActions;
    using Prinonia.Common.Log;
    using Prinonia.Common.IngestActions;
    using Prinonia.Core;

    using global::JALMENIA.Remoting;

    using Telvevio.Common;
    using Telvevio.Common.Xml;

    #endregion

    /// <summary>
    ///     The table index test command.
    /// </summary>
    public class TableIndexTestCommand : IndexTestCommand
    {
        /// <summary>
        ///     The table index test command.
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        /// <param name="template">
        ///     The template.
        /// </param>
        public TableIndexTestCommand(Messenger context, TableIndexTestCommand template) : base(context, template)
        {
            // Same shape as the document index query: it adds the count of TestLog rows with
            // matching test and error codes to the count of logEVENTS rows with matching event
            // type ids. The code lists here differ from the document index command's lists.
            canRunQuery = @"SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19))) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1'  OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C_1' OR eventtypeid = '4.C_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.B.2.1' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' )";
        }

        /// <summary>
        ///     The table index test command.
        /// </summary>
        /// <param name="target">
        ///     The target.
        /// </param>
        /// <param name="settings">
        ///     The settings.
        /// </param>
        public TableIndexTestCommand(AViD target, JobSettings settings) : base(target, settings, "tableIndex")
        {
        }

        /// <summary>
        ///     The test index.
        /// </summary>
        /// <param name="context">
        ///     The context.
        /// </param>
        protected override void TestIndex(CommandContext context)
        {
            XmlEventFilter filter = new XmlEventFilter();
            string path = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Indices", "tableIndex.xml");
            string schemaPath = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Schemas", "Standard", "tableIndex.xsd");
            // The last argument is 1 here and 0 in the document index command. The other arguments
            // follow the same pattern: this archive, an empty Guid and this runtime type.
            IPrinoniaTestLog testlog = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, default(Guid), this.GetType(), 1);
            // Duplicate attribute codes and illegal value codes differ from the document index
            // mapping. The namespace error code "4.C.1_11" is the same in both.
            Dictionary<XmlEventType, string> dictionary = new Dictionary<XmlEventType, string>()
            {
                { XmlEventType.CreateElement, "0.2" },
                { XmlEventType.DuplicateAttribute, "4.C.1_7" },
                { XmlEventType.IlegalAttributeValue, "4.C.1_8" },
                { XmlEventType.IlegalElementValue, "4.C.1_8" },
                { XmlEventType.NameSpaceError, "4.C.1_11" }
            };
            IXmlEventLogger xmlLogger = new XmlEventLogger(testlog, dictionary);

            IArchivalXmlReader oReader = new ArchivalXmlReader(filter, null);
            // After the schema version check ("4.F_5") and the ingest, three checks follow.
            // "6.C_1" and "6.C_5" run as single-query actions, and "6.C_4" tests column name
            // consecutivity.
            IList<IPrinoniaAction> actions = new List<IPrinoniaAction>
                                            {
                                                new TestSchemaVersionAction("tableIndex", "4.F_5"),
                                                new TableIndexIngestAction(
                                                    oReader, 
                                                    xmlLogger, 
                                                    new BufferedProgressStream(new FileInfo(path)), 
                                                    new BufferedProgressStream(new FileInfo(schemaPath))
                                                    ),
                                                new PrinoniaSingleQueryAction("6.C_1"),
                                                new TestTableColumnNameConsecutivity("6.C_4"),
                                                new PrinoniaSingleQueryAction("6.C_5")
                                            };

            // The job gets the same test log the XML logger writes to, so every action's results
            // share one log.
            Job job = new Job(this.Settings, context, testlog, actions);
            job.Execute();
        }
    }
}
