/*
 * Checks an archive's archive index file by building a job that first runs a schema-version check
 * on it and then ingests it against its standard XSD. Both the XML file and the schema are found
 * under the archive's ".1" folder on the first local mapping path. XML reader events are sent
 * through a logger that maps each event type to a log event code, and the job runs on the test log
 * for this archive.
 */
using System;
using System.IO;
using JALMENIA.Remoting;
using Prinonia.Core;
using Prinonia.Common;
using System.Data.Common;
using System.Collections.Generic;
using System.Xml.Schema;
using Telvevio.Common;
using Telvevio.Common.Xml;
using Prinonia.Common.Log;
using Prinonia.Common.IngestActions;
using Prinonia.Common.TestActions;

namespace Prinonia
{
    public class ArchiveIndexTestCommand : PrinoniaTestCommand
    {
        public ArchiveIndexTestCommand(Messenger context, ArchiveIndexTestCommand template)
            : base(context, template)
        {
            // The query adds two counts into one number: TestLog rows with testCode 2 and one of
            // the listed error codes, plus logEVENTS rows whose event type id is in the listed
            // set.
            canRunQuery = "SELECT (SELECT COUNT(*) FROM TestLog WHERE testCode = 2 AND (errorCode = 0 OR errorCode = 7 OR errorCode = 9  or errorCode = 15)) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_2' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C_2' OR eventtypeid = '4.C_1' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' )";
        }

        public ArchiveIndexTestCommand(AViD target, JobSettings settings)
            : base(target, settings)
        {
        }

        protected override void execute(CommandContext context)
        {
            XmlEventFilter filter = new XmlEventFilter();
            // The root path, the full ID and ".1" are joined as one string before Path.Combine, so
            // GetLocalPath(1) must already end with a separator for the folder name to be right.
            string archiveIndexName = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Indices", "archiveIndex.xml");

            string schemaName = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Schemas", "Standard", "archiveIndex.xsd");

            IPrinoniaTestLog log = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, new Guid(), GetType(),1);

            // Parse errors and schema validation errors share one code, so the log cannot tell
            // them apart.
            Dictionary<XmlEventType, string> XmlEventLoggerMapping = new Dictionary<XmlEventType, string>();
            XmlEventLoggerMapping.Add(XmlEventType.MissingOrEmptyXmlDeclarationException, "0.2");
            XmlEventLoggerMapping.Add(XmlEventType.XmlSchemaValidationWarningException, "4.C.1_3");
            XmlEventLoggerMapping.Add(XmlEventType.XmlSchemaValidationErrorException, "4.C.1_4");
            XmlEventLoggerMapping.Add(XmlEventType.XmlParseException, "4.C.1_4");
            XmlEventLoggerMapping.Add(XmlEventType.XmlWellFormednessException, "4.C.1_11");
            IXmlEventLogger eventLogger = new XmlEventLogger(log, XmlEventLoggerMapping);

            // The same filter instance given to the reader is the one made at the start of the
            // method.
            ArchivalXmlReader xmlReader = new ArchivalXmlReader(filter);
            BufferedProgressStream ifcStream = new BufferedProgressStream(new FileInfo(archiveIndexName));

            IPrinoniaAction ifcSchemaTest = new TestSchemaVersionAction("archiveIndex", "4.F_3");

            IPrinoniaAction action = 
                new ArchiveIndexIngestAction(xmlReader, eventLogger, ifcStream, new BufferedProgressStream(new FileInfo(schemaName)));
            // The schema-version test comes before the ingest action in the list passed to the
            // job.
            Job ifc = new Job(Settings, context, log, new List<IPrinoniaAction>{ ifcSchemaTest, action });  
            ifc.Execute();
        }

        protected override bool shouldRun()
        {
            return _context is Dispatcher && Settings.TestSettings.TableTest.Active;
        }
    }
}
