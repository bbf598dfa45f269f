/*
 * Tests the table steps on copies of two small AVs from tests/data/tables. TableHost copies the
 * chosen AV under the chain's work folder with a fresh id, registers it and reads its files, then
 * writes into its .test database what the index steps would have left. This lets each table step
 * run on its own once TableTestCommand has loaded the tables into the .av database. Findings are
 * read back from TestLog as code and text, or from logEvents by event id. Besides the single
 * steps, the whole chain is run through the Test tab, and rule tests cover the key-path search and
 * the row counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SQLiteConnection = System.Data.SQLite.SQLiteConnection;
using SQLiteCommand = System.Data.SQLite.SQLiteCommand;
using Prinonia.Common;
using Prinonia.Core;
using Xunit;

namespace Prinonia.Tests
{
    /// <summary>
    /// A copy of one of the table test AVs under tests/data/tables (one medium: table1 "sag" and
    /// table2 "dok", documents 1..n), mapped and read by the first two steps. The clean one
    /// (AVID.TBL.1) has no faults; the faulty one (AVID.TBL.2) has a duplicate primary key, an
    /// orphan foreign key, a broken view and a document no table refers to.
    /// </summary>
    public static class TableHost
    {
        /// <summary>
        /// This counter is shared by every copy; Interlocked gives each copy a distinct number for
        /// its id.
        /// </summary>
        private static int _count;

        public static AV CopyAv(string name, bool faulty)
        {
            ChainHost.Start();
            // The AV's databases are created in the work folder, which is where Exec looks for
            // them.
            Prinonia.Properties.Settings.Default.DBCreationFolder = ChainHost.WorkFolder;
            // Example: the first copy gets AVID.TBL.101 and the folder tables1.
            var avid = new AViD("AVID.TBL." + (100 + Interlocked.Increment(ref _count)));
            string root = Path.Combine(ChainHost.WorkFolder, "tables" + _count);
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "data", "tables", name + ".1");
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                // Each file lands under <root>/<FullID>.1, so the medium is named after the new
                // id, whatever the source AV was called.
                string copy = Path.Combine(root, avid.FullID + ".1", file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            var settings = new TestSettings();
            // The copy's root is the drive listed in the settings, marked true.
            settings.Drives.DriveList.Add(new DriveStatus(root, true));
            var av = new AV(avid, root, new JobSettings(settings, 1000));
            av.Run(new AddAVCommand(av.Id, av.Settings));
            // The read step must come before seeding, because the file index is copied from
            // filesOnDisk.
            av.Run(new StructureTestReadFileCommand(av.Id, av.Settings));
            // The faulty AV gets a third document, which the document relation test reports as
            // unreferenced.
            SeedIndices(av, faulty ? 3 : 2, faulty);
            return av;
        }

        /// <summary>
        /// What the index steps leave in the .test: the file index (as the files on disk), the
        /// archive index, the documents of docIndex and the table index of the two tables.
        /// </summary>
        public static void SeedIndices(AV av, int documents, bool faulty)
        {
            // The first statement makes the file index equal to what lies on disk. The keys tie
            // the rows together: columns 1 and 3 are the id columns named in
            // functionalDescription, constraint 3 is the foreign key from dok to sag on sagsID,
            // and both tables are declared with 2 rows.
            Exec(av, ".test", @"INSERT INTO files (mediaNumber, relativePath, fileName, extension, md5) SELECT mediaNumber, relativePath, fileName, extension, md5 FROM filesOnDisk;
INSERT INTO archiveIndex (containsDigitalDocuments, systemFileConcept) VALUES ('1', '1');
INSERT INTO tableIndex (tableIndexKey, dbName, dbProduct, version) VALUES (1, 'test', 'SQLite', '1.0');
INSERT INTO tables (tableKey, tableIndexKey, tableName, description, folder, rows) VALUES (1, 1, 'sag', 'Sager', 'table1', '2'), (2, 1, 'dok', 'Dokumenter', 'table2', '2');
INSERT INTO columns (columnKey, tableKey, tableName, colName, colNumber, colType, colOriginalType, defaultValue, colDescription, nullAble) VALUES (1, 1, 'sag', 'sagsID', 'c1', 'INTEGER', 'int', NULL, 'Sagens nummer', 0), (2, 1, 'sag', 'titel', 'c2', 'VARCHAR(20)', 'varchar', NULL, 'Sagens titel', 1),
 (3, 2, 'dok', 'dokID', 'c1', 'INTEGER', 'int', NULL, 'Dokumentets nummer', 0), (4, 2, 'dok', 'sagsID', 'c2', 'INTEGER', 'int', NULL, 'Sagen', 1);
INSERT INTO functionalDescription (columnKey, functionalDescription) VALUES (1, 'Sagsidentifikation'), (3, 'Dokumentidentifikation');
INSERT INTO constraintNames (constraintKey, constraintName, tableName, tableKey, constraintType, referencedTable) VALUES (1, 'PK_sag', 'sag', 1, 'PK', NULL), (2, 'PK_dok', 'dok', 2, 'PK', NULL), (3, 'FK_dok_sag', 'dok', 2, 'FK', 'sag');
INSERT INTO newConstraintColumns (constraintKey, columnName) VALUES (1, 'sagsID'), (2, 'dokID');
INSERT INTO newReferenceColumns (referenceKey, constraintColumn, referencedColumn, constraintKey) VALUES (1, 'sagsID', 'sagsID', 3);
INSERT INTO views (viewKey, tableIndexKey, viewName, description, queryOriginal) VALUES (1, 1, 'AVsager', 'Alle sager', 'SELECT titel FROM sag');");
            for (int i = 1; i <= documents; i++)
                av.Query("INSERT INTO documents (dID, pID, medieNumber) VALUES (@p0, NULL, '1')", i.ToString());
            if (faulty)
                av.Query("INSERT INTO views (viewKey, tableIndexKey, viewName, description, queryOriginal) VALUES (2, 1, 'AVbrudt', 'Ugyldig kolonne', 'SELECT nosuchcol FROM sag')");
        }

        /// <summary>Runs every statement of sql on the AV's .test or .av.</summary>
        public static void Exec(AV av, string db, string sql)
        {
            // FailIfMissing makes Open throw instead of creating an empty database when the file,
            // named FullID plus db, is not there.
            using (var connection = new SQLiteConnection("FailIfMissing=True;Data Source=" + Path.Combine(ChainHost.WorkFolder, av.Id.FullID + db)))
            {
                connection.Open();
                // A single ExecuteNonQuery runs the whole multi-statement batch.
                using (var command = new SQLiteCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The .av database holds the table data that TableTestCommand loads.
        /// </summary>
        public static List<object[]> QueryAv(AV av, string sql) => av.QueryFile(".av", sql);

        /// <summary>The old-style findings (TestLog) of group Tables: code and text.</summary>
        public static List<(Error.Tables Code, string Text)> TableFindings(AV av) =>
            av.Query("SELECT errorCode, errorText FROM TestLog WHERE testCode = 4 ORDER BY logKey")
              .Select(r => ((Error.Tables)Convert.ToInt32(r[0]), r[1].ToString())).ToList();

        public static List<string> Texts(AV av, string eventTypeId) =>
            av.Query("SELECT formattedText FROM logEvents WHERE eventTypeId = @p0 ORDER BY eventID", eventTypeId).Select(r => r[0].ToString()).ToList();
    }

    [Collection("Chain")]
    public class TableStepTests
    {
        [Fact]
        public void TableTestLoadsEveryTableIntoTheAvWithItsColumnsAndThreePositionalColumns()
        {
            var av = TableHost.CopyAv("AVID.TBL.1", false);

            var log = av.Run(new TableTestCommand(av.Id, av.Settings)).Log;

            Assert.Equal(LogEventType.TestEnd, log.Last().EventType);
            // ORDER BY rowid gives insertion order, and Take(2) drops the columns the load adds to
            // each row.
            Assert.Equal(new object[] { "1", "a" }, TableHost.QueryAv(av, "SELECT sagsID, titel FROM sag ORDER BY rowid")[0].Take(2).ToArray());
            Assert.Equal(2L, TableHost.QueryAv(av, "SELECT COUNT(*) FROM dok")[0][0]);
            Assert.Equal(new[] { "dokID", "sagsID", "tableRecordCounter", "binaryPosStart", "binaryPosEnd" },
                TableHost.QueryAv(av, "PRAGMA table_info(dok)").Select(r => r[1].ToString()));
            // On the clean AV only dateTimeinfo findings are allowed.
            Assert.DoesNotContain(TableHost.TableFindings(av), f => f.Code != Error.Tables.dateTimeinfo);
        }

        [Fact]
        public void PrimaryKeyTestFindsTheDuplicateKey()
        {
            var av = TableHost.CopyAv("AVID.TBL.2", true);
            av.Run(new TableTestCommand(av.Id, av.Settings));

            var log = av.Run(new PrimaryKeyTestCommand(av.Id, av.Settings)).Log;

            Assert.Equal(LogEventType.TestEnd, log.Last().EventType);
            // Exactly one 4.1 event, with this exact text.
            Assert.Equal(new[] { "[4.1] Primærnøglen PK_sag i tabellen sag: 1 nøgleværdi(er) forekommer mere end én gang" }, TableHost.Texts(av, "4.1"));
        }

        [Fact]
        public void ForeignKeyTestFindsTheOrphanKey()
        {
            var av = TableHost.CopyAv("AVID.TBL.2", true);
            av.Run(new TableTestCommand(av.Id, av.Settings));

            av.Run(new ForeignKeyTestCommand(av.Id, av.Settings));

            // One of dok's 2 rows has a match in sag; no 4.3 event is raised.
            Assert.Equal(new[] { "[4.2] Fremmednøglen FK_dok_sag i tabellen dok: 1 nøgleværdi(er) findes ikke i sag (1 af 2 rækker har en match)" }, TableHost.Texts(av, "4.2"));
            Assert.Empty(TableHost.Texts(av, "4.3"));
        }

        [Fact]
        public void ViewTestFindsTheBrokenView()
        {
            var av = TableHost.CopyAv("AVID.TBL.2", true);
            av.Run(new TableTestCommand(av.Id, av.Settings));

            av.Run(new ViewTestCommand(av.Id, av.Settings));

            var broken = Assert.Single(TableHost.Texts(av, "4.12"));
            // Only the prefix and the name of the bad column are fixed; the rest of the message is
            // not.
            Assert.StartsWith("[4.12] Forespørgslen AVbrudt kan ikke udføres: ", broken);
            Assert.Contains("nosuchcol", broken);
            Assert.Empty(TableHost.Texts(av, "4.13"));
        }

        [Fact]
        public void FunctionalDescriptionTestFindsDocumentMarkupTheArchiveIndexDoesNotDeclare()
        {
            var av = TableHost.CopyAv("AVID.TBL.1", false);
            // The archive index now says there are no digital documents, while column 3 is still
            // marked Dokumentidentifikation.
            av.Query("UPDATE archiveIndex SET containsDigitalDocuments = '0'");

            av.Run(new FunctionalDescriptionTestCommand(av.Id, av.Settings));

            // The step runs without TableTestCommand because it needs only the index tables.
            // 6.C_14 must be the only event in the whole log.
            Assert.Equal(new[] { "6.C_14" }, av.EventIds());
            var info = Assert.Single(TableHost.TableFindings(av));
            Assert.Equal(Error.Tables.DocumentTableInfo, info.Code);
            Assert.Contains("Dokumentidentifikation: 1", info.Text);
        }

        [Fact]
        public void DocumentRelationTestCountsTheDocumentNoTableRefersTo()
        {
            var av = TableHost.CopyAv("AVID.TBL.2", true);
            av.Run(new TableTestCommand(av.Id, av.Settings));

            av.Run(new DocumentRelationTestCommand(av.Id, av.Settings));

            var findings = TableHost.TableFindings(av).Where(f => f.Code == Error.Tables.DocNotReferenced).Select(f => f.Text).ToList();
            // 3 documents with 1 unreferenced gives 1/3 = 33.33% to two decimals.
            Assert.Contains("3 Dokumenter i dokumentindeks, heraf 1 (33.33%) der ikke refereres til i tabeldata", findings);
        }

        [Fact]
        public void DocumentSystemFileTestRelatesEveryDocumentToItsCase()
        {
            var av = TableHost.CopyAv("AVID.TBL.1", false);
            av.Run(new TableTestCommand(av.Id, av.Settings));

            av.Run(new DocumentSystemFileTestCommand(av.Id, av.Settings));

            var texts = TableHost.TableFindings(av).Select(f => f.Text).ToList();
            Assert.Contains("Tester Relation: sag.sagsID -> dok.dokID", texts);
            // 2 documents with none unrelated gives 0.00%.
            Assert.Contains("Der findes samlet 2 unikke dokumenter: hvoraf 0 (0.00%) ikke kan relateres til sager", texts);
            Assert.DoesNotContain(TableHost.TableFindings(av), f => f.Code == Error.Tables.DocumentSysFileRelationError);
            // The step stores its queries in prinoniaQueries; six of them have names ending in
            // Orphans or containing Matches.
            Assert.Equal(6L, av.Query("SELECT COUNT(*) FROM prinoniaQueries WHERE name LIKE '%Orphans' OR name LIKE '%Matches%'")[0][0]);
        }
    }
}

namespace Prinonia.Tests
{
    /// <summary>
    /// The whole chain, started from the Test tab as a user starts it (WorkflowFixture) on an AV
    /// tested before, with the primary key test switched off.
    /// </summary>
    [Collection("Workflow")]
    public class ControllerChainTests
    {
        private readonly WorkflowFixture _f;

        public ControllerChainTests(WorkflowFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void TheTestTabRunsAllStepsAndShowsEachFaultOfTheFaultyAvAsItsOwnFinding()
        {
            var form = _f.Form;
            // If the chain stops early, the joined texts in the message show what the form
            // displayed.
            Assert.True(_f.Reached, "the chain did not reach its last step: " + string.Join(" | ", _f.Shown));

            // Distinct counts each step once, even if it ended more than once.
            Assert.Equal(21, _f.Ended.Distinct().Count());
            // Each row ends in its step's end state, whenever the Controller came to follow it.
            var rows = ((System.Windows.Forms.ListView)form.Controls.Find("testStepList", true)[0]).Items.Cast<System.Windows.Forms.ListViewItem>()
                .Select(r => r.SubItems[0].Text + ": " + r.SubItems[1].Text).ToList();
            // Every row except the primary key row ends in Finished; that one row was skipped.
            Assert.Equal(new[] { "Primærnøgler: Sprunget over" }, rows.Where(r => !r.EndsWith(": Finished")));
            Assert.Equal(20, rows.Count);
            Assert.Equal(DispatchStatus.Finished, _f.Status.DocSysFileTest.Status);
            // The AV was tested before: the findings are this run's alone.
            Assert.Single(_f.Shown, t => t.StartsWith("Starter Indlæsning af filer fra disk"));
            Assert.Contains(_f.Shown, t => t.StartsWith("[4.2] Fremmednøglen FK_dok_sag i tabellen dok: 1 nøgleværdi(er) findes ikke i sag"));
            Assert.Contains(_f.Shown, t => t.StartsWith("[4.12] Forespørgslen AVbrudt kan ikke udføres"));
            Assert.Contains(_f.Shown, t => t.Contains("3 Dokumenter i dokumentindeks, heraf 1 (33.33%) der ikke refereres til i tabeldata"));
            // Both tables were loaded with 2 rows each.
            Assert.Equal(new object[] { 2L, 2L }, TableHost.QueryAv(_f.Av, "SELECT (SELECT COUNT(*) FROM sag), (SELECT COUNT(*) FROM dok)")[0]);
            // The heartbeat log's last line ends with the stop text.
            Assert.EndsWith("PRINONIA has stopped;", File.ReadAllLines(Path.Combine(ChainHost.WorkFolder, "heartbeatlog.csv")).Last());
            // After the chain the form has switched to the SQL tab.
            Assert.Equal("sqlTab", ((System.Windows.Forms.TabControl)form.Controls.Find("tabControl", true)[0]).SelectedTab.Name);
        }
    }
}

namespace Prinonia.Tests
{
    /// <summary>
    /// The rules the steps rest on: the paths relations finds between case and document tables
    /// and their SQL, and the table test's row counts.
    /// </summary>
    [Collection("Chain")]
    public class TableRuleTests
    {
        /// <summary>
        /// This builds a foreign key of one column pair.
        /// </summary>
        private static FkInfo Fk(string table, string referenced, string column, string referencedColumn) => new FkInfo
        {
            TableName = table,
            ReferencedTable = referenced,
            Columns = new List<FkColumnInfo> { new FkColumnInfo { ConstraintColumnName = column, ReferencedColumnName = referencedColumn } }
        };

        /// <summary>
        /// A table name paired with its key column.
        /// </summary>
        private static KeyValuePair<string, string> Pair(string table, string column) => new KeyValuePair<string, string>(table, column);

        [Fact]
        public void APathStartingAtTheDocumentTableKnowsWhichEndIsTheCase()
        {
            // sag references dok here, so the path is found from the document table.
            var r = new relations(new List<FkInfo> { Fk("sag", "dok", "dokID", "dokID") }, new List<KeyValuePair<string, string>> { Pair("sag", "sagsID") },
                new List<KeyValuePair<string, string>> { Pair("dok", "dokID") });

            // One path, written from the document end, although the case table was given as the
            // start. In both SQL forms t0 is the document table, and the view names the case
            // column SagsID and the document column DokID.
            var path = Assert.Single(r.paths);
            Assert.Equal("dok.dokID -> sag.sagsID", path.ToString());
            Assert.Equal("SELECT t0.dokID AS A FROM dok AS t0 INNER JOIN sag AS t1 ON t1.dokID = t0.dokID", path.GetConnectedDocumentSQL());
            Assert.Equal("SELECT t1.sagsID AS SagsID, t0.dokID AS DokID FROM dok AS t0 INNER JOIN sag AS t1 ON t1.dokID = t0.dokID", path.GetConnectedSystemFileSQLView());
        }

        [Fact]
        public void EachBranchOfTheKeyGraphGivesItsOwnPath()
        {
            // From sag two branches lead to dok: through akt and through brev. A node of the first
            // branch must not remain on the way into the second.
            var world = new List<FkInfo>
            {
                Fk("akt", "sag", "sagsID", "sagsID"), Fk("dok", "akt", "aktID", "aktID"),
                Fk("brev", "sag", "sagsID", "sagsID"), Fk("dok", "brev", "brevID", "brevID")
            };
            // Two foreign-key routes from sag to dok give two paths; the second must list brev
            // alone, not akt and brev.
            var r = new relations(world, new List<KeyValuePair<string, string>> { Pair("sag", "sagsID") }, new List<KeyValuePair<string, string>> { Pair("dok", "dokID") });

            // The paths follow the order of the branches in the list.
            Assert.Equal(new[] { "sag.sagsID -> akt -> dok.dokID", "sag.sagsID -> brev -> dok.dokID" }, r.paths.Select(p => p.ToString()));
        }

        [Fact]
        public void RowCountsAreCheckedForEveryTableIncludingTheLastAndAnEmptyOne()
        {
            var av = TableHost.CopyAv("AVID.TBL.1", false);
            // table1 holds no rows and says so; table2, the last one, is declared with 3 rows.
            File.WriteAllText(Path.Combine(av.Media(1), "Tables", "table1", "table1.xml"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<table xmlns=\"http://www.sa.dk/xmlns/siard/1.0/schema0/table1.xsd\">\n</table>\n");
            // Both declared counts change, but only dok's is wrong: sag's file is emptied and
            // declared with 0 rows.
            av.Query("UPDATE tables SET rows = '0' WHERE tableName = 'sag'");
            av.Query("UPDATE tables SET rows = '3' WHERE tableName = 'dok'");

            av.Run(new TableTestCommand(av.Id, av.Settings));

            var counts = TableHost.TableFindings(av).Where(f => f.Code == Error.Tables.RowCountError).Select(f => f.Text);
            // There is one row count finding: the empty first table passes, and the last table's 3
            // against 2 is reported.
            Assert.Equal(new[] { "Tabellen dok er opmærket som havende 3 rækker, men har 2" }, counts);
            Assert.Equal(0L, TableHost.QueryAv(av, "SELECT COUNT(*) FROM sag")[0][0]);
            Assert.Equal(2L, TableHost.QueryAv(av, "SELECT COUNT(*) FROM dok")[0][0]);
        }

        [Fact]
        public void AMissingTableFileIsReportedWithoutARowCountAndTheOtherTablesLoad()
        {
            var av = TableHost.CopyAv("AVID.TBL.1", false);
            // table1.xml is removed from filesOnDisk and from disk but stays in files, so sag
            // counts as indexed and missing.
            av.Query("DELETE FROM filesOnDisk WHERE fileName = 'table1' AND extension = '.xml'");
            File.Delete(Path.Combine(av.Media(1), "Tables", "table1", "table1.xml"));
            // A third table that has no file and no entry in the file index.
            av.Query("INSERT INTO tables (tableKey, tableIndexKey, tableName, description, folder, rows) VALUES (3, 1, 'akt', 'Akter', 'table3', '1')");

            av.Run(new TableTestCommand(av.Id, av.Settings));

            var findings = TableHost.TableFindings(av);
            // The text is matched exactly, path separators and the .XML ending included.
            Assert.Contains(findings, f => f.Code == Error.Tables.MissingTable && f.Text == "Tabellen sag(" + av.Root + Path.DirectorySeparatorChar + av.Id.FullID + ".1\\\\Tables\\table1\\table1.XML) er registreret i tabelindeks og filindeks, men findes ikke i afleveringen");
            Assert.Contains(findings, f => f.Code == Error.Tables.MissingTable && f.Text == "Tabellen akt (table3) findes i tabelindekset, men hverken i afleveringen eller filindekset");
            // A table that could not be read gets no row count finding.
            Assert.DoesNotContain(findings, f => f.Code == Error.Tables.RowCountError);
            // dok still loads despite the missing tables.
            Assert.Equal(2L, TableHost.QueryAv(av, "SELECT COUNT(*) FROM dok")[0][0]);
        }
    }
}
