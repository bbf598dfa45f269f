/*
 * Validates one XML file against one XSD and reports problems through an OldJob log. isValid
 * resets the per-call fields, loads the schema and reads the whole file with schema validation on.
 * Afterwards it logs a total of the validation errors. xmlValidationEventHandler, attached to the
 * reader, counts each error code and logs the first ten of each. On namespace-type warnings it
 * sets done, which stops the read loop and suppresses the total. Exceptions from loading or
 * reading are caught and logged, not rethrown. All state lives in fields, so one instance must not
 * run isValid twice at once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using System.Xml;
using System.Xml.Resolvers;
using System.Xml.Schema;
using Telvevio.Common.Xml;
using Prinonia.Common;


namespace Prinonia.Test.Structure
{
    internal class Prinonia_Test_Structure_xmlValidator
    {
        readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private string schemaNameSendt = null;
        private string fileNameSendt = null;
        /// <summary>
        /// Set by the handler to abort validation. Both the read loop and the total step check it.
        /// </summary>
        private bool done;
        /// <summary>
        /// Counts occurrences of each validation error code for the current file. It is recreated
        /// on every isValid call, so counts never carry over between files.
        /// </summary>
        private Dictionary<string, long> errors = null;
        OldJob stjob;

        public void isValid(string schema, string file, OldJob stj)
        {
            this.done = false;
            this.stjob = stj;
            this.schemaNameSendt = schema;
            this.fileNameSendt = file;
            errors = new Dictionary<string, long>();
            try
            {
                XmlReaderSettings readerSettings  = new XmlReaderSettings();
                try
                {
                    // A null target namespace makes the schema set take the schema's own
                    // targetNamespace. If loading fails, the error is logged as a missing vital
                    // file, and reading still goes on without that schema.
                    readerSettings.Schemas.Add(null, schemaNameSendt);
                }
                catch (Exception ex)
                {
                    stj.Log(Error.Structure.MissingVitalFile,schemaNameSendt, ex.Message, 0);
                }
                readerSettings.ValidationType  = ValidationType.Schema;
                readerSettings.IgnoreComments = true;
                readerSettings.IgnoreWhitespace = false;
                // Warnings must be reported, because the handler's namespace checks look only at
                // warning-severity events.
                readerSettings.ValidationFlags =  XmlSchemaValidationFlags.ReportValidationWarnings;
                readerSettings.ValidationEventHandler += new ValidationEventHandler(xmlValidationEventHandler);
                XmlReader reader = XmlReader.Create(fileNameSendt, readerSettings);
                

        		reader.Read();
                String firstNamespace = reader.NamespaceURI;
                // The loop body does nothing useful. Reading is what drives validation. It stops
                // at end of file or once the handler has set done.
                while (reader.Read() && !this.done)
                {
                	String nameSpace = reader.NamespaceURI;
                }
                reader.Close();
                long antalfejl = 0;
                // When done is set, the total stays 0, so no summary is logged for an aborted
                // file. The namespace warning itself was already logged by the handler.
                if (!this.done)
                {
                    foreach (KeyValuePair<String, long> entry in errors)
                    {
                        antalfejl = antalfejl + entry.Value;
                    }
                }
                if (antalfejl > 0)
                {
                    // Example: codes seen 3 and 15 times give a total of 18, though only 3 + 10 of
                    // them were logged one by one.
                    stjob.Log(Error.Structure.XMLValidation,fileNameSendt, "Test af " + fileNameSendt + " færdig med i alt " + antalfejl + " fejl", 0);
                }
            }


            catch (XmlException E)
            {
                // Malformed XML lands here. Its line and column go into the message text, while 0
                // is passed as the last log argument.
                int pos = E.LineNumber;
                string line = E.LinePosition.ToString();
                string logstring = fileNameSendt + "\n" +  E.Message + "\nXML WellFormed strukturfejl på linje : " + pos + " på position " + line;
                stj.Log(Error.Structure.XMLWellformed, fileNameSendt, logstring, 0);
            }
            catch (XmlSchemaValidationException E)
            {
                int pos = E.LineNumber;
                string line = E.LinePosition.ToString();
                string logstring = fileNameSendt + "\n" + E.Message + "\nXML valideringsfejl på linje : " + pos + " på position " + line;
                stj.Log(Error.Structure.XMLValidation, fileNameSendt, logstring, 0);
            }
            catch (Exception E)
            {
                // Any other exception is logged under the well-formedness code as well.
                string logstring = fileNameSendt + "\n" + E.Message + "\nFejl ved parsning af " + file;
                stj.Log(Error.Structure.XMLWellformed, fileNameSendt, logstring, 0);
            }
        }

        private void xmlValidationEventHandler(object sender, ValidationEventArgs e)
        {
            int line = e.Exception.LineNumber;
            int pos = e.Exception.LinePosition;
            // This code string keys the occurrence counter and picks out the special cases below.
            string errorString = e.Exception.GetErrorCode();
            string logString = String.Empty;
            Error.Structure errorType = Error.Structure.XMLValidation;
            if (!errors.ContainsKey(errorString))
            {
                errors.Add(errorString, 1);
            }
            else
            {
                errors[errorString]++;
            }
            // Only the first ten occurrences of each code are logged. From the eleventh on, the
            // handler only counts.
            if (errors[errorString] <= 10)
            {
                if (e.Severity == XmlSeverityType.Error)
                {
                    logString = fileNameSendt + "\n" + e.Exception.Message + "\nXML Valideringsfejl på linje: " + line + " på position " + pos;
                    // These two codes are logged under the content-mismatch type instead of plain
                    // validation.
                    if (errorString == "Sch_IncompleteContentExpecting" || errorString == "Sch_InvalidElementContent")
                    {
                        errorType = Error.Structure.XMLContentMismatch;
                    }
                }
                else if (e.Severity == XmlSeverityType.Warning)
                {
                    logString = fileNameSendt + "\n" + e.Exception.Message + "\nXML Validerings advarsel på linje: " + line + " på position " + pos;
                    //Hvis schema ikke matcher namespace i filen er det mest sandsynligt der anvendes det den forkerte version.
                    if (errorString == "Sch_NoElementSchemaFound" || errorString == "Sch_NoAttributeSchemaFound" ||
                        errorString == "Sch_NoAttributeSchemaFound" || errorString == "Sch_InvalidNamespace" || 
                        errorString == "Sch_InvalidTargetNamespaceAttribute" || errorString == "Sch_InvalidNamespaceAttribute")
                    {
                        // A namespace-type warning ends validation of the rest of this file
                        // through done.
                        errorType = Error.Structure.XMLNamespaceMismatch;
                        logString = logString + "\nTest element og header for namespacefejl: Test af tabel " +
                                    fileNameSendt + " afbrydes. ";
                        this.done = true;
                    }
                }
                // The column position, not the line number, goes in the last argument.
                stjob.Log(errorType, fileNameSendt, logString, pos);
                // At exactly the tenth occurrence, one extra note says that further instances are
                // hidden. It therefore appears at most once per code.
                if(errors[errorString] == 10)
                {
                    logString = "Denne fejl har optrådt 10 gange. Yderligere instanser vises ikke ";
                    stjob.Log(errorType, fileNameSendt, logString, pos);
                }
            }
        }


    }
}
