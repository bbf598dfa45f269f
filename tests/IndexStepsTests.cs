/*
 * Builds a test AV from real index files, TIFF pages and a matching fileIndex.xml, runs the index
 * steps on it, and checks what each step stores in the AV's database and which log events it
 * raises. IndexAv makes the AV. RunFirstSteps then runs the earlier chain steps and, unless told
 * otherwise, approves the delivered schemas; the table and archive index steps refuse to ingest
 * without that approval. IndexStepsFixture runs the eight index steps once, in chain order, and
 * records the event ids each step adds, so every fact in IndexStepsTests only reads shared
 * results. The branch tests each make their own AV to provoke one finding.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BitMiracle.LibTiff.Classic;
using Prinonia.Common;
using Xunit;

// Mono's settings provider is not safe when two test classes first read or write
// Prinonia.Properties.Settings at the same moment (DeaTests and the chain's AVs both do), so the
// test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Prinonia.Tests
{
    /// <summary>
    /// The test AV of the chain with the index files and schemas of tests/data/index, real TIFF
    /// documents and a fileIndex.xml that lists what lies on the media.
    /// </summary>
    public static class IndexAv
    {
        /// <summary>
        /// Copies tests/data/index onto medium 1 and writes one TIFF page on each medium. It then
        /// lets change edit the files and only after that writes fileIndex.xml, so the index's MD5s
        /// match whatever change left behind.
        /// </summary>
        public static AV Make(Action<AV> change = null)
        {
            var av = ChainHost.CopyAv();
            // The data folder is two levels above the test binaries' folder.
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "data", "index");
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(av.Media(1), file.Substring(data.Length + 1)), true);
            WriteTiff(Path.Combine(av.Media(1), "ContextDocumentation", "docCollection1", "1", "1.tif"), Compression.CCITTFAX4);
            WriteTiff(Path.Combine(av.Media(2), "Documents", "docCollection1", "1", "1.tif"), Compression.CCITTFAX4);
            // change runs after the TIFFs are written, so it can overwrite them, as the wrong-type
            // branch test does.
            change?.Invoke(av);
            // The file index is written last, so an edited file still matches its MD5 and only the
            // intended fault remains.
            WriteFileIndex(av);
            return av;
        }

        /// <summary>The six first steps, then the delivered index schemas stand as the approved ones.</summary>
        public static void RunFirstSteps(AV av, bool approveSchemas = true)
        {
            av.RunSteps(6);
            // With approveSchemas false the stored MD5s stay as they were, so the delivered
            // schemas count as unapproved.
            if (!approveSchemas) return;
            // Each stored schema MD5 is set to the MD5 of the copy under Schemas/Standard on
            // medium 1, matched by its file name with .xsd.
            foreach (string name in new[] { "archiveIndex", "tableIndex", "docIndex", "contextDocumentationIndex" })
                av.Query("UPDATE indexSchemas SET MD5 = @p0 WHERE name = @p1", Md5(Path.Combine(av.Media(1), "Schemas", "Standard", name + ".xsd")), name + ".xsd");
        }

        public static string Md5(string path)
        {
            // BitConverter gives uppercase pairs joined by dashes; removing the dashes gives the
            // form used by fileIndex.xml, Files and FilesOnDisk.
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(path))).Replace("-", "");
        }

        public static List<string> Column(this AV av, string sql, params object[] values)
        {
            // Only the first column of each row is kept, as a string, so a whole column can be
            // compared with a string array. Convert.ToString turns a null or DBNull into "".
            return av.Query(sql, values).Select(r => Convert.ToString(r[0])).ToList();
        }

        /// <summary>A one-page black and white TIFF with the tags a document page carries.</summary>
        public static void WriteTiff(string path, Compression compression, bool withResolution = true)
        {
            // The page's folders are created first, because opening the TIFF for writing does not
            // create them.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Tiff tiff = Tiff.Open(path, "w"))
            {
                // The page is 8 by 8 pixels, one bit per pixel, in a single strip of all eight
                // rows. MINISWHITE makes a 0 bit white.
                tiff.SetField(TiffTag.IMAGEWIDTH, 8);
                tiff.SetField(TiffTag.IMAGELENGTH, 8);
                tiff.SetField(TiffTag.BITSPERSAMPLE, 1);
                tiff.SetField(TiffTag.SAMPLESPERPIXEL, 1);
                tiff.SetField(TiffTag.COMPRESSION, compression);
                tiff.SetField(TiffTag.PHOTOMETRIC, Photometric.MINISWHITE);
                tiff.SetField(TiffTag.ROWSPERSTRIP, 8);
                // withResolution false leaves out all three resolution tags, which the wrong-type
                // branch test uses to provoke a missing tag finding.
                if (withResolution)
                {
                    tiff.SetField(TiffTag.XRESOLUTION, 200.0);
                    tiff.SetField(TiffTag.YRESOLUTION, 200.0);
                    tiff.SetField(TiffTag.RESOLUTIONUNIT, ResUnit.INCH);
                }
                for (int row = 0; row < 8; row++)
                    tiff.WriteScanline(new byte[] { (byte)(row % 2 == 0 ? 0xAA : 0x55) }, row);
                // This finishes the single page before the file is closed.
                tiff.WriteDirectory();
            }
        }

        public static void WriteFileIndex(AV av)
        {
            // Only the default namespace is declared here and no xsi:schemaLocation, which lets
            // the rewrite test tell the rewritten index from this one.
            var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<fileIndex xmlns=\"http://www.sa.dk/xmlns/diark/1.0\">\n");
            // Media are taken in name order and files in ordinal order, so the index is the same
            // on every run.
            foreach (string media in Directory.GetDirectories(av.Root).OrderBy(m => m))
                foreach (string file in Directory.GetFiles(media, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                {
                    // The index itself is skipped because it is the file being written.
                    if (Path.GetFileName(file) == "fileIndex.xml") continue;
                    // The +1 drops the separator after the root, and slashes become backslashes.
                    // Example: <root>/<medium>/Tables/table1/table1.xml gives foN
                    // <medium>\Tables\table1.
                    string folder = Path.GetDirectoryName(file).Substring(av.Root.Length + 1).Replace('/', '\\');
                    xml.Append("  <f><foN>" + folder + "</foN><fiN>" + Path.GetFileName(file) + "</fiN><md5>" + Md5(file) + "</md5></f>\n");
                }
            File.WriteAllText(Path.Combine(av.Media(1), "Indices", "fileIndex.xml"), xml.Append("</fileIndex>\n").ToString());
        }
    }

    /// <summary>The index steps on an AV without faults, in chain order, run once.</summary>
    public class IndexStepsFixture
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so the AV exists when the steps run.
        /// </summary>
        public readonly AV Av = IndexAv.Make();
        /// <summary>
        /// Each step type run by the fixture maps to the event ids that its run added.
        /// </summary>
        public readonly Dictionary<Type, List<string>> EventsOf = new Dictionary<Type, List<string>>();
        /// <summary>
        /// This is the index as it stood before the index steps, so tests can show that the rewrite
        /// steps changed it.
        /// </summary>
        public readonly string OldFileIndex;

        public IndexStepsFixture()
        {
            IndexAv.RunFirstSteps(Av);
            OldFileIndex = File.ReadAllText(Path.Combine(Av.Media(1), "Indices", "fileIndex.xml"));
            // The order matters: the XSD rewrite must come before the file index rewrite, whose
            // output has to carry the new table1.xsd MD5, and each document step follows its index
            // step.
            foreach (var cmd in new PrinoniaCommand[]
            {
                new ArchiveIndexTestCommand(Av.Id, Av.Settings),
                new Prinonia.Test.DocumentationIndexTestCommand(Av.Id, Av.Settings),
                new DocumentationTestCommand(Av.Id, Av.Settings),
                new TableIndexTestCommand(Av.Id, Av.Settings),
                new StructureTestXsdRewriteCommand(Av.Id, Av.Settings),
                new RewriteFileIndexCommand(Av.Id, Av.Settings),
                new DocIndexTestCommand(Av.Id, Av.Settings),
                new DocumentTestCommand(Av.Id, Av.Settings)
            })
            {
                // The count taken before each run marks where this step's events begin;
                // Skip(before) keeps only those.
                var before = Av.EventIds().Count;
                var run = Av.Run(cmd);
                EventsOf[cmd.GetType()] = Av.EventIds().Skip(before).ToList();
            }
        }
    }

    [Collection("Chain")]
    public class IndexStepsTests : IClassFixture<IndexStepsFixture>
    {
        private readonly IndexStepsFixture _f;
        /// <summary>
        /// Every fact reads this one shared AV, so no fact may change it.
        /// </summary>
        private AV Av => _f.Av;

        public IndexStepsTests(IndexStepsFixture fixture)
        {
            _f = fixture;
        }

        [Fact]
        public void ArchiveIndexStepIngestsArchiveIndexXml()
        {
            // An empty list means the step raised no event.
            Assert.Empty(_f.EventsOf[typeof(ArchiveIndexTestCommand)]);
            Assert.Equal(new[] { "AVID.TST.1" }, Av.Column("SELECT archiveInformationPackageID FROM archiveIndex"));
            Assert.Equal(new[] { "Testkommune" }, Av.Column("SELECT creatorName FROM archiveCreators"));
            Assert.Equal(new[] { "Sager" }, Av.Column("SELECT classText FROM formClasses"));
            // The document steps ask for the flags as '1'.
            Assert.Equal(new[] { "1" }, Av.Column("SELECT COUNT(*) FROM archiveIndex WHERE containsDigitalDocuments='1' AND systemFileConcept='1'"));
        }

        [Fact]
        public void DocumentationIndexStepIngestsTheContextDocumentsAndWhereTheyLie()
        {
            Assert.Empty(_f.EventsOf[typeof(Prinonia.Test.DocumentationIndexTestCommand)]);
            var doc = Assert.Single(Av.Query("SELECT dID, docTitle, medieNumber, relativePath, archiveExtension, archivalProvisions FROM contextDocumentationDocuments"));
            // dID and medieNumber come back as text, while archivalProvisions comes back as a
            // long.
            Assert.Equal(new object[] { "1", "Afleveringsbestemmelse", "1", "docCollection1", "tif", 1L }, doc);
        }

        [Fact]
        public void DocumentationStepTestsTheContextDocumentsWithoutFindings()
        {
            Assert.Empty(_f.EventsOf[typeof(DocumentationTestCommand)]);
            // Only the page count and the document step's overview stand in the log.
            Assert.Empty(Av.Column("SELECT errorCode FROM TestLog WHERE testCode = 1 AND errorCode NOT IN (@p0, @p1)", (int)Error.Documents.Content_Pagecount_info, (int)Error.Documents.DocumentInfo));
            // Contains on a string list compares whole elements, so the text must be exactly this.
            Assert.Contains("1 sider i 1 TIFF-filer", Av.Column("SELECT errorText FROM TestLog WHERE testCode = 1 AND errorCode = @p0", (int)Error.Documents.Content_Pagecount_info));
        }

        [Fact]
        public void TableIndexStepIngestsTablesColumnsKeysAndViews()
        {
            Assert.Empty(_f.EventsOf[typeof(TableIndexTestCommand)]);
            // || is string concatenation in SQL, so each row becomes one "a|b|c" string and the
            // whole row is compared at once.
            Assert.Equal(new[] { "Sager|table1|1" }, Av.Column("SELECT tableName || '|' || folder || '|' || rows FROM tables"));
            // nullAble 0 marks the key column and 1 the nullable one; ORDER BY colNumber puts c1
            // before c2.
            Assert.Equal(new[] { "DokID|c1|INTEGER|0", "Titel|c2|VARCHAR(20)|1" }, Av.Column("SELECT colName || '|' || colNumber || '|' || colType || '|' || nullAble FROM columns ORDER BY colNumber"));
            // The stored checks of the later steps find the marked columns and the key this way.
            Assert.Equal(new[] { "Sager.DokID" }, Av.Column("SELECT Columns.tableName || '.' || Columns.colName FROM functionalDescription INNER JOIN columns ON functionalDescription.columnKey = Columns.columnKey WHERE functionalDescription.functionalDescription = 'Dokumentidentifikation'"));
            // UPPER lets the query match a PK type stored in any case.
            Assert.Equal(new[] { "DokID" }, Av.Column("SELECT constraintColumnName FROM constraintColumns INNER JOIN ConstraintNames ON constraintColumns.constraintName = constraintNames.constraintName WHERE UPPER(constraintType)='PK'"));
            Assert.Equal(new[] { "AV1" }, Av.Column("SELECT viewName FROM views"));
        }

        [Fact]
        public void XsdRewriteWritesEachTablesSchemaFromItsColumnsAndStoresItsNewMd5()
        {
            Assert.Empty(_f.EventsOf[typeof(StructureTestXsdRewriteCommand)]);
            string xsd = Path.Combine(Av.Media(1), "Tables", "table1", "table1.xsd");
            var schemas = new System.Xml.Schema.XmlSchemaSet();
            schemas.Add(null, xsd);
            // Compile throws if the rewritten schema is not valid XSD, which is the first check.
            schemas.Compile();
            string text = File.ReadAllText(xsd);
            // The key column may not be nil; the nullable column may.
            Assert.Contains("name=\"c1\" minOccurs=\"1\" type=\"xs:integer\" nillable=\"false\"", text);
            Assert.Contains("name=\"c2\" minOccurs=\"1\" type=\"xs:string\" nillable=\"true\"", text);
            string md5 = IndexAv.Md5(xsd);
            // The new MD5 must appear nowhere in the old index.
            Assert.DoesNotContain(md5, _f.OldFileIndex);
            // UNION ALL keeps both rows even when they are equal, so one missing row shows up as a
            // single value.
            Assert.Equal(new[] { md5, md5 }, Av.Column("SELECT MD5 FROM Files WHERE fileName = 'table1' AND extension = '.xsd' UNION ALL SELECT MD5 FROM FilesOnDisk WHERE fileName = 'table1' AND extension = '.xsd'"));
        }

        [Fact]
        public void RewriteFileIndexWritesAValidFileIndexFromFilesAndDropsTheOriginal()
        {
            Assert.Empty(_f.EventsOf[typeof(RewriteFileIndexCommand)]);
            string fileIndex = Path.Combine(Av.Media(1), "Indices", "fileIndex.xml");
            // No .original copy stays next to the rewritten index.
            Assert.False(File.Exists(fileIndex + ".original"));
            string text = File.ReadAllText(fileIndex);
            Assert.NotEqual(_f.OldFileIndex, text);
            // Written from Files: every file with the MD5 fileIndex.xml gave it.
            Assert.Contains("<md5>" + IndexAv.Md5(Path.Combine(Av.Media(1), "Tables", "table1", "table1.xsd")) + "</md5>", text);
            // The index written by WriteFileIndex has no xsi:schemaLocation, so its presence shows
            // the file was rewritten.
            Assert.Contains("xsi:schemaLocation", text);
            // The rewrite logged nothing under testCode 2.
            Assert.Empty(Av.Column("SELECT errorCode FROM TestLog WHERE testCode = 2"));
        }

        [Fact]
        public void DocIndexStepIngestsDocIndexXml()
        {
            Assert.Empty(_f.EventsOf[typeof(DocIndexTestCommand)]);
            // The document lies on medium 2; its original was a .pdf and its archived form is tif.
            Assert.Equal(new[] { "1|2|docCollection1|brev.pdf|.pdf|tif" }, Av.Column("SELECT dID || '|' || medieNumber || '|' || relativePath || '|' || originalFileName || '|' || originalExtension || '|' || archiveExtension FROM documents"));
        }

        [Fact]
        public void DocumentStepTestsTheDocumentsAndReportsTheirTypes()
        {
            Assert.Empty(_f.EventsOf[typeof(DocumentTestCommand)]);
            var report = Av.Column("SELECT errorText FROM TestLog WHERE testCode = 1 AND errorCode = @p0", (int)Error.Documents.DocumentInfo);
            // At least one report line must mention the single .pdf.
            Assert.Contains(report, r => r.Contains("1 fil(er) med original extension '.pdf'"));
            Assert.Empty(Av.Column("SELECT errorCode FROM TestLog WHERE testCode = 1 AND errorCode NOT IN (@p0, @p1)", (int)Error.Documents.DocumentInfo, (int)Error.Documents.Content_Pagecount_info));
        }
    }

    /// <summary>The branches the index steps rest on, each on its own AV.</summary>
    [Collection("Chain")]
    public class IndexStepBranchTests
    {
        [Fact]
        public void AnIndexFileThatBreaksItsSchemaIsItsOwnFinding()
        {
            var av = IndexAv.Make(a =>
            {
                string path = Path.Combine(a.Media(1), "Indices", "archiveIndex.xml");
                // Removing the systemName element makes archiveIndex.xml break its schema. The
                // file index is written after this edit, so the schema is the only fault.
                File.WriteAllText(path, File.ReadAllText(path).Replace("<systemName>Sagssystem</systemName>", ""));
            });
            IndexAv.RunFirstSteps(av);
            int before = av.EventIds().Count;
            av.Run(new ArchiveIndexTestCommand(av.Id, av.Settings));
            // Distinct folds repeated events, so the check is that 4.C.1_4 is the only kind
            // raised.
            Assert.Equal(new[] { "4.C.1_4" }, av.EventIds().Skip(before).Distinct());
        }

        [Fact]
        public void DeliveredSchemasNotApprovedLogTheirVersionFindingAndSkipTheIngest()
        {
            var av = IndexAv.Make();
            IndexAv.RunFirstSteps(av, approveSchemas: false);
            int before = av.EventIds().Count;
            av.Run(new TableIndexTestCommand(av.Id, av.Settings));
            av.Run(new ArchiveIndexTestCommand(av.Id, av.Settings));
            // The order is exact: the table index step runs first and logs 4.F_5, then the archive
            // index step logs 4.F_3.
            Assert.Equal(new[] { "4.F_5", "4.F_3" }, av.EventIds().Skip(before));
            // Neither step ingested anything.
            Assert.Empty(av.Query("SELECT * FROM tables"));
            Assert.Empty(av.Query("SELECT * FROM archiveIndex"));
        }

        [Fact]
        public void ColumnsThatSkipANumberAreReportedPerTable()
        {
            var av = IndexAv.Make(a =>
            {
                string path = Path.Combine(a.Media(1), "Indices", "tableIndex.xml");
                // Renaming c2 to c3 leaves column numbers 1 and 3 with a gap between them.
                File.WriteAllText(path, File.ReadAllText(path).Replace("<columnID>c2</columnID>", "<columnID>c3</columnID>"));
            });
            IndexAv.RunFirstSteps(av);
            int before = av.EventIds().Count;
            av.Run(new TableIndexTestCommand(av.Id, av.Settings));
            Assert.Equal(new[] { "6.C_4" }, av.EventIds().Skip(before));
            // Single demands exactly one 6.C_4 event, and its text must name the table Sager.
            Assert.Contains("Sager", av.Column("SELECT formattedText FROM logEvents WHERE eventTypeId = '6.C_4'").Single());
        }

        [Fact]
        public void ADocumentOfAWrongTypeOrWithoutItsTagsIsFound()
        {
            var av = IndexAv.Make(a =>
            {
                // The PDF bytes are saved under the .tif name, so the content does not match the
                // expected type.
                File.WriteAllText(Path.Combine(a.Media(2), "Documents", "docCollection1", "1", "1.tif"), "%PDF-1.4\n%EOF\n");
                // The context document gets DEFLATE compression and no resolution tags.
                IndexAv.WriteTiff(Path.Combine(a.Media(1), "ContextDocumentation", "docCollection1", "1", "1.tif"), Compression.DEFLATE, withResolution: false);
            });
            // This is set before the steps run, so the documentation test also checks compression.
            av.Settings.TestSettings.Documentation.Compression = true;
            IndexAv.RunFirstSteps(av);
            foreach (var cmd in new PrinoniaCommand[]
            {
                new Prinonia.Test.DocumentationIndexTestCommand(av.Id, av.Settings),
                new DocumentationTestCommand(av.Id, av.Settings),
                new DocIndexTestCommand(av.Id, av.Settings),
                new DocumentTestCommand(av.Id, av.Settings)
            })
                av.Run(cmd);
            // errorCode is read back as text through Column, so each value is parsed into an int.
            var codes = av.Column("SELECT errorCode FROM TestLog WHERE testCode = 1").Select(int.Parse).ToList();
            Assert.Contains((int)Error.Documents.FileType_illegal, codes);
            Assert.Contains((int)Error.Documents.Tag_missing, codes);
            Assert.Contains((int)Error.Documents.Compression_illegal, codes);
        }
    }
}
