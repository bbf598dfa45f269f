using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Wordprocessing;
using Global;
using log4net;

namespace Prinonia.Utilities.ODT
{
    /// <summary>
    /// Builds the review letter in a fixed order: receivers, information table, introduction,
    /// autotest errors, then one section per finding type.
    /// </summary>
    public class ReportEngine
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public ReportEngine()
        {
            ODTObject = new ODTObject();
        }

        /// <summary>
        /// Throws before anything is written when the target file already exists, so an earlier
        /// letter is never overwritten.
        /// </summary>
        public ReportEngine(string fileName)
        {
            ODTObject = new ODTObject();
            PAthToReport = VerifiedFile(fileName);
            // Template texts are loaded here, and only here, so a report built with the
            // parameterless constructor has no templates loaded by this class.
            Templates.LoadTexts();
        }

        public ODTObject ODTObject { get; }
        public string PAthToReport { get; set; }

        private DocxOperator Operator;


        /// <summary>
        /// Adds one "Att:" line per non-empty receiver; a bare ", " counts as empty, and one
        /// trailing ", " is dropped, so "A, B, " becomes "A, B".
        /// </summary>
        private void AddContentsIfExists(string strContent)
        {
            if (String.IsNullOrEmpty(strContent) || strContent == ", ")
            {
                return;
            }

            if (strContent.EndsWith(", ", StringComparison.CurrentCulture))
            {
                strContent = RemoveTrailingSeparator(strContent, ", ");
            }

            Operator.AddParagraph("Att: " + strContent);
        }

        /// <summary>
        /// Each step appends to the same document, so reordering these calls reorders the letter;
        /// the document is saved only after every section succeeds.
        /// </summary>
        public void CreateReport()
        {
            MakeNewDocument(PAthToReport);

            InsertReceiver();
            InsertInformationTable();
            InsertIntroduction();
            InsertListOfErrors();
            InsertFindings();

            SaveFile();
        }

        private void InsertDate()
        {
            Operator.AddParagraphRight(String.Format("Dato: {1}{0}{0}", Environment.NewLine, ODTObject.DATO));
        }

        /// <summary>
        /// Boolean entries print a fixed template section when set; list entries print a section
        /// with a table only when not null. The letter follows the order of these calls.
        /// </summary>
        private void InsertFindings()
        {
            SectionSimpleFinding(ODTObject.FORKERT_AFLEVERINGSBESTEMMELSE, PlaceholderTags.FORKERT_AFLEVERINGSBESTEMMELSE);
            SectionWithTextAndTable(ODTObject.FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER, PlaceholderTags.FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER);
            SectionSimpleFinding(ODTObject.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE, PlaceholderTags.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE);
            SectionWithTextAndTable(ODTObject.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER, PlaceholderTags.IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER);
            SectionSimpleFinding(ODTObject.FORKERT_ARKIVERINGSVERSIONSID, PlaceholderTags.FORKERT_ARKIVERINGSVERSIONSID);
            SectionSimpleFinding(ODTObject.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML, PlaceholderTags.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML);
            SectionWithTextAndTable(ODTObject.EKSTRA_KONTEKSTDOKUMENTER, PlaceholderTags.EKSTRA_KONTEKSTDOKUMENTER);
            SectionWithTextAndTable(ODTObject.MANGLENDE_KONTEKSTDOKUMENTER, PlaceholderTags.MANGLENDE_KONTEKSTDOKUMENTER);
            SectionWithTextAndTable(ODTObject.EKSTRA_TABELLER, PlaceholderTags.EKSTRA_TABELLER);
            SectionWithTextAndTable(ODTObject.MANGLENDE_TABELLER, PlaceholderTags.MANGLENDE_TABELLER);
            SectionWithTextAndTable(ODTObject.MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV, PlaceholderTags.MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV);
            SectionWithTextAndTable(ODTObject.EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV, PlaceholderTags.EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV);
            SectionWithTextAndTable(ODTObject.KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE, PlaceholderTags.KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE);
            SectionWithTextAndTable(ODTObject.KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD, PlaceholderTags.KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD);
            SectionWithTextAndTable(ODTObject.KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL, PlaceholderTags.KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL);
            SectionWithTextAndTable(ODTObject.FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER, PlaceholderTags.FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER);
            SectionWithTextAndTable(ODTObject.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER, PlaceholderTags.FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER);
            SectionWithTextAndTable(ODTObject.TABELLER_MED_MANGELFULDE_BESKRIVELSER, PlaceholderTags.TABELLER_MED_MANGELFULDE_BESKRIVELSER);
            SectionWithTextAndTable(ODTObject.TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL, PlaceholderTags.TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL);
            SectionWithTextAndTable(ODTObject.KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL, PlaceholderTags.KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL);
            SectionWithTextAndTable(ODTObject.FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL, PlaceholderTags.FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL);
            SectionWithTextAndTable(ODTObject.KOLONNER_MED_UOVERSATTE_KODEVÆRDIER, PlaceholderTags.KOLONNER_MED_UOVERSATTE_KODEVÆRDIER);
            SectionWithTextAndTable(ODTObject.KOLONNER_MED_MANGELFULDE_BESKRIVELSER, PlaceholderTags.KOLONNER_MED_MANGELFULDE_BESKRIVELSER);
            SectionWithTextAndTable(ODTObject.KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER, PlaceholderTags.KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER);
            SectionWithTextAndTable(ODTObject.KOLONNER_MED_OPMÆRKET_TEKST, PlaceholderTags.KOLONNER_MED_OPMÆRKET_TEKST);
            SectionWithTextAndTable(ODTObject.KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL, PlaceholderTags.KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL);
            SectionWithTextAndTable(ODTObject.SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT, PlaceholderTags.SQL_FORESPØRGSLER_GIVER_IKKE_ET_FORVENTELIGT_RESULTAT);
            SectionWithTextAndTable(ODTObject.DOKUMENTER_DER_IKKE_ER_LÆSBARE, PlaceholderTags.DOKUMENTER_DER_IKKE_ER_LÆSBARE);
            SectionWithTextAndTable(ODTObject.DOKUMENTER_MED_FORKERT_INDHOLD, PlaceholderTags.DOKUMENTER_MED_FORKERT_INDHOLD);
            SectionWithTextAndTable(ODTObject.DOKUMENTER_UDEN_INDHOLD, PlaceholderTags.DOKUMENTER_UDEN_INDHOLD);
            SectionWithTextAndTable(ODTObject.DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL, PlaceholderTags.DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL);
        }

        /// <summary>
        /// The first list is the label column and the second is the value column; both must have
        /// five entries so each label lines up with its value.
        /// </summary>
        private void InsertInformationTable()
        {
            List<IList<string>> textList = new List<IList<string>>();

            List<string> l1 = new List<string>
            {
                "Dato:",
                "Journalnummer:",
                "Telefon:",
                "Vores reference:",
                "Deres reference:"
            };
            List<string> l2 = new List<string>
            {
                ODTObject.DATO,
                ODTObject.JOURNALNUMMER,
                "12 34 56 78",
                String.Empty,
                String.Empty
            };
            textList.Add(l1);
            textList.Add(l2);
            Operator.MakeTable(textList, false);
            Operator.AddParagraph(Environment.NewLine);
        }

        /// <summary>
        /// Replace rewrites the shared template text in place, so after one call the placeholder is
        /// gone and a second call on the same template throws ReplacementHolderNotFoundException.
        /// </summary>
        private void InsertIntroduction()
        {
            // This return value is not used: the template is changed in place and read back
            // through ToString on the next line.
            Templates.ParagraphDictionary[PlaceholderTags.HEADLINE].Replace("{systemnavn}", ODTObject.SYSTEMNAVN);
            Operator.AddBoldParagraph(Templates.ParagraphDictionary[PlaceholderTags.HEADLINE].ToString());

            Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].Replace("{systemnavn}", ODTObject.SYSTEMNAVN);
            Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].Replace("{avid}", ODTObject.AVID);
            Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].Replace("{telefon}", ODTObject.TELEFON);
            Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].Replace("{mail}", ODTObject.MAIL);
            Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].Replace("{brugernavn}", ODTObject.BRUGERNAVN);
            Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].Replace("{frist}", ODTObject.FRIST);
            
            Operator.AddParagraph(Templates.ParagraphDictionary[PlaceholderTags.INDLEDNING].ToString());

            Operator.AddPageBreak();
        }

        private void InsertJournal()
        {
            Templates.ParagraphDictionary[PlaceholderTags.JOURNALNUMMER].Replace("{journalnummer}", ODTObject.JOURNALNUMMER);
            Operator.AddParagraph(Templates.ParagraphDictionary[PlaceholderTags.JOURNALNUMMER].ToString());
        }
        
        /// <summary>
        /// The heading row and the error row form a two-row table drawn in red (RGB FF0000).
        /// Nothing is added when no non-empty errors were recorded.
        /// </summary>
        private void InsertListOfErrors()
        {
            var ErrorModel =
                new Color()
                {
                    Val = StringValue.FromString("FF0000")
                };

            // One error per line, in the order GlobalSettings.ErrorsFound holds them; null and
            // empty entries are skipped.
            string errors = ListOfErrorsToText();
            if (string.IsNullOrEmpty(errors))
            {
                return;
            }

            List<IList<string>> errorText = new List<IList<string>>();
            List<string> text = new List<string>
            {
                "Forhold listet fra Autotesten:"
            };
            errorText.Add(text);

            text = new List<string>()
            {
                errors
            };
            errorText.Add(text);

            SectionWithTextAndTransparentTable(errorText, PlaceholderTags.SUMMARY_ERRORS, ErrorModel);
        }

        private void InsertReceiver()
        {
            AddContentsIfExists(ODTObject.AFLEVERENDEPART);
            AddContentsIfExists(ODTObject.CONTACTPERSON1DELIVER);
            AddContentsIfExists(ODTObject.CONTACTPERSON2DELIVER);
            AddContentsIfExists(ODTObject.LEVERANDØR);
            AddContentsIfExists(ODTObject.CONTACTPERSON1SUPPLIER);
            AddContentsIfExists(ODTObject.CONTACTPERSON2SUPPLIER);
            Operator.AddParagraph(Environment.NewLine);
        }

        private static string ListOfErrorsToText()
        {
            StringBuilder ErrorSB = new StringBuilder();
            foreach (string s in GlobalSettings.ErrorsFound)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    ErrorSB.AppendLine(s);
                }
            }

            return ErrorSB.ToString();
        }

        private void MakeNewDocument(string pathToReport)
        {
            Operator = new DocxOperator(pathToReport);
        }

        /// <summary>
        /// Removes only the last occurrence, so "A, B, " becomes "A, B"; the caller checks EndsWith
        /// first, so that occurrence is the trailing one.
        /// </summary>
        private static string RemoveTrailingSeparator(string sourceString, string removeString)
        {
            int pos = sourceString.LastIndexOf(removeString, StringComparison.Ordinal);
            if (pos >= 0)
            {
                return sourceString.Remove(pos, removeString.Length);
            }

            return sourceString;
        }

        private void SaveFile()
        {
            Operator.SaveDocument();
        }

        /// <summary>
        /// Texts[0] is the bold heading and every later entry follows as a plain paragraph, so the
        /// template needs at least one text.
        /// </summary>
        private void SectionSimpleFinding(bool isSectionActive, PlaceholderTags currentTag)
        {
            if (isSectionActive)
            {
                Operator.AddBoldParagraph(Templates.ParagraphDictionary[currentTag].Texts[0]);
                foreach (string s in Templates.ParagraphDictionary[currentTag].Texts)
                {
                    // IndexOf returns the first match, so a text that repeats an earlier one, such
                    // as a repeated heading, is skipped.
                    if (Templates.ParagraphDictionary[currentTag].Texts.IndexOf(s) > 0)
                    {
                        Operator.AddParagraph(s);
                    }
                }
                Operator.AddParagraph(String.Empty);
            }
        }

        /// <summary>
        /// Template layout: Texts[0] is the heading, Texts[1] is the lead-in shown above the table,
        /// and the rest follow the table, so at least two texts are required.
        /// </summary>
        private void SectionWithTextAndTable(IList<IList<string>> textList, PlaceholderTags currentTag)
        {
            if (textList == null)
            {
                return;
            }
            Operator.AddBoldParagraph(Templates.ParagraphDictionary[currentTag].Texts[0]);
            Operator.AddParagraph(Templates.ParagraphDictionary[currentTag].Texts[1]);

            Operator.AddTable(textList, true);

            foreach (string s in Templates.ParagraphDictionary[currentTag].Texts)
            {
                // Because IndexOf finds the first match, a trailing text equal to the heading or
                // the lead-in is not printed again.
                if (Templates.ParagraphDictionary[currentTag].Texts.IndexOf(s) > 1)
                {
                    Operator.AddParagraph(s);
                }
            }
            
            Operator.AddParagraph(String.Empty);
        }

        /// <summary>
        /// Same layout as SectionWithTextAndTable, but the table is transparent and can take a text
        /// colour; a null colour is passed on unchanged.
        /// </summary>
        private void SectionWithTextAndTransparentTable(IList<IList<string>> textList, PlaceholderTags currentTag, Color textColor = null)
        {
            if (textList == null)
            {
                return;
            }
            Operator.AddBoldParagraph(Templates.ParagraphDictionary[currentTag].Texts[0]);
            Operator.AddParagraph(Templates.ParagraphDictionary[currentTag].Texts[1]);

            Operator.AddTransparentTable(textList, true, textColor);

            foreach (string s in Templates.ParagraphDictionary[currentTag].Texts)
            {
                if (Templates.ParagraphDictionary[currentTag].Texts.IndexOf(s) > 1)
                {
                    Operator.AddParagraph(s);
                }
            }

            Operator.AddParagraph(String.Empty);
        }

        /// <summary>
        /// The check runs only when the report engine is built; a file created between that point
        /// and the save is not detected here.
        /// </summary>
        private string VerifiedFile(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                throw new FileAllreadyExistsException(fileName);
            }

            return fileName;
        }
    }
}
