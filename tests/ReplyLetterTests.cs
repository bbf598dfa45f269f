/*
 * Builds reply letters as .docx files through FluentODTCreator and reads them back with the Open
 * XML SDK to check the receivers, introduction, findings, sections, table layout and schema
 * validity. NewLetter gives each test the same head of the fluent chain. The static
 * GlobalSettings.ErrorsFound is set first because it decides whether a findings section appears.
 * Paragraphs and Rows flatten text for comparison, and SchemaErrors validates against the 2010
 * schema; each test writes into its own temporary folder, created in the constructor and removed
 * in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Validation;
using DocumentFormat.OpenXml.Wordprocessing;
using Global;
using Prinonia.Utilities.ODT;
using Prinonia.Utilities.ODT.Interfaces;
using Xunit;

namespace Prinonia.Tests
{
    /// <summary>
    /// The reply letter built through FluentODTCreator in the order DocWriter.GenerateODTNew chains it.
    /// </summary>
    public class ReplyLetterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "replyletter-" + Guid.NewGuid().ToString("N"));

        public ReplyLetterTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // Recursive, so the files a test saved are removed with the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The head of DocWriter.GenerateODTNew's chain, with the values its model would give.
        /// </summary>
        private static IODTCreatorAddText NewLetter()
        {
            var headerTable = new List<IList<string>>
            {
                new List<string> {"Til hvem", " ", " ", " ", " "},
                new List<string> {"Dato\r\n", "Journalnummer\r\n", "Telefon\r\n", "Vores reference\r\n", "Deres reference\r\n"}
            };
            // Stops before any Add_ section, so callers can append sections or save directly. The
            // last contact is null + ", " + null, which is just ", ".
            return FluentODTCreator.Create().Configure().UseEmbeddedTemplates().Add_HEADLINE(headerTable)
                .Set_AVID("AVID.SA.18005").Set_TELEFON("33 92 33 10")
                .Set_BRUGERNAVN("Tove Tester")
                .Set_JOURNALNUMMER("2026-004711").Set_FRIST()
                .Set_SYSTEMNAVN("Sagssystem Nord")
                .Set_MAIL("tt@archive.example").Set_DATO()
                .Set_AFLEVERENDEPART("Nordkommune" + ", " + "post@nordkommune.example")
                .Set_LEVERANDØR("Datahuset" + ", " + "info@datahuset.example")
                .Set_CONTACTPERSON1DELIVER("Anna Aflever" + ", " + "aa@nordkommune.example")
                .Set_CONTACTPERSON2DELIVER("Bent Aflever" + ", " + "ba@nordkommune.example")
                .Set_CONTACTPERSON1SUPPLIER("Carl Leverandør" + ", " + "cl@datahuset.example")
                .Set_CONTACTPERSON2SUPPLIER(null + ", " + null);
        }

        private static List<string> Paragraphs(Body body)
        {
            // A paragraph's text runs are joined with newlines. Only Body's direct Paragraph
            // children are taken, so text inside tables is left out.
            return body.Elements<Paragraph>().Select(p => string.Join("\n", p.Descendants<Text>().Select(t => t.Text))).ToList();
        }

        private static List<List<string>> Rows(Table table)
        {
            // One list per row and one string per cell, with the cell's text runs joined by
            // newlines.
            return table.Elements<TableRow>().Select(r => r.Elements<TableCell>().Select(c => string.Join("\n", c.Descendants<Text>().Select(t => t.Text))).ToList()).ToList();
        }

        /// <summary>Where the document breaks the schema of Word 2010, which knows the pictures' editId.</summary>
        private static IEnumerable<string> SchemaErrors(WordprocessingDocument doc)
        {
            // Each error as its XPath and description, so callers can filter errors by where they
            // occur.
            return new OpenXmlValidator(FileFormatVersions.Office2010).Validate(doc).Select(e => e.Path.XPath + ": " + e.Description);
        }

        [Fact]
        public void LetterHoldsReceiversIntroductionFindingsAndSections()
        {
            string path = Path.Combine(folder, "Svarskrivelse_AVID.SA.18005.docx");
            // A file already at the path is overwritten, because SaveToFile is given true.
            File.WriteAllText(path, "an earlier letter");
            GlobalSettings.ErrorsFound = new List<string> { "[4.C.1] Fejl i tableIndex.xml", "[5.A.2] Dokument mangler: 17" };

            NewLetter()
                .Add_KOLONNER_MED_MANGELFULDE_BESKRIVELSER(new List<IList<string>>
                {
                    new List<string> {"ID", "Navn", "Kolonnebeskrivelse"},
                    new List<string> {"table1.c2", "sagsnr", "nummer"},
                    new List<string> {"table3.c1", "kode", ""}
                })
                .Add_FORESPØRGSELNAVNE_SOM_VI_HAR_KOMMENTARER_TIL(new List<IList<string>>
                {
                    new List<string> {"Kommentar/spørgsmål"},
                    new List<string> {"AV_sager giver ingen rækker"}
                })
                .SaveToFile(path, true);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                Body body = doc.MainDocumentPart.Document.Body;
                var paragraphs = Paragraphs(body);
                var tables = body.Elements<Table>().Select(Rows).ToList();

                // Five Att lines for the five filled contacts; the second supplier contact, only
                // ", ", gives no line.
                Assert.Equal(new[]
                {
                    "Att: Nordkommune, post@nordkommune.example",
                    "Att: Anna Aflever, aa@nordkommune.example",
                    "Att: Bent Aflever, ba@nordkommune.example",
                    "Att: Datahuset, info@datahuset.example",
                    "Att: Carl Leverandør, cl@datahuset.example"
                }, paragraphs.Where(p => p.StartsWith("Att: ")));
                // Column 1 of the first table, read down its rows.
                Assert.Equal(new[] { "Journalnummer:", "2026-004711" }, tables[0].Select(row => row[1]));
                Assert.Contains("Nødvendige ændringer i jeres arkiveringsversion af Sagssystem Nord", paragraphs);
                string introduction = paragraphs.Single(p => p.StartsWith("Nu har jeg testet"));
                Assert.Contains("Sagssystem Nord, AVID.SA.18005.", introduction);
                Assert.Contains("telefon 33 92 33 10 eller på mail tt@archive.example", introduction);
                Assert.Contains("Tove Tester", introduction);
                // No placeholder brace is left in the introduction.
                Assert.DoesNotContain("{", introduction);

                // The findings of the test run: one line each in the red table under the summary heading.
                Assert.Contains("Forhold der skal rettes eller tages stilling til:", paragraphs);
                var findings = tables[1];
                Assert.Equal("Forhold listet fra Autotesten:", findings[0].Single());
                // Both findings share one cell, each followed by a newline.
                Assert.Equal("[4.C.1] Fejl i tableIndex.xml\n[5.A.2] Dokument mangler: 17\n", findings[1].Single());
                // Every run in the second table is red.
                Assert.All(body.Elements<Table>().ElementAt(1).Descendants<RunProperties>(), rp => Assert.Equal("FF0000", rp.Color.Val.Value));

                // The sections follow ReportEngine's order: the query comments before the columns.
                Assert.Contains("Kommentarer til SQL-forespørgsler", paragraphs);
                Assert.Equal("AV_sager giver ingen rækker", tables[2][1].Single());
                Assert.Contains("Kolonner med mangelfulde beskrivelser", paragraphs);
                Assert.Equal(new[] { "table1.c2", "sagsnr", "nummer" }, tables[3][1]);
                Assert.Equal(new[] { "table3.c1", "kode", "" }, tables[3][2]);
                // The header, findings, query comments and columns tables: four in all.
                Assert.Equal(4, tables.Count);
                // Only the heading row repeats on each page.
                Assert.Equal(new[] { true, false, false }, body.Elements<Table>().ElementAt(3).Elements<TableRow>().Select(r => r.Descendants<TableHeader>().Any(h => h.Val == null || h.Val == OnOffOnlyValues.On)));
                // The section properties stay after all the content, and the document keeps the schema's order.
                Assert.IsType<SectionProperties>(body.LastChild);
                Assert.Single(body.LastChild.Elements<TitlePage>());
                // Errors inside tables are excluded; everything else must pass.
                Assert.Empty(SchemaErrors(doc).Where(e => !e.Contains("w:tbl[")));

                // Three header parts but a single footer, which holds one image.
                Assert.Equal(3, doc.MainDocumentPart.HeaderParts.Count());
                Assert.Single(doc.MainDocumentPart.FooterParts.Single().ImageParts);
            }
        }

        [Fact]
        public void NoFindingsGiveNoFindingsSection()
        {
            string path = Path.Combine(folder, "Svarskrivelse_AVID.SA.18006.docx");
            // Null and empty entries are skipped, so they count as no findings.
            GlobalSettings.ErrorsFound = new List<string> { null, "" };

            // With only null and empty findings, the body holds just the header table.
            NewLetter().SaveToFile(path, true);

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                Body body = doc.MainDocumentPart.Document.Body;
                var paragraphs = Paragraphs(body);
                Assert.DoesNotContain("Forhold der skal rettes eller tages stilling til:", paragraphs);
                Assert.Single(body.Elements<Table>());
                Assert.Contains(paragraphs, p => p.StartsWith("Nu har jeg testet"));
            }
        }

        [Fact]
        public void ADocumentMadeAgainOverAnEarlierOneHoldsTwoBulletLists()
        {
            string path = Path.Combine(folder, "lists.docx");
            // The second DocxOperator is built on the same path, so the lists go into a document
            // made over the earlier one.
            new DocxOperator(path).SaveDocument();

            var docx = new DocxOperator(path);
            docx.AddList(new[] { "første", "anden" });
            docx.AddList(new[] { "tredje" });
            docx.SaveDocument();

            using (var doc = WordprocessingDocument.Open(path, false))
            {
                Assert.Empty(SchemaErrors(doc));
                var numbering = doc.MainDocumentPart.NumberingDefinitionsPart.Numbering;
                var bullets = doc.MainDocumentPart.Document.Body.Descendants<NumberingProperties>().ToList();
                // Lists of two items and of one item give three numbered paragraphs.
                Assert.Equal(3, bullets.Count);
                Assert.All(bullets, b =>
                {
                    // Each bullet's numbering id must resolve to exactly one instance, that
                    // instance to exactly one AbstractNum, and its level to a defined Level.
                    var instance = numbering.Elements<NumberingInstance>().Single(n => n.NumberID.Value == b.NumberingId.Val.Value);
                    var abstractNum = numbering.Elements<AbstractNum>().Single(a => a.AbstractNumberId.Value == instance.AbstractNumId.Val.Value);
                    Assert.Contains(abstractNum.Elements<Level>(), l => l.LevelIndex.Value == b.NumberingLevelReference.Val.Value);
                });
            }
        }

        [Fact]
        public void ASaveThatCannotWriteItsFileThrows()
        {
            // Reset so that findings set by another test do not enter this letter.
            GlobalSettings.ErrorsFound = new List<string>();
            string path = Path.Combine(folder, "findesikke", "letter.docx");
            // The folder does not exist; ThrowsAny also accepts IOException subtypes such as
            // DirectoryNotFoundException.
            Assert.ThrowsAny<IOException>(() => NewLetter().SaveToFile(path, true));
        }

        [Fact]
        public void UnknownPlaceholderAndExistingFileWithoutOverwriteGiveTheirErrors()
        {
            GlobalSettings.ErrorsFound = new List<string>();

            // A headline text without {systemnavn}: replacing it is refused.
            string path = Path.Combine(folder, "placeholder.docx");
            var letter = NewLetter();
            // The HEADLINE template is swapped after the chain set the system name, and the save
            // refuses the {systemnavn} replacement.
            Templates.ParagraphDictionary[PlaceholderTags.HEADLINE] = new Template(new[] { "Nødvendige ændringer", "" });
            var unknown = Assert.Throws<ReplacementHolderNotFoundException>(() => letter.SaveToFile(path, true));
            Assert.Equal("Placeholder '{systemnavn}' not allowed", unknown.Message);

            // An existing file is kept when overwrite is not given.
            path = Path.Combine(folder, "existing.docx");
            File.WriteAllText(path, "an earlier letter");
            // No overwrite argument: the existing file is kept, and the exception message names
            // its path.
            var exists = Assert.Throws<FileAllreadyExistsException>(() => NewLetter().SaveToFile(path));
            Assert.Equal("File '" + path + "' already exists", exists.Message);
            Assert.Equal("an earlier letter", File.ReadAllText(path));
        }
    }
}
