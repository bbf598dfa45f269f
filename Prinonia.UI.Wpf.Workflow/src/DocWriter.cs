/*
 * Builds a reply letter for an AV test and opens it for the user. GenerateODTNew first reads the
 * findings of the AV's test run into GlobalSettings.ErrorsFound. It then fills an embedded
 * template with contact data from the workflow model and appends one section per question whose
 * recorded answer marks a problem. Finally it saves to a path chosen by
 * OpenGeneratedPrintDocumentNew and hands that file to the shell. Answers come from shared sources
 * (the QuestionN holders, QuestionHelper and NavigationData.Instance) rather than from parameters,
 * so those must already hold the current AV's data when the letter is built. Table sections are
 * lists of rows whose first row is the header, and most are added only when a row follows that
 * header.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;
using Global;
using Prinonia.Common;
using Prinonia.UI.Wpf.Workflow.Annotations;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Prinonia.UI.Wpf.Workflow.ViewModel;
using Prinonia.Utilities.ODT;
using Prinonia.Utilities.ODT.Interfaces;
using log4net;
using Telvevio.DomainEntities;
using Telvevio.DomainEntities.ContextDocumentationIndex;
using Telvevio.DomainEntities.Navigation;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Holds no state of its own beyond the logger and two file-name constants, so every call works
    /// only from its arguments and the shared question and navigation data.
    /// </summary>
    public static class DocWriter
    {
        /// <summary>
        /// The logger is keyed to the declaring type, so entries from this class can be filtered by
        /// that type's name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// The extension appended to every saved file name, in both the dialog branch and the
        /// default-path branch.
        /// </summary>
        private const string fileFomat = ".docx";
        /// <summary>
        /// Used only in the dialog branch; the default-path branch writes the same prefix out
        /// inline.
        /// </summary>
        private const string filenamePrefix = "Svarskrivelse_";

        /// <summary>
        /// The order of steps matters: findings go to GlobalSettings before the path is chosen and
        /// the document is filled, and the editor is launched only after a successful save. With a
        /// null model every ?. chain yields null, so the plain fields get null and each "name,
        /// mail" field becomes ", ".
        /// </summary>
        public static void GenerateODTNew([CanBeNull] MainWorkFlowViewModel model,
            [CanBeNull] Func<string> avNameProvider)
        {
            // The AViD's FullID names the output file and fills the AVID field of the letter.
            var avid = new AViD(avNameProvider());
            // The letter lists the findings of the AV's test run, as its .test holds them. TestLog
            // also holds statistics; LogArbiter tells them apart, as it does for the live log.
            using (var unitOfWork = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(avid))
            {
                // The formattedText of every logEvents row starts the findings list, and error
                // rows from TestLog are appended to it below.
                var findings = unitOfWork.Session.CreateSQLQuery("SELECT formattedText FROM logEvents").List<string>();
                // TestLog is read through a plain ADO command on the session's connection into a
                // DataTable, because LogArbiter classifies DataRow objects.
                var testLog = new DataTable();
                using (var command = unitOfWork.Session.Connection.CreateCommand())
                {
                    // LogArbiter reads these three columns from each row, and only errorText is
                    // copied into the findings.
                    command.CommandText = "SELECT testCode, errorCode, errorText FROM TestLog";
                    using (var reader = command.ExecuteReader())
                        testLog.Load(reader);
                }
                // A row counts as a finding only when the arbiter classes it as Error; statistics
                // rows and other event types are left out.
                var arbiter = new Prinonia.Core.LogArbiter();
                foreach (DataRow row in testLog.Rows)
                    if (arbiter.GetEventType(row) == Prinonia.Core.LogEventType.Error)
                        findings.Add(row["errorText"].ToString());
                // Assigned once the findings list is complete, so GlobalSettings.ErrorsFound holds
                // the merged list for this AV and replaces any earlier value.
                GlobalSettings.ErrorsFound = findings;
            }
            // false skips the save dialog and builds a path under the user's Documents folder; an
            // exception there is logged and gives an empty string.
            string savedFile = OpenGeneratedPrintDocumentNew(avid, false);

            // Two rows of five cells each: the first puts the recipient label in the first cell
            // and blanks in the other four, and the second holds five field labels, each ending in
            // CR LF.
            var headerTable = new List<IList<string>>
            {
                new List<string> {"Til hvem", " ", " ", " ", " "},
                new List<string>
                {
                    "Dato\r\n",
                    "Journalnummer\r\n",
                    "Telefon\r\n",
                    "Vores reference\r\n",
                    "Deres reference\r\n"
                }
            };

            // Each Set_ call fills one template field, and Set_FRIST and Set_DATO take no
            // argument. Contact fields join name and mail with ", ", so Name "A" with a null Mail
            // gives "A, ".
            var textDoc = FluentODTCreator.Create().Configure().UseEmbeddedTemplates().Add_HEADLINE(headerTable)
                .Set_AVID(avid.FullID).Set_TELEFON(model?.TesterPhone)
                .Set_BRUGERNAVN(model?.TesterName)
                .Set_JOURNALNUMMER(model?.JournalNumber).Set_FRIST()
                .Set_SYSTEMNAVN(model?.SystemName)
                .Set_MAIL(model?.TesterMail).Set_DATO()
                .Set_AFLEVERENDEPART(model?.Deliver?.Name + ", " + model?.Deliver?.Mail)
                .Set_LEVERANDØR(model?.Supplier?.Name + ", " + model?.Supplier?.Mail)
                .Set_CONTACTPERSON1DELIVER(model?.ContactPerson1Deliver?.Name + ", " +
                                               model?.ContactPerson1Deliver?.Mail)
                .Set_CONTACTPERSON2DELIVER(model?.ContactPerson2Deliver?.Name + ", " +
                                               model?.ContactPerson2Deliver?.Mail)
                .Set_CONTACTPERSON1SUPPLIER(model?.ContactPerson1Supplier?.Name + ", " +
                                                model?.ContactPerson1Supplier?.Mail)
                .Set_CONTACTPERSON2SUPPLIER(model?.ContactPerson2Supplier?.Name + ", " +
                                                model?.ContactPerson2Supplier?.Mail);
            // The FillOutQuestion calls run in this order, so their sections are added to the
            // letter in this sequence.
            FillOutQuestion1(textDoc);
            FillOutQuestion2(textDoc);
            FillOutQuestion3(textDoc);
            FillOutQuestion4(textDoc);
            FillOutQuestion5(textDoc);
            FillOutQuestion6(textDoc);
            FillOutQuestion7(textDoc);
            FillOutQuestion8(textDoc);
            FillOutQuestion9(textDoc);
            FillOutQuestion12(textDoc);
            // A failed save is logged and shown to the user, and the editor is not launched.
            try
            {
                // SaveToFile writes to the path chosen above, so a failure there (an empty path,
                // for example) lands in the catch below.
                textDoc.SaveToFile(savedFile, true);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // The exception message is appended to a fixed prefix so the user sees the cause.
                MessageBox.Show(@"Svarskrivelsen kunne ikke gemmes: " + ex.Message);
                return;
            }

            // Reached only after a successful save, so the shell is asked to open a file that has
            // just been written.
            OpenFileInExternalEditor(savedFile);
        }

        /// <summary>
        /// Adds the fixed text for this problem when the main answer is a recorded false.
        /// Independently, it adds the comment text whenever the comment entry is a comment and has
        /// been answered, so a comment can appear without the fixed text.
        /// </summary>
        private static void FillOutQuestion1([NotNull] IODTCreatorAddText textDoc)
        {
            if (textDoc == null) throw new ArgumentNullException(nameof(textDoc));
            var answerHolder = Question1.GetAndLoadAnswerHolder();
            // An unanswered entry or a true answer adds nothing; only an explicit false marks the
            // problem.
            if (answerHolder.Answer.IsAnswered && (answerHolder.Answer.AnswerAsBoolean == false))
            {
                textDoc.Add_FORKERT_AFLEVERINGSBESTEMMELSE();
            }

            if (answerHolder.Comment.IsComment && answerHolder.Comment.IsAnswered)
            {
                textDoc.Add_FORKERT_AFLEVERINGSBESTEMMELSE_KOMMENTARER(answerHolder.Comment.AnswerAsText);
            }
        }

        /// <summary>
        /// Makes three passes over the TestInfo answers, one each for sub-index 0, 1 and 2 in the
        /// last argument of GetQuestionsEntry. Each pass builds one table: unreadable documents,
        /// documents with wrong content, and documents with comments. The node index is raised once
        /// per document type returned, so node n matches the nth type in the sorted list.
        /// </summary>
        private static void FillOutQuestion12([NotNull] IODTCreatorAddText textDoc)
        {
            if (textDoc == null) throw new ArgumentNullException(nameof(textDoc));
            QuestionsEntry questionsEntry;
            // document warings.
            var listOfDocsWithWarnings = new List<IList<string>>();
            // This header row always sits at index 0, which is why a table is added only when it
            // has more than one row.
            var columnNamesDocsWithWarnings = new List<string> {"ID", "Dokumenttitel"};
            listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
            int questionIndexDocWarnings = 0;
            var foundAtLeastOneDocumentWithWarnings = false;

            var nodeIndexDocWarnings = 0;
            // The list of document types is fetched again for each of the three passes.
            foreach (var docType in NavigationData.Instance.GetSortedListOfDocumentTypes(true, 5))
            {
                // The question index starts again for each document type, and the scan for a node
                // ends at the first index with no entry.
                for (questionIndexDocWarnings = 0; QuestionHelper.GetQuestionsEntry(NodeType.TestInfo, nodeIndexDocWarnings,
                           questionIndexDocWarnings, 0) != null;
                     questionIndexDocWarnings++)
                {
                    // Fetched a second time with the same arguments because the loop condition
                    // only tests for null.
                    questionsEntry = QuestionHelper.GetQuestionsEntry(NodeType.TestInfo, nodeIndexDocWarnings,
                        questionIndexDocWarnings, 0);
                    // Only a recorded false lists the document; true or unanswered entries are
                    // skipped.
                    if (questionsEntry.IsAnswered && (questionsEntry.AnswerAsBoolean == false))
                    {
                        // The ID column is the 1-based question index, so the entry at index 0 is
                        // shown as "1". Because the index restarts for each document type, IDs can
                        // repeat across types.
                        columnNamesDocsWithWarnings = new List<string>
                        {
                            string.Empty + (questionIndexDocWarnings + 1), questionsEntry.Node.Name
                        };
                        listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
                        foundAtLeastOneDocumentWithWarnings = true;
                    }
                }

                nodeIndexDocWarnings++;
            }

            // With only the header row present the section is left out of the letter entirely.
            if (foundAtLeastOneDocumentWithWarnings)
            {
                textDoc.Add_DOKUMENTER_DER_IKKE_ER_LÆSBARE(listOfDocsWithWarnings);
            }

            // document content
            listOfDocsWithWarnings = new List<IList<string>>();
            // The second pass repeats the first with sub-index 1 and a fresh header and flag.
            columnNamesDocsWithWarnings = new List<string> {"ID", "Dokumenttitel"};
            listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
            questionIndexDocWarnings = 0;
            foundAtLeastOneDocumentWithWarnings = false;

            nodeIndexDocWarnings = 0;
            foreach (var docType in NavigationData.Instance.GetSortedListOfDocumentTypes(true, 5))
            {
                for (questionIndexDocWarnings = 0; QuestionHelper.GetQuestionsEntry(NodeType.TestInfo, nodeIndexDocWarnings,
                           questionIndexDocWarnings, 1) != null;
                     questionIndexDocWarnings++)
                {
                    questionsEntry = QuestionHelper.GetQuestionsEntry(NodeType.TestInfo, nodeIndexDocWarnings,
                        questionIndexDocWarnings, 1);
                    if (questionsEntry.IsAnswered && (questionsEntry.AnswerAsBoolean == false))
                    {
                        columnNamesDocsWithWarnings = new List<string>
                        {
                            string.Empty + (questionIndexDocWarnings + 1), questionsEntry.Node.Name
                        };
                        listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
                        foundAtLeastOneDocumentWithWarnings = true;
                    }
                }

                nodeIndexDocWarnings++;
            }

            if (foundAtLeastOneDocumentWithWarnings)
            {
                textDoc.Add_DOKUMENTER_MED_FORKERT_INDHOLD(listOfDocsWithWarnings);
            }

            // document comments
            listOfDocsWithWarnings = new List<IList<string>>();
            // The comment table has a third column, which is filled from the same entry's
            // AnswerAsText.
            columnNamesDocsWithWarnings = new List<string> {"ID", "Dokumenttitel", "Kommentar/spørgsmål"};
            listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
            questionIndexDocWarnings = 0;
            foundAtLeastOneDocumentWithWarnings = false;

            nodeIndexDocWarnings = 0;
            foreach (var docType in NavigationData.Instance.GetSortedListOfDocumentTypes(true, 5))
            {
                for (questionIndexDocWarnings = 0; QuestionHelper.GetQuestionsEntry(NodeType.TestInfo, nodeIndexDocWarnings,
                           questionIndexDocWarnings, 2) != null;
                     questionIndexDocWarnings++)
                {
                    questionsEntry = QuestionHelper.GetQuestionsEntry(NodeType.TestInfo, nodeIndexDocWarnings,
                        questionIndexDocWarnings, 2);
                    // Even in the comment pass a row is added only when the entry's boolean answer
                    // is false, so text alone does not list a document.
                    if (questionsEntry.IsAnswered && (questionsEntry.AnswerAsBoolean == false))
                    {
                        columnNamesDocsWithWarnings = new List<string>
                        {
                            string.Empty + (questionIndexDocWarnings + 1), questionsEntry.Node.Name,
                            questionsEntry.AnswerAsText
                        };
                        listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
                        foundAtLeastOneDocumentWithWarnings = true;
                    }
                }

                nodeIndexDocWarnings++;
            }

            if (foundAtLeastOneDocumentWithWarnings)
            {
                textDoc.Add_DOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL(listOfDocsWithWarnings);
            }
        }

        /// <summary>
        /// Follows the same pattern as FillOutQuestion1: a recorded false adds the fixed text, and
        /// an answered comment entry adds its text.
        /// </summary>
        private static void FillOutQuestion2([NotNull] IODTCreatorAddText textDoc)
        {
            if (textDoc == null) throw new ArgumentNullException(nameof(textDoc));
            var answerHolder = Question2.GetAndLoadAnswerHolder();
            if (answerHolder.Answer.IsAnswered && (answerHolder.Answer.AnswerAsBoolean == false))
            {
                textDoc.Add_IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE();
            }

            if (answerHolder.Comment.IsComment && answerHolder.Comment.IsAnswered)
            {
                textDoc.Add_IKKE_LÆSBAR_AFLEVERINGSBESTEMMELSE_KOMMENTARER(answerHolder.Comment.AnswerAsText);
            }
        }

        /// <summary>
        /// Follows the same pattern as FillOutQuestion1 with the Question3 answers and sections.
        /// </summary>
        private static void FillOutQuestion3([NotNull] IODTCreatorAddText textDoc)
        {
            if (textDoc == null) throw new ArgumentNullException(nameof(textDoc));
            var answerHolder = Question3.GetAndLoadAnswerHolder();
            if (answerHolder.Answer.IsAnswered && (answerHolder.Answer.AnswerAsBoolean == false))
            {
                textDoc.Add_FORKERT_ARKIVERINGSVERSIONSID();
            }

            if (answerHolder.Comment.IsComment && answerHolder.Comment.IsAnswered)
            {
                textDoc.Add_FORKERT_ARKIVERINGSVERSIONSID_KOMMENTARER(answerHolder.Comment.AnswerAsText);
            }
        }

        /// <summary>
        /// Follows the pattern of FillOutQuestion1, but without the null guard on textDoc.
        /// </summary>
        private static void FillOutQuestion4(IODTCreatorAddText textDoc)
        {
            var answerHolder = Question4.GetAndLoadAnswerHolder();
            if (answerHolder.Answer.IsAnswered && (answerHolder.Answer.AnswerAsBoolean == false))
            {
                textDoc.Add_FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML();
            }

            if (answerHolder.Comment.IsComment && answerHolder.Comment.IsAnswered)
            {
                textDoc.Add_FORKERT_TIDSPERIODE_I_ARCHIVEINDEX_XML_KOMMENTARER(answerHolder.Comment.AnswerAsText);
            }
        }

        /// <summary>
        /// The TestFilesInfo entry at index 8 holds an XML-serialized
        /// List&lt;List&lt;string&gt;&gt;, whose inner lists are picked by
        /// QuestionHelper.ListBoxItemNames. Two tables are added from it, and the entry at index 9
        /// can add one comment table. Nothing is added unless entry 8 has been answered.
        /// </summary>
        private static void FillOutQuestion5(IODTCreatorAddText textDoc)
        {
            var entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.TestFilesInfo, 0, 8);
            if (entry.IsAnswered)
            {
                // The answer text is the XmlSerializer form of the nested list, so it must have
                // been written with the same type for Deserialize to succeed.
                using (var sr = new StringReader(entry.AnswerAsText))
                {
                    var xs = new XmlSerializer(typeof(List<List<string>>));
                    // When the result is not a List<List<string>>, 'as' gives null, and
                    // ReadListOfLists then returns null for both tables.
                    var listListNames = xs.Deserialize(sr) as List<List<string>>;
                    // NamesInXML supplies the extra documents and NamesInAfleveringsbestemmelse
                    // the missing ones, and each table gets its own header.
                    textDoc.Add_EKSTRA_KONTEKSTDOKUMENTER(ReadListOfLists(
                        QuestionHelper.ListBoxItemNames.NamesInXML, listListNames, new List<string> {"Sti", "Kontekstdokument"}));
                    textDoc.Add_MANGLENDE_KONTEKSTDOKUMENTER(ReadListOfLists(
                        QuestionHelper.ListBoxItemNames.NamesInAfleveringsbestemmelse, listListNames, new List<string> { "Kontekstdokument" }));
                }

                // The comment table has one column and at most one data row, taken from a single
                // entry.
                var listOfTablesWithComments = new List<IList<string>>();
                var columnNames = new List<string> {"Kommentar/spørgsmål"};
                listOfTablesWithComments.Add(columnNames);
                var foundAtLeastOneTable = false;
                entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.TestFilesInfo, 0, 9);
                // Unlike entry 8, this entry is checked for null; a non-comment entry adds no row.
                if ((entry != null) && entry.IsComment)
                {
                    columnNames = new List<string> {entry.AnswerAsText};
                    listOfTablesWithComments.Add(columnNames);
                    foundAtLeastOneTable = true;
                }

                // The flag is true only when the comment row was added, so a table holding only
                // its header is never passed on.
                if (foundAtLeastOneTable)
                {
                    textDoc.Add_KONTEKSTDOKUMENTNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(listOfTablesWithComments);
                }
            }
        }

        /// <summary>
        /// Works like FillOutQuestion5 on TestFilesInfo entries 10 and 11, reporting missing and
        /// extra tables and then table-name comments.
        /// </summary>
        private static void FillOutQuestion6(IODTCreatorAddText textDoc)
        {
            var entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.TestFilesInfo, 0, 10);
            if (entry.IsAnswered)
            {
                using (var sr = new StringReader(entry.AnswerAsText))
                {
                    var xs = new XmlSerializer(typeof(List<List<string>>));
                    var listListNames = xs.Deserialize(sr) as List<List<string>>;
                    // Missing tables come from NamesInAfleveringsbestemmelse and extra tables from
                    // NamesInXML, the same mapping as in FillOutQuestion5.
                    textDoc.Add_MANGLENDE_TABELLER(ReadListOfLists(
                        QuestionHelper.ListBoxItemNames.NamesInAfleveringsbestemmelse, listListNames, new List<string> { "Tabelnavn" }));
                    textDoc.Add_EKSTRA_TABELLER(ReadListOfLists(
                        QuestionHelper.ListBoxItemNames.NamesInXML, listListNames, new List<string> { "Tabel", "Tabelnavn" }));
                }

                var listOfTablesWithComments = new List<IList<string>>();
                var columnNames = new List<string> {"Kommentar/spørgsmål"};
                listOfTablesWithComments.Add(columnNames);
                var foundAtLeastOneTable = false;
                entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.TestFilesInfo, 0, 11);
                if ((entry != null) && entry.IsComment)
                {
                    columnNames = new List<string> {entry.AnswerAsText};
                    listOfTablesWithComments.Add(columnNames);
                    foundAtLeastOneTable = true;
                }

                if (foundAtLeastOneTable)
                {
                    textDoc.Add_TABELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(listOfTablesWithComments);
                }
            }
        }

        /// <summary>
        /// Works like FillOutQuestion5 on TestFilesInfo entry 12 for missing and extra SQL queries.
        /// The comment is read from the SQLInfo node type at index 13, not from TestFilesInfo.
        /// </summary>
        private static void FillOutQuestion7(IODTCreatorAddText textDoc)
        {
            var entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.TestFilesInfo, 0, 12);
            if (entry.IsAnswered)
            {
                using (var sr = new StringReader(entry.AnswerAsText))
                {
                    var xs = new XmlSerializer(typeof(List<List<string>>));
                    var listListNames = xs.Deserialize(sr) as List<List<string>>;
                    textDoc.Add_MANGLENDE_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV(ReadListOfLists(
                        QuestionHelper.ListBoxItemNames.NamesInAfleveringsbestemmelse, listListNames, new List<string> { "SQL-forespørgsel" }));
                    textDoc.Add_EKSTRA_SQLFORESPØRGSLER_NAVNGIVET_MED_PRÆFIKS_AV(ReadListOfLists(
                        QuestionHelper.ListBoxItemNames.NamesInXML, listListNames, new List<string> { "SQL-forespørgsel" }));
                }

                var listOfQueriesWithComments = new List<IList<string>>();
                var columnNames = new List<string> {"Kommentar/spørgsmål"};
                listOfQueriesWithComments.Add(columnNames);
                var foundAtLeastOneQuery = false;
                // The comment is looked up only inside the IsAnswered branch of entry 12, so an
                // unanswered entry 12 also suppresses the query comments.
                entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.SQLInfo, 0, 13);
                if ((entry != null) && entry.IsComment)
                {
                    columnNames = new List<string> {entry.AnswerAsText};
                    listOfQueriesWithComments.Add(columnNames);
                    foundAtLeastOneQuery = true;
                }

                if (foundAtLeastOneQuery)
                {
                    textDoc.Add_FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(listOfQueriesWithComments);
                }
            }
        }

        /// <summary>
        /// Makes the same three passes as FillOutQuestion12 over ContextDocumentationReadable
        /// answers, but without a loop over document types. The first argument of
        /// GetGivenQuestionsEntry is the running index and the last is the sub-index 0, 1 or 2.
        /// </summary>
        private static void FillOutQuestion8(IODTCreatorAddText textDoc)
        {
            QuestionsEntry questionsEntry;
            // document warings.
            var listOfDocsWithWarnings = new List<IList<string>>();
            var columnNamesDocsWithWarnings = new List<string> {"ID", "Dokumenttitel"};
            listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
            var questionIndexDocWarnings = 0;
            var foundAtLeastOneDocumentWithWarnings = false;

            // Scanning stops at the first index with no entry, so a gap ends the table even if
            // later indexes have entries.
            for (; QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, questionIndexDocWarnings, 0) != null;
                 questionIndexDocWarnings++)
            {
                questionsEntry =
                    QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, questionIndexDocWarnings, 0);
                if (questionsEntry.IsAnswered && (questionsEntry.AnswerAsBoolean == false))
                {
                    // The ID is the 1-based index, so the first context document is listed as "1".
                    columnNamesDocsWithWarnings = new List<string>
                    {
                        string.Empty + (questionIndexDocWarnings + 1), questionsEntry.Node.Name
                    };
                    listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
                    foundAtLeastOneDocumentWithWarnings = true;
                }
            }

            if (foundAtLeastOneDocumentWithWarnings)
            {
                textDoc.Add_KONTEKSTDOKUMENTER_DER_IKKE_ER_LÆSBARE(listOfDocsWithWarnings);
            }

            // document content
            listOfDocsWithWarnings = new List<IList<string>>();
            columnNamesDocsWithWarnings = new List<string> {"ID", "Dokumenttitel"};
            listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
            questionIndexDocWarnings = 0;
            foundAtLeastOneDocumentWithWarnings = false;

            for (; QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, questionIndexDocWarnings, 1) != null;
                 questionIndexDocWarnings++)
            {
                questionsEntry =
                    QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, questionIndexDocWarnings, 1);
                if (questionsEntry.IsAnswered && (questionsEntry.AnswerAsBoolean == false))
                {
                    columnNamesDocsWithWarnings = new List<string>
                    {
                        string.Empty + (questionIndexDocWarnings + 1), questionsEntry.Node.Name
                    };
                    listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
                    foundAtLeastOneDocumentWithWarnings = true;
                }
            }

            if (foundAtLeastOneDocumentWithWarnings)
            {
                textDoc.Add_KONTEKSTDOKUMENTER_MED_FORKERT_INDHOLD(listOfDocsWithWarnings);
            }

            // document comments
            listOfDocsWithWarnings = new List<IList<string>>();
            // The comment table adds the entry's text as a third column, but still lists only
            // entries answered false.
            columnNamesDocsWithWarnings = new List<string> {"ID", "Dokumenttitel", "Kommentar/spørgsmål"};
            listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
            questionIndexDocWarnings = 0;
            foundAtLeastOneDocumentWithWarnings = false;

            for (; QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, questionIndexDocWarnings, 2) != null;
                 questionIndexDocWarnings++)
            {
                questionsEntry =
                    QuestionHelper.GetGivenQuestionsEntry(NodeType.ContextDocumentationReadable, questionIndexDocWarnings, 2);
                if (questionsEntry.IsAnswered && (questionsEntry.AnswerAsBoolean == false))
                {
                    columnNamesDocsWithWarnings = new List<string>
                    {
                        string.Empty + (questionIndexDocWarnings + 1), questionsEntry.Node.Name,
                        questionsEntry.AnswerAsText
                    };
                    listOfDocsWithWarnings.Add(columnNamesDocsWithWarnings);
                    foundAtLeastOneDocumentWithWarnings = true;
                }
            }

            if (foundAtLeastOneDocumentWithWarnings)
            {
                textDoc.Add_KONTEKSTDOKUMENTER_SOM_VI_HAR_KOMMENTARER_TIL(listOfDocsWithWarnings);
            }
        }

        /// <summary>
        /// Walks every table node and each of its columns. For each column it takes the first five
        /// question entries of the matching child node and sorts them into five tables, then adds
        /// each table that holds any rows. Each data row is [folder.columnNumber,
        /// tableName.columnName, description], and comment rows also carry the text.
        /// </summary>
        private static void FillOutQuestion9([NotNull] IODTCreatorAddText textDoc)
        {
            if (textDoc == null) throw new ArgumentNullException(nameof(textDoc));
            NavigationData model = NavigationData.Instance;
            IList<NodeEntry> tableNodes = model.GetTableNodes();
            var columnNames = new List<string> {"ID", "Navn", "Kolonnebeskrivelse"};
            var columnNamesComment = new List<string> {"ID", "Navn", "Kolonnebeskrivelse", "Kommentar/spørgsmål"};
            var listOfTests = NewEmptyListWithHeader(columnNames);
            var listOfDescriptions = NewEmptyListWithHeader(columnNames);
            var listOfUnitDescriptions = NewEmptyListWithHeader(columnNames);
            var listOfCodeValues = NewEmptyListWithHeader(columnNames);
            var listOfComments = NewEmptyListWithHeader(columnNamesComment);
            foreach (NodeEntry tableNode in tableNodes)
            {
                // The node handler is fetched three times per table. Folder becomes the ID prefix
                // and Name the name prefix, so folder "t1", column 2 "Navn" in table "Kunder"
                // gives "t1.2" and "Kunder.Navn".
                string table = model.GetTableNodeHandler(tableNode).TableInformation.Folder;
                string tableName = model.GetTableNodeHandler(tableNode).TableInformation.Name;
                TableNodeHandler.ColumnInfoClass column;
                ITwoWayEnumerator<TableNodeHandler.ColumnInfoClass> enumerator =
                    model.GetTableNodeHandler(tableNode).ColumnInformations;
                // The walk ends either when MoveNext returns false or at the first null column.
                while (enumerator.MoveNext())
                {
                    column = enumerator.Current;
                    if (column == null) break;
                    // ColumnNo is 1-based while Children is 0-based, so column 1 reads
                    // Children[0].
                    int index = column.ColumnNo - 1;
                    // The positions are fixed: 0 missing translation, 1 erroneous translation, 2
                    // missing unit description, 3 markup, 4 comment.
                    QuestionsEntry missingTranslationEntry = tableNode.Children[index].Questions[0];
                    QuestionsEntry erroneouslyTranslationEntry = tableNode.Children[index].Questions[1];
                    QuestionsEntry missingUnitDescriptionEntry = tableNode.Children[index].Questions[2];
                    QuestionsEntry markupInColumnEntry = tableNode.Children[index].Questions[3];
                    QuestionsEntry commentEntry = tableNode.Children[index].Questions[4];
                    // The arguments interleave entries and target lists, so each entry must line
                    // up with its list: 0 goes to code values, 1 to descriptions, 2 to unit
                    // descriptions, 3 to tests and 4 to comments.
                    GetAnswersToLists(missingTranslationEntry, listOfCodeValues, table, column, tableName,
                        erroneouslyTranslationEntry, listOfDescriptions, missingUnitDescriptionEntry,
                        listOfUnitDescriptions, markupInColumnEntry, listOfTests, commentEntry, listOfComments);
                }
            }

            // The sections are added in this order, which differs from the order of the question
            // positions.
            if (ContainsMoreThanHeader(listOfDescriptions))
            {
                textDoc.Add_KOLONNER_MED_MANGELFULDE_BESKRIVELSER(listOfDescriptions);
            }

            if (ContainsMoreThanHeader(listOfUnitDescriptions))
            {
                textDoc.Add_KOLONNER_MED_MANGELFULDE_ENHEDSBESKRIVELSER(listOfUnitDescriptions);
            }

            if (ContainsMoreThanHeader(listOfTests))
            {
                textDoc.Add_KOLONNER_MED_OPMÆRKET_TEKST(listOfTests);
            }

            if (ContainsMoreThanHeader(listOfCodeValues))
            {
                textDoc.Add_KOLONNER_MED_UOVERSATTE_KODEVÆRDIER(listOfCodeValues);
            }

            if (ContainsMoreThanHeader(listOfComments))
            {
                textDoc.Add_KOLONNER_SOM_VI_HAR_KOMMENTARER_TIL(listOfComments);
            }
        }

        /// <summary>
        /// Stops enumerating at the second row, so only one step past the header is needed, and an
        /// empty sequence returns false. It accepts any IEnumerable, so no Count is required.
        /// </summary>
        private static bool ContainsMoreThanHeader([NotNull] [ItemNotNull] IEnumerable<IList<string>> listOfSomething)
        {
            if (listOfSomething == null) throw new ArgumentNullException(nameof(listOfSomething));
            var rowCount = 0;
            foreach (var row in listOfSomething)
            {
                if (++rowCount > 1) return true;
            }

            return false;
        }

        /// <summary>
        /// Wraps the given header in a new outer list and keeps the reference to it, so lists built
        /// from the same header share that header instance.
        /// </summary>
        [NotNull]
        [ItemNotNull]
        private static List<IList<string>> NewEmptyListWithHeader([NotNull] IList<string> headerList)
        {
            return new List<IList<string>> {headerList};
        }

        /// <summary>
        /// Routes one column's five answers into the four problem lists and the comment list. The
        /// first entry's IsAnswered gates all of them: when it is unanswered the column adds
        /// nothing, not even a comment. The other entries are read without their own IsAnswered
        /// check.
        /// </summary>
        private static void GetAnswersToLists(
            [NotNull] QuestionsEntry missingTranslationEntry,
            [NotNull] [ItemNotNull] ICollection<IList<string>> listOfCodeValues,
            [NotNull] string table, [NotNull] TableNodeHandler.ColumnInfoClass column, [NotNull] string tableName,
            [NotNull] QuestionsEntry erroneouslyTranslationEntry,
            [NotNull] [ItemNotNull] ICollection<IList<string>> listOfDescriptions,
            [NotNull] QuestionsEntry missingUnitDescriptionEntry,
            [NotNull] [ItemNotNull] ICollection<IList<string>> listOfUnitDescriptions,
            [NotNull] QuestionsEntry markupInColumnEntry,
            [NotNull] [ItemNotNull] List<IList<string>> listOfTests, [NotNull] QuestionsEntry commentEntry,
            [NotNull] [ItemNotNull] List<IList<string>> listOfComments)
        {
            if (!missingTranslationEntry.IsAnswered)
            {
                return;
            }

            // Here a true answer marks the problem, while the FillOutQuestion methods above treat
            // false as the problem.
            if (missingTranslationEntry.AnswerAsBoolean)
            {
                listOfCodeValues.Add(new List<string>
                {
                    table + "." + column.Number, tableName + "." + column.Name, column.Description
                });
            }

            // An erroneous translation goes to the description table, not to the code-value table.
            if (erroneouslyTranslationEntry.AnswerAsBoolean)
            {
                listOfDescriptions.Add(new List<string>
                {
                    table + "." + column.Number, tableName + "." + column.Name, column.Description
                });
            }

            if (missingUnitDescriptionEntry.AnswerAsBoolean)
            {
                listOfUnitDescriptions.Add(new List<string>
                {
                    table + "." + column.Number, tableName + "." + column.Name, column.Description
                });
            }

            // Markup and comments are handled by helpers that take the same row fields and their
            // own entries.
            AddMarkupToList(table, column, tableName, markupInColumnEntry, listOfTests);
            AddCommentToList(table, column, tableName, commentEntry, listOfComments);
        }

        /// <summary>
        /// Adds the standard three-cell row when the markup entry is true, with no IsAnswered check
        /// of its own.
        /// </summary>
        private static void AddMarkupToList(string table, TableNodeHandler.ColumnInfoClass column, string tableName,
            QuestionsEntry markupInColumnEntry,
            List<IList<string>> listOfTests)
        {
            if (markupInColumnEntry.AnswerAsBoolean)
            {
                listOfTests.Add(new List<string> {table + "." + column.Number, tableName + "." + column.Name, column.Description});
            }
        }

        /// <summary>
        /// Adds a four-cell row only for a comment entry whose text has non-blank content. Text
        /// that is only whitespace is skipped, and accepted text is stored untrimmed.
        /// </summary>
        private static void AddCommentToList(string table, TableNodeHandler.ColumnInfoClass column, string tableName,
            QuestionsEntry commentEntry,
            List<IList<string>> listOfComments)
        {
            // A null entry or one that is not a comment is skipped before AnswerAsText is read.
            if (commentEntry == null || !commentEntry.IsComment) return;
            if (commentEntry.AnswerAsText.Trim().Length > 0)
            {
                listOfComments.Add(new List<string>
                {
                    table + "." + column.Number, tableName + "." + column.Name, column.Description,
                    commentEntry.AnswerAsText
                });
            }
        }

        /// <summary>
        /// Picks the inner list at the enum's integer value and returns the header followed by one
        /// row [folder, name] per name. It returns null when the outer list is null or the chosen
        /// inner list is null or empty. For example ["a.pdf"] gives [header, [folder of a.pdf or
        /// "", "a.pdf"]].
        /// </summary>
        private static List<IList<string>> ReadListOfLists(
            QuestionHelper.ListBoxItemNames listBoxItem, IReadOnlyList<List<string>> listListNames,
            IList<string> columnNames)
        {
            var list = listListNames?[(int) listBoxItem];
            var listOfDocsWithWarnings = new List<IList<string>>();
            listOfDocsWithWarnings.Add(columnNames);
            // The header row is built before this check, but an empty result returns null rather
            // than a header-only list.
            if (!(list?.Count > 0)) return null;
            // Each name runs its own FindContextDocumentFolder lookup, so the documents are
            // fetched once per name.
            listOfDocsWithWarnings.AddRange(list.Select(name => new List<string> {FindContextDocumentFolder(name), name}));
            return listOfDocsWithWarnings;
        }

        /// <summary>
        /// Returns the MaterializedPath of the first document whose title equals the name (an
        /// ordinal, case-sensitive comparison), or an empty string when none match.
        /// </summary>
        private static string FindContextDocumentFolder(string name)
        {
            foreach (var doc in NavigationData.Instance.GetContextDocumentationDocumentFromDb(true))
            {
                if (name.Equals(doc.DocumentTitle))
                    return doc.MaterializedPath;
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the path to save to. The dialog branch returns the file name the user picked,
        /// and the default branch returns a path built from the user name. When the dialog is
        /// cancelled, or an exception is logged, the method ends with an empty string.
        /// </summary>
        private static string OpenGeneratedPrintDocumentNew(AViD avid, bool useSaveFileDialog)
        {
            try
            {
                var savedFile = "";
                if (useSaveFileDialog)
                {
                    // The suggested name uses the AV's FullID, or a fixed fallback ID when avid is
                    // null.
                    var sfd = new SaveFileDialog
                    {
                        Filter = @"txt files (*.txt)|*.txt|All files (*.*)|*.*",
                        FilterIndex = 2,
                        RestoreDirectory = true,
                        FileName = filenamePrefix + (avid != null ? avid.FullID : "AVID.SA.19348") + fileFomat
                    };

                    if (sfd.ShowDialog() == DialogResult.OK)
                        return savedFile = sfd.FileName;
                }
                else
                {
                    return savedFile = "C:\\Users\\" + Environment.UserName + "\\Documents\\Svarskrivelse_" + (avid == null ? "AVID.SA.19348" : avid.FullID) + fileFomat;
                }

                OpenFileInExternalEditor(savedFile);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }

            return string.Empty;
        }

        /// <summary>
        /// UseShellExecute has the shell open the file with the program associated with its
        /// extension. The method neither waits for that program nor keeps the started process.
        /// </summary>
        private static void OpenFileInExternalEditor(string savedFile)
        {
            var pProcess = new Process();
            var startInfo = new ProcessStartInfo
            {
                UseShellExecute = true,
                FileName = savedFile
            };
            pProcess.StartInfo = startInfo;
            // The static Process.Start launches from startInfo, so pProcess only carries a copy of
            // the settings and is disposed at once. An exception from Start is not caught here and
            // passes to the caller.
            Process.Start(startInfo);
            pProcess.Dispose();
        }
    }
}
