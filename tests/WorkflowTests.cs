using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using Global;
using NHibernate.Tool.hbm2ddl;
using Prinonia;
using Prinonia.Common;
using Prinonia.Repositories.Factories;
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
    /// A test AV's .test and .av in a folder of their own: three context documents (one a
    /// submission agreement), six documents in three original formats, and two tables where
    /// Kunder.ById refers to Byer.Id. GlobalSettings' factories point at it.
    /// </summary>
    public class WorkflowFixture : IDisposable
    {
        public const string FullId = "AVID.WPF.1";

        public WorkflowFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "wpf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Prinonia.Properties.Settings.Default.DBCreationFolder = Folder;

            var avid = new AViD(FullId);
            // The program's own .test (TestDatabase.sql, with the workflow's tables), then the index
            // tables the index steps fill.
            Prinonia.Core.Dispatcher.Instance.GetDB(avid);
            CreateTestDatabase(Path.Combine(Folder, FullId + ".test"));
            CreateAvDatabase(Path.Combine(Folder, FullId + ".av"));

            GlobalSettings.TestFactory = new PrinoniaTestUowFactory(avid);
            GlobalSettings.AvFactory = new PrinoniaAvUowFactory(avid);
            FillIndices();
        }

        public string Folder { get; }

        private static void CreateTestDatabase(string path)
        {
            var configuration = Fluently.Configure()
                .Database(SQLiteConfiguration.Standard.ConnectionString("Data Source=" + path))
                .Mappings(m => m.FluentMappings
                    .AddFromAssembly(typeof(PrinoniaUowFactory).Assembly)
                    .AddFromAssembly(typeof(NodeEntry).Assembly))
                .BuildConfiguration();
            // Session keys are stored as text, as the program's own databases hold them.
            var statements = new List<string>();
            new SchemaUpdate(configuration).Execute(statements.Add, false);
            Execute(path, statements.Select(sql => sql.Replace(" BLOB", " TEXT")).ToArray());

            // What the document steps leave of the files found on the media.
            Execute(path,
                "CREATE TABLE documentContentOnDisk (dID TEXT, name TEXT, relativePath TEXT)",
                "CREATE TABLE contextDocumentationDocumentContentOnDisk (dID TEXT, name TEXT, relativePath TEXT, extension TEXT)");
            for (var i = 1; i <= 6; i++)
                Execute(path, $"INSERT INTO documentContentOnDisk VALUES ('{i}', '1.tif', 'Documents/docCollection1/{i}')");
        }

        private static void CreateAvDatabase(string path)
        {
            Execute(path,
                "CREATE TABLE table1 (Id INTEGER, Navn TEXT, ById INTEGER)",
                "INSERT INTO table1 VALUES (1, 'A', 1), (2, 'B', 1), (3, NULL, 2)",
                "CREATE TABLE table2 (Id INTEGER, Navn TEXT)",
                "INSERT INTO table2 VALUES (1, 'Aarhus'), (2, 'Odense')");
        }

        private static void Execute(string path, params string[] statements)
        {
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                foreach (var sql in statements)
                    using (var command = connection.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.ExecuteNonQuery();
                    }
            }
        }

        private static void FillIndices()
        {
            using (var unitOfWork = GlobalSettings.TestFactory.GetUnitOfWork())
            {
                unitOfWork.BeginTransaction();

                var contextIndex = new ContextDocumentationIndex();
                foreach (var title in new[] { "Afleveringsbestemmelse", "Systembeskrivelse", "Brugervejledning" })
                {
                    var doc = new ContextDocumentationDocument
                    {
                        Index = contextIndex,
                        DocumentId = (contextIndex.Documents.Count + 1).ToString(),
                        DocumentTitle = title
                    };
                    doc.DocumentCategory.SubmissionInformation.ArchivalProvisions = title == "Afleveringsbestemmelse";
                    contextIndex.Documents.Add(doc);
                }
                unitOfWork.GetRepository<ContextDocumentationIndex>().Add(contextIndex);

                var extensions = new[] { ".pdf", ".docx", ".pdf", ".tif", ".docx", ".pdf" };
                for (var i = 0; i < extensions.Length; i++)
                    unitOfWork.GetRepository<DocIndexEntry>().Add(new DocIndexEntry
                    {
                        DocumentId = (i + 1).ToString(),
                        OriginalFileName = "dok" + (i + 1) + extensions[i],
                        OriginalExtension = extensions[i]
                    });

                var tableIndex = new TableIndex();
                var kunder = AddTable(tableIndex, "Kunder", "table1", "Id", "Navn", "ById");
                kunder.PrimaryKey = new PrimaryKey { Name = "PK_Kunder", ParentTable = kunder, Columns = { "Id" } };
                var foreignKey = new ForeignKey { Name = "FK_Kunder_Byer", ParentTable = kunder, ReferencedTable = "Byer" };
                foreignKey.References.Add(new Reference { ParentConstraint = foreignKey, Column = "ById", Referenced = "Id" });
                kunder.ForeignKeys.Add(foreignKey);
                var byer = AddTable(tableIndex, "Byer", "table2", "Id", "Navn");
                byer.PrimaryKey = new PrimaryKey { Name = "PK_Byer", ParentTable = byer, Columns = { "Id" } };
                unitOfWork.GetRepository<TableIndex>().Add(tableIndex);

                unitOfWork.Commit();
            }
        }

        private static Table AddTable(TableIndex tableIndex, string name, string folder, params string[] columns)
        {
            var table = new Table { TableIndex = tableIndex, Name = name, Folder = folder, Rows = "3" };
            for (var i = 0; i < columns.Length; i++)
                table.Columns.Add(new Column
                {
                    ParentTable = table, TableName = folder, Name = columns[i], ColumnId = "c" + (i + 1), Type = "INTEGER"
                });
            tableIndex.Tables.Add(table);
            return table;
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
            Assert.Equal(3, data.GetContextDocumentNodes().Count());
            Assert.All(data.GetContextDocumentNodes(), n => Assert.Equal(3, n.Questions.Count));

            // Document types, most frequent first, each with its sample of documents.
            var documentSection = Section(NodeType.Document);
            Assert.Equal(new[] { ".pdf", ".docx", ".tif" }, documentSection.Children.Select(n => n.Name));
            Assert.Equal(new[] { 3, 2, 1 }, documentSection.Children.Select(n => n.Children.Count));
            Assert.All(documentSection.Children[0].Children, n => Assert.EndsWith(".pdf", n.Name));
            Assert.Equal(2, data.GetListOfRandomDocuments(".pdf", 2).Select(d => d.DocumentId).Distinct().Count());
            // The documents' file names and paths are brought in from what lies on the media.
            Assert.All(data.GetDocumentsFromDB(), d => Assert.Equal("1.tif", d.DocName));

            var tables = data.GetTableNodes();
            Assert.Equal(new[] { "Kunder", "Byer" }, tables.Select(n => n.Name));
            Assert.Equal(new[] { "Id", "Navn", "ById" }, tables[0].Children.Select(n => n.Name));
            Assert.All(tables[0].Children, n => Assert.Equal(5, n.Questions.Count));

            // The tree is stored with the build itself.
            using (var unitOfWork = GlobalSettings.TestFactory.GetUnitOfWork())
                Assert.Single(unitOfWork.GetRepository<NodeEntry>().All().Where(n => n.Name == "Root").ToList());

            var comment = tables[0].Children[2].Questions[4];
            comment.AnswerAsText = "Byer mangler";
            comment.IsAnswered = true;
            data.Save();

            data.LoadAllSteps();
            var loaded = data.GetTableNodes()[0].Children[2];
            Assert.Equal("ById", loaded.Name);
            Assert.Equal("Byer mangler", loaded.Questions[4].AnswerAsText);
            Assert.True(loaded.Questions[4].IsAnswered);
            Assert.Equal(3, Section(NodeType.Document).Children.Count);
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
        }

        [Fact]
        public async System.Threading.Tasks.Task TableNodeHandlerGivesTableAndColumnFacts()
        {
            var handler = new TableNodeHandler(NavigationData.Instance.GetTableNodes()[0]);

            Assert.Equal(("Kunder", "table1", 3, "3"),
                (handler.TableInformation.Name, handler.TableInformation.Folder, handler.TableInformation.NoOfColumns,
                    handler.TableInformation.NoOfRows));

            var columns = new List<TableNodeHandler.ColumnInfoClass>();
            while (handler.ColumnInformations.MoveNext())
                columns.Add(handler.ColumnInformations.Current);
            Assert.Equal(new[] { 1, 2, 3 }, columns.Select(c => c.ColumnNo));

            var id = columns[0];
            var name = columns[1];
            var byId = columns[2];
            Assert.Equal("1/1", id.PrimaryKeyInfo.Info);
            Assert.Equal(string.Empty, byId.PrimaryKeyInfo.Info);
            // The foreign key lands on the table's own referring column.
            Assert.Equal(("Byer", "FK_Kunder_Byer", "1/1"),
                (byId.ForeignKeyInfo.ReferencedTable, byId.ForeignKeyInfo.Name, byId.ForeignKeyInfo.Info));
            Assert.Null(id.ForeignKeyInfo.ReferencedTable);

            Assert.Equal(new[] { "A", "B", "" }, name.GetData().Select(t => t.Item2));
            Assert.Equal(new[] { "1", "2" }, byId.GetDistinctData().Select(t => t.Item2));
            Assert.Equal("1", await name.GetNoOfNullValuesAsync("table1", "Navn"));
            Assert.Equal("3", await name.GetNoOfDistinctValuesAsync("table1", "Navn"));
        }
    }
}
