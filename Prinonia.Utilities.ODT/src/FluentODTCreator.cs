/*
 * Builds an ODT report through a chain of calls: Create makes a fresh instance with its own
 * ReportEngine, Set_ and Add_ calls write strings, flags and tables into that engine's ODTObject,
 * and SaveToFile gives the engine a path and runs CreateReport. Every chain method returns the
 * same instance, retyped as one of the three interfaces, so the calls can be strung together. The
 * engine field is the only per-instance state. Whichever engine it holds when SaveToFile runs is
 * the one that writes the file. Save errors are logged through a static log4net logger.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Prinonia.Utilities.ODT.Interfaces;
using log4net;

namespace Prinonia.Utilities.ODT
{
    /// <summary>
    /// Implements the three fluent interfaces on one object, so every step can return this, typed
    /// as whichever interface the chain expects next.
    /// </summary>
    public sealed class FluentODTCreator : IODTCreator, IODTCreatorBasedUpon, IODTCreatorAddText
    {
        /// <summary>
        /// Its ODTObject collects every value set below, and SaveToFile fills its PAthToReport. It
        /// is not readonly because UseTextsFromFile replaces it.
        /// </summary>
        private ReportEngine reportEngine;

        /// <summary>
        /// Private, so Create is the only way to get an instance, and each instance starts with its
        /// own default ReportEngine.
        /// </summary>
        private FluentODTCreator()
        {

            reportEngine = new ReportEngine();

        }
        /// <summary>
        /// Changes no state; it only returns the same object retyped as IODTCreatorBasedUpon.
        /// </summary>
        public IODTCreatorBasedUpon Configure()
        {
            return this;
        }

        /// <summary>
        /// The report is written to filePath by ReportEngine.CreateReport. An exception from that
        /// call is logged and rethrown to the caller.
        /// </summary>
        public void SaveToFile(String filePath, Boolean overwrite)
        {
            // A missing file skips this whole block and goes straight to setting the path and
            // creating the report.
            if (File.Exists(filePath))
            {
                if (overwrite) //if it exist and overwrite is allowed, delete the existing
                {
                    // A delete that throws is logged and not rethrown, so control still goes on to
                    // CreateReport.
                    try
                    {
                        File.Delete(filePath);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                    }
                }
                else
                {
                    // The FileAllreadyExistsException is logged and passed on to the caller, so
                    // the existing file is left as it is and no report is created.
                    try
                    {
                        throw new FileAllreadyExistsException(filePath);
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex);
                        throw;
                    }

                }
            }
            // The path reaches the engine only through this property, so it has to be set before
            // CreateReport runs.
            reportEngine.PAthToReport = filePath;
            // Both catch branches log and then rethrow with a bare throw, so the caller gets the
            // original exception and stack trace. The IOException branch behaves the same as the
            // general one.
            try
            {
                reportEngine.CreateReport();
            }
            catch (IOException ex)
            {
                Log.Error( ex);
                throw;
            }
            catch(Exception ex)
            {
                Log.Error(ex);
                throw;
            }          
        }

        #region Fill with values

        /// <summary>
        /// Each setter below stores its argument on the engine's ODTObject unchanged, with no check
        /// for null or empty. A later call for the same field overwrites the earlier value.
        /// </summary>
        public IODTCreatorAddText Set_AVID(String avid)
        {
            reportEngine.ODTObject.AVID = avid;
            return this;
        }

        /// <summary>
        /// The text is stored as given and is not parsed or checked as a date.
        /// </summary>
        public IODTCreatorAddText Set_DATO(String strDATO)
        {
            reportEngine.ODTObject.DATO = strDATO;
            return this;
        }

        /// <summary>
        /// Uses the local current date, formatted by the current culture's short date pattern, so
        /// the same day gives different text on machines with different culture settings. The time
        /// of day is dropped because that pattern holds only date parts.
        /// </summary>
        public IODTCreatorAddText Set_DATO()
        {
            reportEngine.ODTObject.DATO =
                DateTime.Now.ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            return this;
        }

        public IODTCreatorAddText Set_SYSTEMNAVN(String strSYSTEMNAVN)
        {
            reportEngine.ODTObject.SYSTEMNAVN = strSYSTEMNAVN;
            return this;
        }

        public IODTCreatorAddText Set_FRIST(String strFRIST)
        {
            reportEngine.ODTObject.FRIST = strFRIST;
            return this;
        }

        /// <summary>
        /// Same formatting as Set_DATO(), but 90 days after the local current time. AddDays rolls
        /// across month and year ends, so a call late in a year yields a date in the next year.
        /// </summary>
        public IODTCreatorAddText Set_FRIST()
        {

            reportEngine.ODTObject.FRIST = DateTime.Now.AddDays(90).ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern);
            return this;
        }

        public IODTCreatorAddText Set_AFLEVERENDEPART(String strAFLEVERENDEPART)
        {
            reportEngine.ODTObject.AFLEVERENDEPART = strAFLEVERENDEPART;
            return this;
        }

        public IODTCreatorAddText Set_LEVERANDØR(String strLEVERANDØR)
        {
            reportEngine.ODTObject.LEVERANDØR = strLEVERANDØR;
            return this;
        }

        public IODTCreatorAddText Set_LEVERANDØRMAIL(String strLEVERANDØRMAIL)
        {
            reportEngine.ODTObject.LEVERANDØRMAIL = strLEVERANDØRMAIL;
            return this;
        }

        public IODTCreatorAddText Set_JOURNALNUMMER(String strJOURNALNUMMER)
        {
            reportEngine.ODTObject.JOURNALNUMMER = strJOURNALNUMMER;
            return this;
        }

        public IODTCreatorAddText Set_BRUGERNAVN(String strBRUGERNAVN)
        {
            reportEngine.ODTObject.BRUGERNAVN = strBRUGERNAVN;
            return this;
        }

        public IODTCreatorAddText Set_TELEFON(String strTELEFON)
        {
            reportEngine.ODTObject.TELEFON = strTELEFON;
            return this;
        }

        public IODTCreatorAddText Set_CONTACTPERSON1DELIVER(string strPerson)
        {
            reportEngine.ODTObject.CONTACTPERSON1DELIVER = strPerson;
            return this;
        }

        public IODTCreatorAddText Set_CONTACTPERSON2DELIVER(string strPerson)
        {
            reportEngine.ODTObject.CONTACTPERSON2DELIVER = strPerson;
            return this;
        }

        public IODTCreatorAddText Set_CONTACTPERSON1SUPPLIER(string strPerson)
        {
            reportEngine.ODTObject.CONTACTPERSON1SUPPLIER = strPerson;
            return this;
        }

        public IODTCreatorAddText Set_CONTACTPERSON2SUPPLIER(string strPerson)
        {
            reportEngine.ODTObject.CONTACTPERSON2SUPPLIER = strPerson;
            return this;
        }

        public IODTCreatorAddText Set_MAIL(String strMAIL)
        {
            reportEngine.ODTObject.MAIL = strMAIL;
            return this;
        }

        #endregion

        #region Add check and comments

        /// <summary>
        /// Flag methods only ever set true; nothing in this class sets a flag back to false.
        /// </summary>
        public IODTCreatorAddText Add_FORKERT_AFLEVERINGSBESTEMMELSE()
        {
            reportEngine.ODTObject.FORKERT_AFLEVERINGSBESTEMMELSE = true;
            return this;
        }
        /// <summary>
        /// Replaces any earlier comment table for this section with two one-cell rows, the fixed
        /// text first and then strComment, so calling it twice keeps only the last comment.
        /// </summary>
        public IODTCreatorAddText Add_FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER(String strComment)
        {
            reportEngine.ODTObject.FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER = new
            List<IList<String>>
            {
                new List<String> { "Kommentar/spørgsmål" },
                new List<String> {strComment} ,
            };
            return this;
        }
        public IODTCreatorAddText Add_IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE()
        {
            reportEngine.ODTObject.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE = true;
            return this;
        }

        public IODTCreatorAddText Add_IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER(String strComment)
        {
            reportEngine.ODTObject.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER = new
                        List<IList<String>>
            {
                new List<String> { "Kommentar/spørgsmål" },
                new List<String> {strComment} ,
            };
            return this;
        }
        public IODTCreatorAddText Add_FORKERT_ARKIVERINGSVERSIONSID()
        {
            reportEngine.ODTObject.FORKERT_ARKIVERINGSVERSIONSID = true;
            return this;
        }

        public IODTCreatorAddText Add_FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER(String strKommentar)
        {
            reportEngine.ODTObject.FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER = new
                        List<IList<String>>
            {
                new List<String> { "Kommentar/spørgsmål" },
                new List<String> {strKommentar} ,
            };
            return this;
        }
        public IODTCreatorAddText Add_FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER(String strKommentar)
        {
            reportEngine.ODTObject.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER = new
                        List<IList<String>>
            {
                new List<String> { "Kommentar/spørgsmål" },
                new List<String> {strKommentar} ,
            };
            return this;
        }

        public IODTCreatorAddText Add_FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML()
        {
            reportEngine.ODTObject.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML = true;
            return this;
        }


        /// <summary>
        /// Each table method below assigns the caller's rows as given and replaces any table set
        /// before for that section. Null or empty lists pass through without a check.
        /// </summary>
        public IODTCreatorAddText Add_EKSTRA_KONTEKSTDOKUMENTER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.EKSTRA_KONTEKSTDOKUMENTER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_MANGLENDE_KONTEKSTDOKUMENTER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.MANGLENDE_KONTEKSTDOKUMENTER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_HEADLINE(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.HEADLINE = tableData;
            return this;
        }

        public IODTCreatorAddText Add_EKSTRA_TABELLER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.EKSTRA_TABELLER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_MANGLENDE_TABELLER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.MANGLENDE_TABELLER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV = tableData;
            return this;
        }
        public IODTCreatorAddText Add_EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL = tableData;
            return this;
        }
        public IODTCreatorAddText Add_TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL = tableData;
            return this;
        }
        public IODTCreatorAddText Add_FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL = tableData;
            return this;
        }
        public IODTCreatorAddText Add_TABELLER_MED_MANGELFULDE_BESKRIVELSER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.TABELLER_MED_MANGELFULDE_BESKRIVELSER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KOLONNER_MED_UOVERSATTE_KODEVÆRDIER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KOLONNER_MED_UOVERSATTE_KODEVÆRDIER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KOLONNER_MED_MANGELFULDE_BESKRIVELSER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KOLONNER_MED_MANGELFULDE_BESKRIVELSER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KOLONNER_MED_OPMÆRKET_TEKST(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KOLONNER_MED_OPMÆRKET_TEKST = tableData;
            return this;
        }
        public IODTCreatorAddText Add_KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL = tableData;
            return this;
        }
        public IODTCreatorAddText Add_SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT = tableData;
            return this;
        }
        public IODTCreatorAddText Add_DOKUMENTER_DER_IKKE_ER_LÆSBARE(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.DOKUMENTER_DER_IKKE_ER_LÆSBARE = tableData;
            return this;
        }
        public IODTCreatorAddText Add_DOKUMENTER_MED_FORKERT_INDHOLD(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.DOKUMENTER_MED_FORKERT_INDHOLD = tableData;
            return this;
        }
        public IODTCreatorAddText Add_DOKUMENTER_UDEN_INDHOLD(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.DOKUMENTER_UDEN_INDHOLD = tableData;
            return this;
        }
        public IODTCreatorAddText Add_DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL(IList<IList<String>> tableData)
        {
            reportEngine.ODTObject.DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL = tableData;
            return this;
        }

        #endregion
        #region create and Save
        

        /// <summary>
        /// Loads texts through the static Templates.LoadTexts and leaves reportEngine untouched, so
        /// values already set are kept.
        /// </summary>
        public IODTCreatorAddText UseEmbeddedTemplates()
        {
            Templates.LoadTexts();
            return this;
        }

        /// <summary>
        /// Replaces reportEngine with one built from fileName. Values set earlier sit on the old
        /// engine's ODTObject, which SaveToFile no longer uses, so call this before any Set_ or
        /// Add_ method.
        /// </summary>
        public IODTCreatorAddText UseTextsFromFile(string fileName)
        {
            reportEngine = new ReportEngine(fileName);
            return this;
        }
        #endregion
        /// <summary>
        /// Entry point of the chain; each call yields an independent builder with its own engine.
        /// </summary>
        public static IODTCreator Create()
        {
            return new FluentODTCreator();
        }


        /// <summary>
        /// One logger shared by all instances and named after the declaring type, which is found
        /// through reflection. SaveToFile reports every error it catches through it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

}
