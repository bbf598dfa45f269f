/*
 * Prepares schema-validated reading of one archive index XML file. The constructor builds the
 * index XML and XSD paths from the first local path and the index name. It then compares the
 * stored MD5 for that schema from indexSchemas with the file's computed MD5. Next it opens the XML
 * as a stream wrapped in a validating XmlReader. Consumers read through the public reader and use
 * Position and Length for progress. They call closeStream when done. Done is set when setup fails
 * or a namespace warning appears during reading. Validation events are counted per error code, and
 * only the first ten of each are logged.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Reflection;

using Prinonia.Entities.Archive;
using Prinonia.Test.Structure;
using Prinonia.Common;
using Devart.Data.SQLite;
using Telvevio.Common.Xml;

namespace Prinonia.Common
{
    public abstract class IndexTestOldJob : OldJob
    {

        public IndexTestOldJob(JobSettings jobSettings, CommandContext context, string indexName)
            : base(jobSettings, context)
        {
            var logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            Done = false;
            // GetLocalPath(1) is joined by plain concatenation, so it must end with a separator.
            // For index name fileIndex this gives <root><FullID>.1\Schemas\standard\fileIndex.xsd.
            XsdPath = context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1\\Schemas\\standard\\" + indexName + ".xsd";
            XmlPath = context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1\\Indices\\" + indexName + ".XML";
            XmlReaderSettings settings = new XmlReaderSettings();
            try
            {
                // Single quotes in the name are doubled to keep the SQL literal intact. A null
                // indexName becomes an empty string, so the lookup is for ".xsd".
                context.DataProxy.LoadTable("schemaMD5", "SELECT MD5, version FROM indexSchemas WHERE name='" + (indexName ?? string.Empty).Replace("'", "''") + ".xsd'", true, true);
                string localMD5 = (string)context.DataProxy.GetRow("schemaMD5", 0)[0];
                string archVersion = (string)context.DataProxy.GetRow("schemaMD5", 0)[1];
                CreateMd5 md5Calc = new CreateMd5();
                // Compared case-insensitively. A mismatch is only logged, with the expected
                // version from the same row, and setup continues.
                if(localMD5.ToLower() != md5Calc.md5(XsdPath).ToLower()){
                        Log(Error.Structure.SchemaMD5Error, XmlPath, "MD5 mismatch ved " + XsdPath + " forventede version " + archVersion, 0);
                }
                // Any exception in this outer block, including the lookup, MD5 computation or
                // opening this stream, is logged as MissingVitalFile against XsdPath and sets
                // Done.
                stream = new FileStream(XmlPath, FileMode.Open, FileAccess.Read);
                settings.Schemas.Add(null, XsdPath);
                settings.ValidationType = ValidationType.Schema;
                settings.IgnoreComments = true;
                settings.IgnoreWhitespace = false;
                // Without this flag, warnings such as elements with no schema would never reach
                // the handler, and its namespace branch could not fire.
                settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
                settings.ValidationEventHandler += new ValidationEventHandler(xmlValidationEventHandler);
                try
                {
                    // A failure here is logged against XmlPath rather than XsdPath, and the
                    // already opened stream is kept.
                    reader = XmlReader.Create(stream, settings);
                }
                catch (Exception exc)
                {
                    logger.Error("Caught Exception:", exc);
                    Done = true;
                    Log(Error.Structure.MissingVitalFile, XmlPath, exc.Message, 0);
                }
            }
            catch (Exception exc)
            {
                logger.Error("Caught Exception:", exc);
                Log(Error.Structure.MissingVitalFile, XsdPath, exc.Message, 0);
                Done = true;
            }
        }
        /// <summary>
        /// Stays null if the constructor failed before opening it; Position, Length and closeStream
        /// then throw.
        /// </summary>
        private FileStream stream;
        public XmlReader reader;
        public string XmlPath { get; private set; }
        public string XsdPath { get; private set; }
        /// <summary>
        /// Position over Length gives read progress, for example 512 of 2048 bytes is 25%.
        /// </summary>
        public long Position { get { return stream.Position; } }
        public long Length { get { return stream.Length; } }
        public bool Done { get; set; }
        public void closeStream()
        {
            stream.Close();
        }
        /// <summary>
        /// Occurrence count per validation error code over the whole file. It lives as long as the
        /// job.
        /// </summary>
        private Dictionary<string, long> errors = new Dictionary<string, long>();
        /// <summary>
        /// Called by the reader during validation. It counts the event's code, then logs at most
        /// ten instances per code, choosing a more specific Structure category where the code
        /// matches.
        /// </summary>
        private void xmlValidationEventHandler(object sender, ValidationEventArgs e)
        {
            int lineNo = e.Exception.LineNumber;
            int linePos = e.Exception.LinePosition;
            string errorCode = e.Exception.GetErrorCode();
            string logEntry = string.Empty;
            Error.Structure errorType = Error.Structure.XMLValidation;

            if (!errors.ContainsKey(errorCode))
            {
                errors.Add(errorCode, 1);
            }
            else
            {
                errors[errorCode]++;
            }

            // Example: a code seen 12 times logs instances 1 to 10, adds the limit notice on the
            // 10th, and stays silent for the 11th and 12th.
            if (errors[errorCode] <= 10)
            {
                if (e.Severity == XmlSeverityType.Error)
                {
                    logEntry = XmlPath + "\n" + e.Exception.Message + "\nXML Valideringsfejl på linje: " + lineNo + " på position " + linePos;
                    // Content-model errors are reported as XMLContentMismatch. Other errors stay
                    // XMLValidation.
                    if (errorCode == "Sch_IncompleteContentExpecting" || errorCode == "Sch_InvalidElementContent")
                        errorType = Error.Structure.XMLContentMismatch;
                }
                else if (e.Severity == XmlSeverityType.Warning)
                {
                    logEntry = XmlPath + "\n" + e.Exception.Message + "\nXML Validerings advarsel på linje: " + lineNo + " på position " + linePos;
                    // These codes point to wrong namespaces, so the test of this file is stopped
                    // by setting Done. Warnings with other codes keep the XMLValidation category.
                    if (errorCode == "Sch_NoElementSchemaFound" || errorCode == "Sch_NoAttributeSchemaFound" || errorCode == "Sch_NoAttributeSchemaFound" || errorCode == "Sch_InvalidNamespace" || errorCode == "Sch_InvalidTargetNamespaceAttribute" || errorCode == "Sch_InvalidNamespaceAttribute")
                    {
                        errorType = Error.Structure.XMLNamespaceMismatch;
                        logEntry += "\nTest element og header for namespacefejl: " + "Test af " + XmlPath + " afbrydes. ";
                        Done = true;
                    }
                }
                // The line position, not the line number, is passed as the last argument. The line
                // number appears only inside the text.
                Log(errorType, XmlPath, logEntry, linePos);
                if (errors[errorCode] == 10)
                {
                    logEntry = "Denne fejl har optrådt 10 gange. Yderligere instanser vises ikke ";
                    Log(errorType, XmlPath, logEntry, linePos);
                }

            }

        }
    }
}
