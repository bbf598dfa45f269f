/*
 * Command that tests an archive's fileIndex. The copy constructor sets canRunQuery to a count
 * query over earlier log rows. TestIndex builds the paths to fileIndex.xml and its schema, gets a
 * test log for the archive, and maps extra XML event types to event ids. It then runs a Job with
 * three actions in order: two schema version checks followed by ingesting the file index.
 */
using System.Collections.Generic;
using Prinonia.Common.Log;
using Prinonia.Common.IngestActions;
using Prinonia.PRINONIA.Common.IngestActions;
using Telvevio.Common;
using Telvevio.Common.Xml;
using Prinonia.Common.TestActions;

namespace Prinonia.Common
{
    public class ReadFileIndexTestCommand : IndexTestCommand
    {
        public ReadFileIndexTestCommand(JALMENIA.Remoting.Messenger context, ReadFileIndexTestCommand template)
            : base(context, template)
        {
            // The result is the number of TestLog rows with testCode 2 and errorCode 35 or 27,
            // plus the number of logEVENTS rows with any of the eleven listed event types. 4.F_6
            // and 4.F_8 are also the ids given to the schema version actions below.
            canRunQuery ="SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode=35 or errorCode=27))) + "+
                          "(select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.C_1' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2'  OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' )";
        }

        /// <summary>
        /// Fixes the index name to fileIndex.
        /// </summary>
        public ReadFileIndexTestCommand(AViD target, JobSettings settings)
            : base(target, settings, "fileIndex")
        {
        }

        protected sealed override void TestIndex(CommandContext context)
        {
            // Indices
            XmlEventFilter xmlEventHandler = new XmlEventFilter();
            // Path.Combine adds separators, so these paths do not depend on how GetLocalPath(1)
            // ends.
            string xmlPath = System.IO.Path.Combine(context.LocalMapping.GetLocalPath(1), context.LocalMapping.AVID.FullID + ".1", "Indices", "fileIndex.xml");
            string xmlSchemaPath = System.IO.Path.Combine(context.LocalMapping.GetLocalPath(1), context.LocalMapping.AVID.FullID + ".1", "Schemas", "Standard", "fileIndex.xsd");
            var unitOfWork = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(context.LocalMapping.AVID);
            IPrinoniaTestLog log = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, default(System.Guid), this.GetType());

            // Both an unknown namespace and an unknown schema location are logged as 4.C.1_2.
            var additionalConverters = new Dictionary<XmlEventType, string> {
                {XmlEventType.ElementWhiteSpace, "0.2"}, 
                {XmlEventType.UnknownAttribute, "4.C.1_1"}, 
                {XmlEventType.UnknownNamespace, "4.C.1_2"},
                {XmlEventType.UnknownSchemaLocation, "4.C.1_2"},
                {XmlEventType.UnknownXmlns, "4.C.1_11"},
                {XmlEventType.UnknownElement, "4.C.1_12"}
            };
            
            IXmlEventLogger xmlEventLogger = new XmlEventLogger(log, additionalConverters);
            IArchivalXmlReader reader = new ArchivalXmlReader(xmlEventHandler, null);
            // The Job runs these in list order. A skip-all from either version check stops the
            // ingest.
            List<IPrinoniaAction> actions = new List<IPrinoniaAction>
            { 
                new TestSchemaVersionAction("fileIndex", "4.F_6"),
                new TestSchemaVersionAction("XMLSchema", "4.F_8"),
                new FileIndexIngestAction(reader, xmlEventLogger, new BufferedProgressStream(new System.IO.FileInfo(xmlPath)), new BufferedProgressStream(new System.IO.FileInfo(xmlSchemaPath)))
            };
            // Runs synchronously, and TestIndex returns once every action has run or the job has
            // stopped.
            Job job = new Job(Settings, context, log, actions);
            job.Execute();
        }
    }
}
