using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Global;
using Prinonia.Common;
using Prinonia.Core;
using Prinonia.UI.Winforms;
using Prinonia.UI.Wpf.Workflow;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Telvevio.DomainEntities.ContextDocumentationIndex;
using Telvevio.DomainEntities.Documents;
using Telvevio.DomainEntities.Navigation;
using Telvevio.DomainEntities.TableIndex;
using Xunit;

namespace Prinonia.Tests
{
    [CollectionDefinition("Workflow", DisableParallelization = true)]
    public class WorkflowCollection : ICollectionFixture<WorkflowFixture>
    {
    }

    /// <summary>
    /// The whole chain, started from the Test tab as a user starts it, on an AV with every index
    /// file: the faulty table AV of tests/data/tables (two documents of .pdf, one of .docx), the
    /// archive and context documentation index of tests/data/index (one context document, a
    /// submission agreement) and the file index made here, with the primary key test switched
    /// off. The Test tab has tested the AV before in the same session with a table index that
    /// does not parse (its table step throws), so it tests it again. The quality-control workflow
    /// works on the AV the Test tab hands it (GlobalSettings).
    /// </summary>
    public class WorkflowFixture : IDisposable
    {
        public readonly AViD Id = new AViD("AVID.TBL.900");
        public readonly MainForm Form = new MainForm();
        public readonly AV Av;
        public readonly AVStatus Status;
        public readonly bool Reached;
        /// <summary>The sources of the Director's end and skip events.</summary>
        public readonly List<Type> Ended = new List<Type>();
        /// <summary>The Test tab's findings.</summary>
        public readonly List<string> Shown;

        private static void Copy(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy, true);
            }
        }

        public WorkflowFixture()
        {
            ChainHost.Start();
            Prinonia.Properties.Settings.Default.DBCreationFolder = ChainHost.WorkFolder;
            string root = Path.Combine(ChainHost.WorkFolder, "full");
            string media = Path.Combine(root, Id.FullID + ".1");
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "data");
            Copy(Path.Combine(data, "tables", "AVID.TBL.2.1"), media);
            Copy(Path.Combine(data, "index", "Schemas"), Path.Combine(media, "Schemas"));
            File.Copy(Path.Combine(data, "chain", "AVID.TST.1.1", "Schemas", "Standard", "fileIndex.xsd"), Path.Combine(media, "Schemas", "Standard", "fileIndex.xsd"));
            foreach (string index in new[] { "archiveIndex.xml", "contextDocumentationIndex.xml" })
                File.Copy(Path.Combine(data, "index", "Indices", index), Path.Combine(media, "Indices", index));
            Copy(Path.Combine(data, "chain", "AVID.TST.1.1", "ContextDocumentation"), Path.Combine(media, "ContextDocumentation"));
            // The documents lie on medium 2.
            Directory.CreateDirectory(Path.Combine(root, Id.FullID + ".2"));
            Directory.Move(Path.Combine(media, "Documents"), Path.Combine(root, Id.FullID + ".2", "Documents"));
            string docIndex = Path.Combine(media, "Indices", "docIndex.xml");
            File.WriteAllText(docIndex, File.ReadAllText(docIndex).Replace("<mID>1</mID>", "<mID>2</mID>"));
            Av = new AV(Id, root, ChainHost.Settings(root));

            // The delivered schemas stand in indexSchemas of each new .test as the approved ones.
            var created = Dispatcher.TestDbCreated;
            Dispatcher.TestDbCreated = (avid, command) =>
            {
                created(avid, command);
                foreach (string xsd in Directory.GetFiles(Path.Combine(media, "Schemas", "Standard")))
                    Av.Query("INSERT OR REPLACE INTO indexSchemas (name, MD5, version) VALUES (@p0, @p1, '1.0')", Path.GetFileName(xsd), IndexAv.Md5(xsd));
            };
            // Mono posts every window's work to the thread of the first window the process made
            // (an earlier test's); the chain's workers report on the thread pool instead.
            var context = SynchronizationContext.Current;
            var done = new ManualResetEventSlim();
            LogEventHandler handler = (s, e) =>
            {
                if (e == null) return;
                if (e.EventType != LogEventType.TestEnd && e.EventType != LogEventType.TestSkipped && e.EventType != LogEventType.TestSkippedPreConditionsNotMet)
                    return;
                lock (Ended) Ended.Add(e.Source);
                if (e.Source == typeof(DocumentSystemFileTestCommand)) done.Set();
            };
            Director.Instance.LogEvent += handler;
            MainForm.settings.TableTest.PrimaryKeyTest = false;
            string tableIndex = Path.Combine(media, "Indices", "tableIndex.xml");
            var start = (System.Windows.Forms.Button)Form.Controls.Find("testStartButton", true)[0];
            try
            {
                // The AV is tested first with a table index that does not parse, so its table step
                // throws; then, mended, it is tested again in the same session.
                foreach (string delivered in new[] { File.ReadAllText(Path.Combine(data, "chain", "AVID.TST.1.1", "Indices", "tableIndex.xml")), File.ReadAllText(tableIndex) })
                {
                    // The first run's table index step may still hold the file open.
                    File.Delete(tableIndex);
                    File.WriteAllText(tableIndex, delivered);
                    IndexAv.WriteFileIndex(Av);
                    done.Reset();
                    lock (Ended) Ended.Clear();
                    SynchronizationContext.SetSynchronizationContext(null);
                    Status = Form.StartTest(Id.FullID, new[] { root });
                    SynchronizationContext.SetSynchronizationContext(context);
                    // Until the Test tab has shown the end and "Start test" is on again.
                    var until = DateTime.Now.AddMinutes(2);
                    while (!(done.IsSet && start.Enabled) && DateTime.Now < until)
                    {
                        System.Windows.Forms.Application.DoEvents();
                        Thread.Sleep(20);
                    }
                }
                Reached = done.IsSet;
                Form.ShowTestProgress();
                Shown = ((System.Windows.Forms.ListBox)Form.Controls.Find("testFindingList", true)[0]).Items.Cast<string>().ToList();
            }
            finally
            {
                MainForm.settings.TableTest.PrimaryKeyTest = true;
                Dispatcher.TestDbCreated = created;
                Director.Instance.LogEvent -= handler;
                // The Controller stays subscribed after its run; other tests' steps must not move its chain on.
                Director.Instance.LogEvent -= (LogEventHandler)Delegate.CreateDelegate(typeof(LogEventHandler),
                    typeof(Controller).GetMethod("Director_LogEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            }
        }

        public void Dispose()
        {
            GlobalSettings.TestFactory = null;
            GlobalSettings.AvFactory = null;
        }
    }

    [Collection("Workflow")]
    public class WorkflowTests
    {
        private static NodeEntry Section(NodeType type) =>
            NavigationData.Instance.MainNode.Children.Single(n => n.Id == (int) type);

        [Fact]
        public void TwoWayEnumeratorMovesBothWaysPastItsEnds()
        {
            Assert.Throws<ArgumentNullException>(() => ((IEnumerable<string>) null).GetTwoWayEnumerator());

            var enumerator = new[] { "a", "b", "c" }.GetTwoWayEnumerator();
            Assert.Null(enumerator.Current);
            Assert.False(enumerator.MovePrevious());
            Assert.True(enumerator.MoveNext());
            Assert.True(enumerator.MoveNext());
            Assert.True(enumerator.MoveNext());
            Assert.Equal(("c", 2), (enumerator.Current, enumerator.CurrentIndex()));
            Assert.False(enumerator.MoveNext());
            Assert.Null(enumerator.Current);

            Assert.True(enumerator.MovePrevious());
            Assert.Equal("c", enumerator.Current);
            Assert.True(enumerator.MovePrevious());
            Assert.True(enumerator.MovePrevious());
            Assert.Equal(("a", 0), (enumerator.Current, enumerator.CurrentIndex()));
            Assert.False(enumerator.MovePrevious());
            Assert.Null(enumerator.Current);
            Assert.True(enumerator.MoveNext());
            Assert.Equal("a", enumerator.Current);

            enumerator.MoveLast();
            Assert.Equal(("c", 2), (enumerator.Current, enumerator.CurrentIndex()));
        }

        [Fact]
        public void NavigationDataBuildsTheTreeSavesAndLoadsIt()
        {
            var data = NavigationData.Instance;

            Assert.Equal("Root", data.MainNode.Name);
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, data.MainNode.Children.Select(n => n.Id));
            Assert.Equal(new[] { "Afleveringsbestemmelse" }, data.GetSubmissionAgreementNodes().Select(n => n.Name));
            Assert.Equal(14, data.GetSubmissionAgreementNodes().Single().Questions.Count);
            Assert.Equal(3, Assert.Single(data.GetContextDocumentNodes()).Questions.Count);

            // Document types, most frequent first, each with its sample of documents.
            var documentSection = Section(NodeType.Document);
            Assert.Equal(new[] { ".pdf", ".docx" }, documentSection.Children.Select(n => n.Name));
            Assert.Equal(new[] { 2, 1 }, documentSection.Children.Select(n => n.Children.Count));
            Assert.All(documentSection.Children[0].Children, n => Assert.EndsWith(".pdf", n.Name));
            Assert.Equal(2, data.GetListOfRandomDocuments(".pdf", 2).Select(d => d.DocumentId).Distinct().Count());
            // The documents' file names and folders are brought in from what lies on the media, each
            // from the folder that holds the media as MainForm hands it on; a document is found there.
            Assert.All(data.GetDocumentsFromDB(), d => Assert.Equal(("1.tif", "\\AVID.TBL.900.2\\Documents\\docCollection1\\" + d.DocumentId), (d.DocName, d.RelativePath)));
            Assert.True(File.Exists(data.GetDocumentsFromDB().First().GetAFullPath(GlobalSettings.PathToAvid).Replace('\\', Path.DirectorySeparatorChar)));
            var context = Assert.Single(data.GetContextDocumentationDocumentFromDb());
            Assert.Equal(("1.tif", "\\AVID.TBL.900.1\\ContextDocumentation\\docCollection1\\1", "tif"), (context.DocName, context.MaterializedPath, context.ArchiveExtension));
            Assert.True(File.Exists(context.GetAFullPath(GlobalSettings.PathToAvid).Replace('\\', Path.DirectorySeparatorChar)));

            var tables = data.GetTableNodes();
            Assert.Equal(new[] { "sag", "dok" }, tables.Select(n => n.Name));
            Assert.Equal(new[] { "dokID", "sagsID" }, tables[1].Children.Select(n => n.Name));
            Assert.All(tables[1].Children, n => Assert.Equal(5, n.Questions.Count));

            // The tree is stored with the build itself.
            using (var unitOfWork = GlobalSettings.TestFactory.GetUnitOfWork())
                Assert.Single(unitOfWork.GetRepository<NodeEntry>().All().Where(n => n.Name == "Root").ToList());

            var comment = tables[1].Children[1].Questions[4];
            comment.AnswerAsText = "Sag 99 mangler";
            comment.IsAnswered = true;
            data.Save();

            data.LoadAllSteps();
            var loaded = data.GetTableNodes()[1].Children[1];
            Assert.Equal("sagsID", loaded.Name);
            Assert.Equal("Sag 99 mangler", loaded.Questions[4].AnswerAsText);
            Assert.True(loaded.Questions[4].IsAnswered);
            Assert.Equal(2, Section(NodeType.Document).Children.Count);
        }

        [Fact]
        public void QuestionHelperFindsAnswersByPosition()
        {
            Assert.Equal("Læsbart?", QuestionHelper.GetGivenQuestionsEntry(NodeType.Processes, 0, 2).Question);
            var comment = QuestionHelper.GetGivenQuestionsEntry(NodeType.Question, groupWithIndex: 3);
            Assert.Equal("Kommentar?", comment.Question);
            Assert.True(comment.IsComment);

            var correct = QuestionHelper.GetQuestionsEntry(NodeType.Document, 1, 0, 1);
            Assert.Equal("Korrekt?", correct.Question);
            Assert.Equal(".docx", correct.Node.Parent.Name);

            Assert.Null(QuestionHelper.GetGivenQuestionsEntry(NodeType.Submissionagreement, 1, 0));
            Assert.Null(QuestionHelper.GetQuestionsEntry(NodeType.Document, 3, 0, 0));
        }

        [Fact]
        public void GetUnansweredListsTheOpenQuestions()
        {
            var open = QuestionHelper.GetUnanswered();
            Assert.Subset(new HashSet<string>(open), new HashSet<string> { "Q1", "Q2", "Q3", "Q4", "Q5", "Q6", "Q7", "Q12" });

            // Q1-Q4 count once answered; Q5-Q7 only when answered yes.
            for (var slot = 0; slot <= 12; slot += 2)
            {
                var entry = QuestionHelper.GetGivenQuestionsEntry(NodeType.Processes, 0, slot);
                entry.IsAnswered = true;
                entry.AnswerAsBoolean = slot < 12;
            }
            Assert.Equal(new[] { "Q7" }, QuestionHelper.GetUnanswered().Where(q => q.Length == 2 && q != "Q8"));

            // Every document of the most frequent format answered leaves the other formats open.
            foreach (var document in Section(NodeType.Document).Children[0].Children)
                document.Questions[0].IsAnswered = true;
            Assert.Contains("Q12", QuestionHelper.GetUnanswered());

            foreach (var document in Section(NodeType.Document).Children.SelectMany(t => t.Children))
                document.Questions[0].IsAnswered = true;
            Assert.DoesNotContain("Q12", QuestionHelper.GetUnanswered());

            Assert.Contains(Section(NodeType.Document).Children[0].Children[0], QuestionHelper.UnansweredQuestions());

            // A sub-question missing from the tree is open: Q7, answered yes, without its entries.
            var processes = Section(NodeType.Processes).Children[0].Questions;
            var removed = processes.Skip(12).ToList();
            removed[0].AnswerAsBoolean = true;
            foreach (var entry in removed)
                processes.Remove(entry);
            try
            {
                Assert.Contains("Q7", QuestionHelper.GetUnanswered());
            }
            finally
            {
                foreach (var entry in removed)
                    processes.Add(entry);
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task TableNodeHandlerGivesTableAndColumnFacts()
        {
            var tables = NavigationData.Instance.GetTableNodes();
            var handler = new TableNodeHandler(tables[1]);

            Assert.Equal(("dok", "table2", 2, "2"),
                (handler.TableInformation.Name, handler.TableInformation.Folder, handler.TableInformation.NoOfColumns,
                    handler.TableInformation.NoOfRows));

            var columns = new List<TableNodeHandler.ColumnInfoClass>();
            while (handler.ColumnInformations.MoveNext())
                columns.Add(handler.ColumnInformations.Current);
            Assert.Equal(new[] { 1, 2 }, columns.Select(c => c.ColumnNo));

            var id = columns[0];
            var caseId = columns[1];
            Assert.Equal("1/1", id.PrimaryKeyInfo.Info);
            Assert.Equal(string.Empty, caseId.PrimaryKeyInfo.Info);
            // The foreign key lands on the table's own referring column.
            Assert.Equal(("sag", "FK_dok_sag", "1/1"),
                (caseId.ForeignKeyInfo.ReferencedTable, caseId.ForeignKeyInfo.Name, caseId.ForeignKeyInfo.Info));
            Assert.Null(id.ForeignKeyInfo.ReferencedTable);
            Assert.Equal(new[] { "1", "99" }, caseId.GetData().Select(t => t.Item2));
            Assert.Equal("0", await caseId.GetNoOfNullValuesAsync("dok", "sagsID"));

            // The case table's key holds one value twice.
            var sag = new TableNodeHandler(tables[0]);
            sag.ColumnInformations.MoveNext();
            var key = sag.ColumnInformations.Current;
            Assert.Equal(new[] { "1" }, key.GetDistinctData().Select(t => t.Item2));
            Assert.Equal("1", await key.GetNoOfDistinctValuesAsync("sag", "sagsID"));
        }
    }
}
