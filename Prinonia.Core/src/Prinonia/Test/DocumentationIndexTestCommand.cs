/*
 * Runs the contextDocumentationIndex test for one archive. TestIndex finds the index XML and its
 * XSD in the archive's media 1 folder, and builds an XML reader and an event logger that maps XML
 * event types to log codes. It then hands a fixed, ordered list of actions to a Job, which
 * executes them against one test log. The remoting constructor also sets canRunQuery, a SQL count
 * over rows in TestLog and logEVENTS. shouldRun limits the test to a Dispatcher host with
 * documentation tests switched on.
 */
using System;
using System.Collections.Generic;
using Prinonia.Common;
using JALMENIA.Remoting;
using Prinonia.Common.Log;
using System.IO;
using Prinonia.Common.TestActions;
using Prinonia.Common.IngestActions;
using Telvevio.Common.Xml;
using Telvevio.Common;

namespace Prinonia.Test
{
	using Structure;

    /// <summary>
    /// Implementerer testen contextDocumentationIndex.
    /// Metoden <ref>TestIndex</ref> bestemmer et hierarki af jobs og actions.
    /// </summary>
    public class DocumentationIndexTestCommand : IndexTestCommand
    {		
		
        /// <summary>
        /// Konstruktør for remoting med protoype template pattern
        /// </summary>
        /// <param name="context"></param>
        /// <param name="template"></param>
        public DocumentationIndexTestCommand(Messenger context, DocumentationIndexTestCommand template)
            : base(context, template)
        {
            // The query yields one number: the TestLog rows with testCode 2 and any of the listed
            // errorCodes, plus the logEVENTS rows with any of the listed eventtypeids. Only this
            // constructor assigns it here; the local-mode constructor does not.
            this.canRunQuery = "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 7 OR errorCode = 9 OR errorCode = 11 or errorCode = 15))) + (select COUNT(*) FROM logEVENTS WHERE eventtypeid = '0.3' OR eventtypeid = '4.C_1' OR " +
                " eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_2' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' )";
        }

        /// <summary>
        /// Konstructor for local mode
        /// </summary>
        /// <param name="target"></param>
        public DocumentationIndexTestCommand(AViD target, JobSettings settings) : base(target, settings, "contextDocumentationIndex")
        {
        }

        /// <summary>
        /// Builds one Job and executes it. Nothing is returned, so results reach the outside only
        /// through the shared test log, the event logger and the actions.
        /// </summary>
        protected override sealed void TestIndex(CommandContext context) 
        {
            //instantiate dummy ignore filter
            IXmlEventFilter ignoreFilter = new XmlEventFilter();

            // The path is built by plain concatenation, so the media 1 path must already end
            // with a separator.
            string indexXml = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Indices", "contextDocumentationIndex.xml");
            // The schema path uses the same folder prefix as the index file (media 1 path, FullID,
            // ".1"), so both files must sit in that one folder tree.
            string schemaPath = Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Schemas", "Standard", "contextDocumentationIndex.xsd");
            // Guid.Empty and the constant 1 are passed as they stand. This single log instance is
            // shared by the event logger and the Job.
            IPrinoniaTestLog dummylog = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, Guid.Empty, this.GetType(), 1);

            // Maps each XML event type to the code it is logged under. Relation and RelationActor
            // share one code, so their log entries cannot be told apart by code alone.
            Dictionary<XmlEventType, string> files = new Dictionary<XmlEventType, string>
                    {
                        { XmlEventType.ContextDocumentation, "0.2" },
                        { XmlEventType.ContextDocumentationElement, "4.C.1_5" },
                        { XmlEventType.ContextDocumentationRelation, "4.C.1_6" },
                        { XmlEventType.ContextDocumentationRelationActor, "4.C.1_6" },
                        { XmlEventType.ContextDocumentationRelatedObject, "4.C.1_11" }
                    };
            // The logger writes through the same dummylog the Job receives, so ingest events and
            // action results land in one log.
            IXmlEventLogger xmlEventLogger = new XmlEventLogger(dummylog, files);

            //Instantiate xmlParser
            IArchivalXmlReader xmlReader = new ArchivalXmlReader(ignoreFilter, null);

            //Instantiate indexfile
            BufferedProgressStream indexXmlStream = new BufferedProgressStream(new FileInfo(indexXml));

            //Instantiate schemafile
            BufferedProgressStream schemaXSDStream = new BufferedProgressStream(new FileInfo(schemaPath));

            // The list order is the order given to the Job: first the schema version check, then
            // the ingest that parses the index against the XSD, and last the four single-query
            // actions.
            List<IPrinoniaAction> actions = new List<IPrinoniaAction>
            {
                new TestSchemaVersionAction("contextDocumentationIndex", "4.F_4"),
                new ContextDocumentationIngestAction(xmlReader, xmlEventLogger, indexXmlStream, schemaXSDStream),
                new PrinoniaSingleQueryAction("4.E_6"),
                new PrinoniaSingleQueryAction("4.E_7"),
                new PrinoniaSingleQueryAction("4.E_10"),
                new PrinoniaSingleQueryAction("4.E_12")
            };
            Job job = new Job(this.Settings, context, dummylog, actions);            
            job.Execute();
        }

        #region HelperMethods

        /// <summary>
        /// Returns true only when the host context is the Dispatcher and the documentation test is
        /// active in the settings. Any other host, or the setting switched off, gives false.
        /// </summary>
        protected override bool shouldRun()
        {
            return this._context is Prinonia.Core.Dispatcher && this.Settings.TestSettings.Documentation.Active;
        }

        #endregion
    }
}
