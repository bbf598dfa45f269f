/*
 * Writes a Word document into a new package. The constructor creates the main part and a settings
 * part that turns on separate even-page headers. It also creates a body that ends in
 * SectionProperties, then attaches logo headers for the first, even and default pages and an
 * address footer for the first page only. The public Add methods build paragraphs, bulleted lists,
 * tables, page breaks and inline pictures, and insert each one just before the body's last
 * SectionProperties, so content appears in call order. Text passed to them is split on line
 * endings into Text elements separated by Break elements. SaveDocument closes the document and
 * comes after every Add call.
 */
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System;
using log4net;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using wp = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using DocumentFormat.OpenXml.Wordprocessing;
using A = DocumentFormat.OpenXml.Drawing;
using DW = DocumentFormat.OpenXml.Drawing.Wordprocessing;
using PIC = DocumentFormat.OpenXml.Drawing.Pictures;
using System.Collections.Generic;
using Prinonia.Utilities;

namespace Prinonia.Utilities.ODT
{
    /// <summary>
    /// Builds one .docx at the path given to the constructor. Each Add method appends to the body,
    /// in call order, ahead of the body's SectionProperties, which must stay its last child.
    /// </summary>
    public class DocxOperator
    {
        /// <summary>
        /// Logger named after this class, shared by all instances.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        public DocxOperator(string documentPath)
        {
            // The package stays open for the whole life of this object. Changes are written out
            // when SaveDocument closes it. A file already at the path is replaced.
            Document = WordprocessingDocument.Create(Package.Open(documentPath, FileMode.Create), WordprocessingDocumentType.Document);
            // AddParts must run first: it creates the main part and the body's SectionProperties,
            // which the header and footer step reads and adds references to.
            AddParts(Document);
            CreateOrReplaceHeaderAndFooter(Document);
        }

        /// <summary>
        /// The open package that every Add method writes into. It is also reachable by callers for
        /// changes this class does not cover.
        /// </summary>
        public WordprocessingDocument Document { get; }

        /// <summary>
        /// Appends a paragraph with one bold run. The RunProperties are appended before any text
        /// because run properties must be the run's first child. A null text still adds a
        /// paragraph, holding a bold run with no text in it.
        /// </summary>
        public void AddBoldParagraph(string text)
        {
            var paragraph = new Paragraph();
            var run = new Run();
            var runProperties = new RunProperties { Bold = new Bold() };
            run.Append(runProperties);
            if (text != null)
            {
                ParseTextForLineBreaks(run, text);
            }
            paragraph.Append(run);
            // Last() finds the SectionProperties the constructor guarantees. Inserting before it
            // keeps that element as the body's final child. With no SectionProperties, Last()
            // would throw InvalidOperationException.
            Document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last().InsertBeforeSelf(paragraph);
        }

        /// <summary>
        /// Appends a centred paragraph. Its properties go in before the run because paragraph
        /// properties must come first inside a paragraph.
        /// </summary>
        public void AddCenterParagraph(string text)
        {
            var paragraph = new Paragraph();
            var paragraphProperties = new ParagraphProperties();
            paragraphProperties.Justification = new Justification() { Val = JustificationValues.Center };
            paragraph.Append(paragraphProperties);
            var run = new Run();
            ParseTextForLineBreaks(run, text);
            paragraph.Append(run);
            Document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last().InsertBeforeSelf(paragraph);
        }

        /// <summary>
        /// Appends a paragraph holding one inline picture drawn from the image part with the given
        /// relationship id. The size is fixed at 990000 by 792000 EMU, whatever the picture's own
        /// size, and Stretch with FillRectangle scales the image to fill that frame.
        /// </summary>
        private void AddImageToody(string relationshipId)
        {
            var element =
             new Paragraph(new Run(
            new Drawing(
                new wp.Inline(
                    new wp.Extent() { Cx = 990000L, Cy = 792000L },
                    new wp.EffectExtent()
                    {
                        LeftEdge = 0L,
                        TopEdge = 0L,
                        RightEdge = 0L,
                        BottomEdge = 0L
                    },
                    new wp.DocProperties()
                    {
                        Id = (UInt32Value)1U,
                        Name = "Picture 1"
                    },
                    new wp.NonVisualGraphicFrameDrawingProperties(
                       new DocumentFormat.OpenXml.Drawing.GraphicFrameLocks() { NoChangeAspect = true }),
                    new A.Graphic(
                       new A.GraphicData(
                        new PIC.Picture(
                           new PIC.NonVisualPictureProperties(
                               new PIC.NonVisualDrawingProperties()
                               {
                                   Id = (UInt32Value)0U,
                                   Name = "New Bitmap Image.jpg"
                               },
                               new PIC.NonVisualPictureDrawingProperties()),
                           new PIC.BlipFill(
                               new A.Blip(new A.BlipExtensionList(new A.BlipExtension()
                               {
                                   Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}"
                               })){ Embed = relationshipId,
                                   CompressionState = A.BlipCompressionValues.Print
                               },
                               new A.Stretch(new A.FillRectangle())),
                           new PIC.ShapeProperties(
                               new A.Transform2D(
                                   new A.Offset() { X = 0L, Y = 0L },
                                   new A.Extents() { Cx = 990000L, Cy = 792000L }),
                               new A.PresetGeometry(
                                   new A.AdjustValueList()
                               )
                               { Preset = A.ShapeTypeValues.Rectangle }))
                       )
                       { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" })
                )
                { DistanceFromTop = (UInt32Value)0U,
                  DistanceFromBottom = (UInt32Value)0U,
                  DistanceFromLeft = (UInt32Value)0U,
                  DistanceFromRight = (UInt32Value)0U,
                  EditId = "50D07946"
                })
                )
                );

               // Like the other Add methods, the picture goes just before the last
               // SectionProperties, so it follows whatever was added earlier.
               var body =  Document.MainDocumentPart.Document.Body;
               body.Elements<SectionProperties>().Last().InsertBeforeSelf(element);

        }

        /// <summary>
        /// Fills one table row with a cell per string in list, so rows can have different cell
        /// counts. Argument i is the row's index in the table and decides whether header formatting
        /// applies. Because the colour defaults inside InitializeDefaultColor, a caller's Color
        /// whose Val is null is given Val "000000" here.
        /// </summary>
        private static void AddingCellsToRow(bool IsHeader, IList<string> list, int i, TableRow tableRow, Color textColor = null)
        {
            textColor = InitializeDefaultColor(textColor);
            // These properties are appended only when IsHeader is true, and then to every row
            // passed in. TableHeader, on for row 0 alone, repeats that row at the top of each page
            // the table spans, and CantSplit keeps a row on one page.
            TableRowProperties tableRowProperties = new TableRowProperties(
                    new CantSplit() { Val = OnOffOnlyValues.On },
                    new TableHeader() { Val = i == 0 ? OnOffOnlyValues.On : OnOffOnlyValues.Off });
            // Row properties must be the row's first child, so they are appended before any cell.
            if (IsHeader)
            {
                tableRow.AppendChild(tableRowProperties);
            }

            foreach (string item in list)
            {
                TableCell tableCell;
                // Only row 0 of a table with a header is bold and centred. All other cells get 10
                // pt text. Every cell gets its own copy of the text colour.
                if (IsHeader && i == 0)
                {
                    // Each cell clones the colour, because one Open XML element can have only one
                    // parent.
                    RunProperties runProperties = new RunProperties { Bold = new Bold(), Color = (Color)textColor.CloneNode(true) };
                    ParagraphProperties paragraphProperties = new ParagraphProperties()
                    {
                        Justification = new Justification() { Val = JustificationValues.Center }
                    };
                    tableCell = MakeCell(MakeParagraph(item, paragraphProperties, runProperties));
                }
                else
                {
                    RunProperties runProperties = new RunProperties { Color = (Color)textColor.CloneNode(true) };
                    // Non-header text is 10 pt, stored as the half-point value "20".
                    runProperties = MakeSizeProperties(runProperties, 10);
                    tableCell = MakeCell(MakeParagraph(item, null, runProperties));
                }

                // A row with an empty list gets no cells.
                tableRow.Append(tableCell);
            }
        }

        /// <summary>
        /// Appends one bulleted paragraph per string in texts, each at level 0 of numbering
        /// instance 1. The optional color parameter is not applied to any run here.
        /// </summary>
        public void AddList(IEnumerable<string> texts, Color color = null)
        {
            // A later list reuses the numbering part of the first one.
            NumberingDefinitionsPart numberingPart = Document.MainDocumentPart.NumberingDefinitionsPart ?? Document.MainDocumentPart.AddNewPart<NumberingDefinitionsPart>("someUniqueIdHere");
            // The whole numbering part is overwritten on every call with the same single bullet
            // definition, so each list refers to NumberID 1 and its AbstractNum 1.
            new Numbering(
                new AbstractNum(
                    new Level(
                        new NumberingFormat() { Val = NumberFormatValues.Bullet },
                        new LevelText() { Val = "·" }
                    )
                    { LevelIndex = 0 })
                { AbstractNumberId = 1 },
                new NumberingInstance(
                    new AbstractNumId() { Val = 1 })
                { NumberID = 1 }
            ).Save(numberingPart);
            SpacingBetweenLines spacingBetweenLines = new SpacingBetweenLines
            {
                After = "0"
            };
            // Measured in twentieths of a point: Left 720 puts the text half an inch in, and
            // Hanging 360 pulls the bullet a quarter inch back, into that margin.
            Indentation indentation = new Indentation()
            {
                Left = "720",

                Hanging = "360"
            };
            // This template holds the numbering reference, zero spacing after each item and the
            // indent. Each list paragraph gets its own copy of it.
            ParagraphProperties paragraphProperties = new ParagraphProperties(
                new NumberingProperties(
                new NumberingLevelReference() { Val = 0 },
                new NumberingId()
                {
                    Val = 1
                }),
                spacingBetweenLines,
                indentation)
            {
                ParagraphStyleId = new ParagraphStyleId { Val = "ListParagraph" }
            };

            foreach (var text in texts)
            {
                var paragraph = new Paragraph();
                // A fresh copy is built from OuterXml for each paragraph, since the same
                // ParagraphProperties element cannot be attached to more than one paragraph.
                paragraph.ParagraphProperties = new ParagraphProperties(paragraphProperties.OuterXml);
                var run = new Run();
                paragraph.AppendChild(run);
                ParseTextForLineBreaks(run, text);
                // Each item is inserted as soon as it is built, so items keep the enumeration
                // order of texts.
                Document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last().InsertBeforeSelf(paragraph);
            }
        }

        /// <summary>
        /// Appends a paragraph whose only content is a page break, so whatever is added next starts
        /// on a new page.
        /// </summary>
        public void AddPageBreak()
        {
            var body = Document.MainDocumentPart.Document.Body;

            var paragraph = new Paragraph(
                                    new Run(
                                        new Break() { Type = BreakValues.Page }));

            body.Elements<SectionProperties>().Last().InsertBeforeSelf(paragraph);
        }

        /// <summary>
        /// Appends a plain paragraph. A null text yields a paragraph with an empty run, because
        /// ParseTextForLineBreaks adds nothing for null.
        /// </summary>
        public void AddParagraph(string text)
        {
            var run = new Run();

            ParseTextForLineBreaks(run, text);

            var paragraph = new Paragraph();

            paragraph.AppendChild(run);

            Document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last().InsertBeforeSelf(paragraph);
        }

        /// <summary>
        /// Appends a right-aligned paragraph, built the same way as AddCenterParagraph but with
        /// Right justification.
        /// </summary>
        public void AddParagraphRight(string text)
        {
            var paragraph = new Paragraph();
            var paragraphProperties = new ParagraphProperties
            {
                Justification = new Justification() { Val = JustificationValues.Right }
            };
            paragraph.Append(paragraphProperties);
            var run = new Run();
            ParseTextForLineBreaks(run, text);
            paragraph.Append(run);

            Document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last().InsertBeforeSelf(paragraph);
        }

        /// <summary>
        /// Produces exactly the same output as AddParagraph.
        /// </summary>
        public void AddParagraphSimple(string text)
        {
            AddParagraph(text);
        }

        /// <summary>
        /// Creates the main document part with an empty body that ends in SectionProperties, then
        /// the settings part. Every Add method relies on that SectionProperties being present.
        /// </summary>
        private void AddParts(WordprocessingDocument parent)
        {
            MainDocumentPart mainDocPart = parent.AddMainDocumentPart(); //create word document
            
            // The Document must be saved into the main part before CreateOrReplaceHeaderAndFooter
            // reads mainDocPart.Document.Body.
            Document document = GenerateMainDocumentPart();
            
            document.Save(mainDocPart);

            DocumentSettingsPart settingsPart = mainDocPart.AddNewPart<DocumentSettingsPart>("rId1"); //settings are needed to use different headers for even and odd pages
            Settings settings = GenerateDocumentSettingsPart();
            settings.Save(settingsPart);
        }

        /// <summary>
        /// Adds a bordered table. With HaveHeader true, row 0 becomes a bold, centred header row
        /// that repeats on each page.
        /// </summary>
        public void AddTable(IList<IList<string>> textList, bool HaveHeader)
        {
            // This call resolves to the two-argument MakeTable overload, which forwards single
            // borders and a null colour, so text defaults to black.
            MakeTable(textList, HaveHeader);
        }

        /// <summary>
        /// Adds a table with BorderValues.None on all six edges, so only the cell text shows.
        /// textColor is applied to every cell, and black is used when it is null or has no Val.
        /// </summary>
        public void AddTransparentTable(IList<IList<string>> textList, bool HaveHeader, Color textColor = null)
        {
            MakeTable(textList, HaveHeader, BorderValues.None, textColor);
        }

        /// <summary>
        /// Replaces any header and footer parts with new ones. Three header parts each embed their
        /// own copy of the logo, and one footer part embeds the address image. The section needs
        /// both TitlePage and the EvenAndOddHeaders setting for the first and even header types to
        /// be used.
        /// </summary>
        private void CreateOrReplaceHeaderAndFooter(WordprocessingDocument document)
        {
            MainDocumentPart mainDocPart = document.MainDocumentPart;
            mainDocPart.DeleteParts(mainDocPart.HeaderParts);  //delete previous header and footer (if any)
            mainDocPart.DeleteParts(mainDocPart.FooterParts);
            // The main part's Document is read here, so the body must already exist. That is why
            // the constructor calls AddParts first.
            var sectionProperties = mainDocPart.Document.Body.Elements<SectionProperties>().LastOrDefault();   //add new SectionProperties (if not exist)
            if (sectionProperties == null)
            {
                sectionProperties = new SectionProperties();
                mainDocPart.Document.Body.Append(sectionProperties);
            }
            // Each call adds a new header part with its own image part and returns a reference
            // carrying that part's relationship id. Only the first page gets a footer; other pages
            // have none.
            var referenceHeaderId = MakeHeaderRefWithPicture(mainDocPart, ImageEnum.Logo, HeaderFooterValues.First);  //save reference header and footer id (for relation)
            var referenceEvenHeaderId = MakeHeaderRefWithPicture(mainDocPart, ImageEnum.Logo, HeaderFooterValues.Even);
            var referenceId = MakeHeaderRefWithPicture(mainDocPart, ImageEnum.Logo, HeaderFooterValues.Default);
            var referenceFooterId = MakeFooterRefWithPicture(mainDocPart, ImageEnum.AdressInfo, HeaderFooterValues.First);
         
            // Old references are dropped before the new ones are put first in the section, where
            // the schema wants them, so the section never points at the header and footer parts
            // deleted above.
            sectionProperties.RemoveAllChildren<HeaderReference>();
            sectionProperties.RemoveAllChildren<FooterReference>();      
            // GenerateMainDocumentPart already adds a TitlePage, so this check keeps a second one
            // from being appended.
            if (sectionProperties.GetFirstChild<TitlePage>() == null)
                sectionProperties.AppendChild(new TitlePage());  //is needed for treating first page in different way
    
            // Each PrependChild puts its element at the front, so prepending in this order leaves
            // the section starting first header, default header, even header, then footer.
            sectionProperties.PrependChild(referenceFooterId);  //relate header and footer to selected pages
            sectionProperties.PrependChild(referenceEvenHeaderId);
            sectionProperties.PrependChild(referenceId);
            sectionProperties.PrependChild(referenceHeaderId);
        }

        /// <summary>
        /// Multiplies intImageHeight by 9525, rounds, writes the result to iWidth and returns 9525.
        /// For example, 2.0 gives iWidth 19050.
        /// </summary>
        static int EmuPerInch(float intImageHeight, out int iWidth)
        {
            int nEmuPerInch = 9525;
            iWidth = (int)Math.Round((decimal)intImageHeight * nEmuPerInch);
            return nEmuPerInch;
        }

        /// <summary>
        /// EvenAndOddHeaders makes Word use the header of type Even on even pages and Default on
        /// odd ones.
        /// </summary>
        private static Settings GenerateDocumentSettingsPart()
        {
            return new Settings(new EvenAndOddHeaders());
        }

        /// <summary>
        /// Margins are in twentieths of a point. 1440 is one inch on each side, and the header and
        /// footer sit 720, half an inch, from the page edge. TitlePage lets the first page use its
        /// own header and footer.
        /// </summary>
        private static Document GenerateMainDocumentPart()
        {
            return new Document(new Body(new SectionProperties(
                new PageMargin()
                {
                    Top = 1440, //twentieths of a point
                    Right = (UInt32Value)1440U,
                    Bottom = 1440,
                    Left = (UInt32Value)1440U,
                    Header = (UInt32Value)720U,
                    Footer = (UInt32Value)720U,
                    Gutter = (UInt32Value)0U
                },
                new TitlePage())));
        }

        /// <summary>
        /// Wraps the image drawing in a centred paragraph, which becomes the footer's only content.
        /// </summary>
        private static Footer GeneratePicFooter(string relationshipId, int intImageHeight, int intImageWidth)
        {
            var element = MakeImageElement(relationshipId, intImageHeight, intImageWidth);

            var footer = new Footer();
            Paragraph paragraph = new Paragraph();
            MakeParagraphCentered(paragraph);
            Run run = new Run();
            run.Append(element);
            paragraph.Append(run);
            footer.Append(paragraph);

            return footer;
        }

        /// <summary>
        /// Builds a header of a centred paragraph with the image, followed by an empty paragraph
        /// that sits between the logo and the page text.
        /// </summary>
        private static Header GeneratePicHeader(string relationshipId, int intImageHeight, int intImageWidth)
        {
            var element = MakeImageElement(relationshipId, intImageHeight, intImageWidth);

            var header = new Header();
            
            Paragraph paragraph = new Paragraph();
            MakeParagraphCentered(paragraph);
            Run run = new Run();
            run.Append(element);
            paragraph.Append(run);
            header.Append(paragraph);
            
            header.Append(MakeParagraph(string.Empty));

            return header;
        }

        /// <summary>
        /// Reads the image's pixel size with System.Drawing and converts each side to a drawing
        /// size: pixels times 9525, then integer division by 5. A 500-pixel-wide image gives 500 ×
        /// 9525 = 4762500, then 952500. The stream is read from its current position and is left
        /// open.
        /// </summary>
        private static void GetImageDimensionsInEMU(Stream imageStream, out int imageHeight, out int imageWidth)
        {
            //set default values
            int width = 0;
            int height = 0;

            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(imageStream))
            {
                width = image.Width;
                height = image.Height;
            }

            // Math.Round has no effect on the decimal product of two whole numbers; the division
            // by 5 is integer division, so any remainder is dropped.
            imageWidth = ((int)Math.Round(width * (decimal)9525) / 5);
            imageHeight = ((int)Math.Round(height * (decimal)9525) / 5);
        }

        /// <summary>
        /// Maps an ImageEnum value to a PNG embedded in this assembly. Names are built as
        /// "Prinonia.Utilities.ODT.Images." plus the file name, so the resource must be embedded
        /// under exactly that path.
        /// </summary>
        private Stream GetImageResourceAsStream(ImageEnum theImage)
        {
            string stringImage = string.Empty;
            switch (theImage)
            {
                case ImageEnum.Logo:
                    stringImage = "Logo_Header.png";
                    break;
                case ImageEnum.AdressInfo:
                    stringImage = "AdressInfo_Footer.png";
                    break;
                // Any other enum value throws here, before any resource lookup.
                default:
                    throw new ArgumentOutOfRangeException(nameof(theImage), theImage, null);
            }
            
            // Each call returns a new stream, which the caller is responsible for.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Prinonia.Utilities.ODT.Images." + stringImage);
            if (stream != null)
            {
                return stream;
            }
            else { throw new System.Resources.MissingManifestResourceException(); }
        }
        /// <summary>
        /// Looks up id in Templates.ParagraphDictionary and returns the entry's ToString().
        /// </summary>
        public string GetNormalTemplate(PlaceholderTags id)
        {
            return Templates.ParagraphDictionary[id].ToString();
        }

        /// <summary>
        /// Registers url as an external hyperlink relationship on mainPart and returns a Hyperlink
        /// element that points at it. The caller still has to place the element in a paragraph. new
        /// Uri throws UriFormatException for a relative or malformed string.
        /// </summary>
        private static Hyperlink HyperLinkManager(string url, string text, MainDocumentPart mainPart)
        {
            string relationshipID = mainPart.AddHyperlinkRelationship(new Uri(url), true).Id;
            return new Hyperlink
                (new ProofError
                    { Type = ProofingErrorValues.GrammarStart },
                new Run
                (new RunProperties
                    (new RunStyle
                        { Val = "Hyperlink" },
                    new Color
                        { ThemeColor = ThemeColorValues.Hyperlink }),
                new Text(text)
                    { Space = SpaceProcessingModeValues.Preserve }))
            { History = OnOffValue.FromBoolean(true),
                Id = relationshipID };
        }

        /// <summary>
        /// Returns a usable colour. A null argument becomes a new Color, and a Color without Val
        /// gets "000000", a black RGB hex value. A Color passed in is changed in place, not copied.
        /// </summary>
        private static Color InitializeDefaultColor(Color textColor)
        {
            if (textColor == null)
            {
                textColor = new Color();
            }

            if (textColor.Val == null)
            {
                textColor.Val = "000000";

            }

            return textColor;
        }
        /// <summary>
        /// Embeds the PNG file at fileNameForPicture as a new image part of the main part and
        /// appends it as a fixed-size inline picture. The document argument is not read.
        /// FileMode.Open throws if the file does not exist.
        /// </summary>
        public void InsertAPicture(string document, string fileNameForPicture)
        {
            MainDocumentPart mainPart = Document.MainDocumentPart;
            ImagePart imagePart = mainPart.AddImagePart(ImagePartType.Png);
            using (FileStream stream = new FileStream(fileNameForPicture, FileMode.Open))
            {
                imagePart.FeedData(stream);
            }
            // The relationship id comes from the main part, which is also where the picture's
            // paragraph lives, so the Blip's Embed resolves to this image part.
            AddImageToody(mainPart.GetIdOfPart(imagePart));
        }

        /// <summary>
        /// A cell must hold at least one block element, so every cell gets exactly one paragraph.
        /// Its width is automatic and sized by content, inside a table set to full page width.
        /// </summary>
        private static TableCell MakeCell(Paragraph aParagraph)
        {
            TableCell tableCell = new TableCell();
            tableCell.AppendChild(new TableCellProperties(new TableCellWidth { Type = TableWidthUnitValues.Auto }));
            tableCell.Append(aParagraph);
            return tableCell;
        }

        /// <summary>
        /// Adds color to runProperties and returns the same object. With a null color it returns
        /// null and leaves runProperties unchanged.
        /// </summary>
        private static RunProperties MakeColorProperties(RunProperties runProperties, Color color)
        {
            if (color == null)
            { return null; }
            runProperties.AppendChild(color);
            return runProperties;
        }

        /// <summary>
        /// Footer counterpart of MakeHeaderRefWithPicture, following the same steps with a
        /// FooterPart and a footer.
        /// </summary>
        private FooterReference MakeFooterRefWithPicture(MainDocumentPart mainDocPart, ImageEnum imageToLoad, HeaderFooterValues @default)
        {
            var footerPart = mainDocPart.AddNewPart<FooterPart>();
            var imagePart = footerPart.AddImagePart(ImagePartType.Png);
            string imagePartId = footerPart.GetIdOfPart(imagePart);
            int intImageHeight, intImageWidth;
            // The first stream is used only to measure the image.
            GetImageDimensionsInEMU((GetImageResourceAsStream(imageToLoad)), out intImageHeight, out intImageWidth);
            // A second, fresh stream feeds the image part, so the data is copied from the start of
            // the resource rather than from wherever the size read left the first stream.
            imagePart.FeedData(GetImageResourceAsStream(imageToLoad));
            // The footer's id is relative to the main part, which is where the section's
            // FooterReference is resolved. imagePartId is relative to the footer part, which is
            // where its Blip is resolved.
            string footerReferenceId = mainDocPart.GetIdOfPart(footerPart);

            var footerReference = new FooterReference
            {
                Id = footerReferenceId,
                Type = @default
            };

            footerPart.Footer = GeneratePicFooter(imagePartId, intImageHeight, intImageWidth);
            footerPart.Footer.Save();
            return footerReference;
        }

        /// <summary>
        /// Creates a header part holding its own copy of the chosen image. It sizes the picture
        /// from the image's pixels, saves the header XML into the part, and returns a reference of
        /// the given type for the section to use.
        /// </summary>
        private HeaderReference MakeHeaderRefWithPicture(MainDocumentPart mainDocPart, ImageEnum imageToLoad, HeaderFooterValues headerFooterValues)
        {
            var headerPart = mainDocPart.AddNewPart<HeaderPart>();
            var imagePart = headerPart.AddImagePart(ImagePartType.Png);
            string imagePartId = headerPart.GetIdOfPart(imagePart);
            int intImageHeight, intImageWidth;
            GetImageDimensionsInEMU((GetImageResourceAsStream(imageToLoad)), out intImageHeight, out intImageWidth);
            imagePart.FeedData(GetImageResourceAsStream(imageToLoad));
            string headerReferenceId = mainDocPart.GetIdOfPart(headerPart);

            var headerReference = new HeaderReference
            {
                Id = headerReferenceId,
                Type = headerFooterValues
            };

            // The header is built after the image part exists, because its Blip needs imagePartId.
            headerPart.Header = GeneratePicHeader(imagePartId, intImageHeight, intImageWidth);
            headerPart.Header.Save();
            return headerReference;
        }

        /// <summary>
        /// Builds an inline drawing of the image with the given relationship id. The same width and
        /// height go into both Extent and the shape's Extents, so the frame and the picture agree
        /// in size.
        /// </summary>
        private static Drawing MakeImageElement(string relationshipId, int intImageHeight, int intImageWidth)
        {
            return new Drawing(
                new DW.Inline(
                    new DW.Extent() { Cx = intImageWidth, Cy = intImageHeight },
                    new DW.EffectExtent() { LeftEdge = 0L, TopEdge = 0L, RightEdge = 0L, BottomEdge = 0L },
                    new DW.DocProperties() { Id = (UInt32Value)1U, Name = "Company Logo" },
                    new DW.NonVisualGraphicFrameDrawingProperties(new A.GraphicFrameLocks() { NoChangeAspect = true }),
                    new A.Graphic(
                        new A.GraphicData(
                            new PIC.Picture(
                                new PIC.NonVisualPictureProperties(
                                    new PIC.NonVisualDrawingProperties() { Id = (UInt32Value)0U, Name = "logo.png" },
                                    new PIC.NonVisualPictureDrawingProperties()),
                                new PIC.BlipFill(
                                    new A.Blip(new A.BlipExtensionList(new A.BlipExtension() { Uri = "{28A0092B-C50C-407E-A947-70E740481C1C}" }))
                                    { Embed = relationshipId, CompressionState = A.BlipCompressionValues.Print },
                                    new A.Stretch(new A.FillRectangle())),
                                new PIC.ShapeProperties(new A.Transform2D(new A.Offset() { X = 0L, Y = 0L },
                                    new A.Extents() { Cx = intImageWidth, Cy = intImageHeight }),
                                    new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle }))) { Uri = "http://schemas.openxmlformats.org/drawingml/2006/picture" }))
                {
                    // Zero distances leave no extra space between the inline picture and the text
                    // around it.
                    DistanceFromTop = (UInt32Value)0U,
                    DistanceFromBottom = (UInt32Value)0U,
                    DistanceFromLeft = (UInt32Value)0U,
                    DistanceFromRight = (UInt32Value)0U,
                    EditId = "50D07946"
                });
        }

        /// <summary>
        /// Builds a paragraph with optional paragraph and run properties. Each one is added ahead
        /// of the content, as the schema requires. A given properties object is attached directly,
        /// so it must not already belong to another element.
        /// </summary>
        private static Paragraph MakeParagraph(string text, ParagraphProperties properties = null, RunProperties runProperties = null)
        {
            var paragraph = new Paragraph();
            if (properties != null)
            {
                paragraph.Append(properties);
            }
            var run = new Run();
            if (runProperties != null)
            {
                run.Append(runProperties);
            }

            ParseTextForLineBreaks(run, text);

            paragraph.Append(run);
            return paragraph;
        }

        /// <summary>
        /// Appends centre justification as paragraph properties. Call it before adding runs so the
        /// properties stay the paragraph's first child.
        /// </summary>
        private static void MakeParagraphCentered(Paragraph paragraph)
        {
            var properties = new ParagraphProperties { Justification = new Justification() { Val = JustificationValues.Center } };
            paragraph.Append(properties);
        }

        /// <summary>
        /// FontSize is stored in half-points, so the default 11 becomes "22" and 10 becomes "20".
        /// runProperties is changed and returned.
        /// </summary>
        private static RunProperties MakeSizeProperties(RunProperties runProperties, int fontSize = 11)
        {
            var fontSizeElement = new FontSize { Val = new StringValue((fontSize * 2).ToString()) };
            runProperties.AppendChild(fontSizeElement);
            return runProperties;
        }

        /// <summary>
        /// Builds a table with single borders and black text.
        /// </summary>
        public void MakeTable(IList<IList<string>> dataList, bool IsHeader = false)
        {
            var selectedBorder = BorderValues.Single;
            MakeTable(dataList, IsHeader, selectedBorder, null);
        }

        /// <summary>
        /// Builds the table row by row in list order, passing each row's index so only row 0 can
        /// take header formatting, then inserts it before the last SectionProperties. An empty
        /// listsOfData gives a table with properties and no rows.
        /// </summary>
        public void MakeTable(IList<IList<string>> listsOfData, bool IsHeader = false, BorderValues selectedBorder = BorderValues.Single, Color textColor = null)
        {
            var table = new Table();
            MakeTableBorders(table, selectedBorder);
            for (int i = 0; i < listsOfData.Count; i++)
            {
                var theList = listsOfData[i];
                var tableRow = new TableRow();
                AddingCellsToRow(IsHeader, theList, i, tableRow, textColor);
                table.Append(tableRow);
            }
            Document.MainDocumentPart.Document.Body.Elements<SectionProperties>().Last().InsertBeforeSelf(table);
        }

        /// <summary>
        /// Applies the same border style to all four outer edges and both inner grids. Size 1 is in
        /// eighths of a point. The table width of 5000 in Pct units, fiftieths of a percent, is the
        /// full width between margins.
        /// </summary>
        private void MakeTableBorders(Table currentTable, BorderValues selectedBorder = BorderValues.Single)
        {
            currentTable.AppendChild(
                new TableProperties(
                    new TableBorders(
                        new TopBorder { Val = new EnumValue<BorderValues>(selectedBorder), Size = 1 },
                        new BottomBorder { Val = new EnumValue<BorderValues>(selectedBorder), Size = 1 },
                        new LeftBorder { Val = new EnumValue<BorderValues>(selectedBorder), Size = 1 },
                        new RightBorder { Val = new EnumValue<BorderValues>(selectedBorder), Size = 1 },
                        new InsideHorizontalBorder { Val = new EnumValue<BorderValues>(selectedBorder), Size = 1 },
                        new InsideVerticalBorder { Val = new EnumValue<BorderValues>(selectedBorder), Size = 1 }))
                {
                    TableWidth = new TableWidth { Width = "5000", Type = TableWidthUnitValues.Pct }
                });
        }

        /// <summary>
        /// Splits text on line endings and appends one Text per line, with a Break before every
        /// line but the first. "a\r\nb" gives Text "a", Break, Text "b". StringSplitOptions.None
        /// keeps empty lines, so "a\n\nb" yields two Breaks around an empty Text. A null text adds
        /// nothing.
        /// </summary>
        private static void ParseTextForLineBreaks(Run run, string textualData)
        {
            if (textualData == null)
            {
                return;
            }

            // When two separators match at the same position, the one listed first is used.
            var separators = new string[] { Environment.NewLine, "\n", "\r\n", "\n\r" };
            var lines = textualData.Split(separators, StringSplitOptions.None);
            bool firstLine = true;
            foreach (var line in lines)
            {
                if (!firstLine)
                {
                    run.Append(new Break());
                }

                firstLine = false;
                // Preserve keeps leading and trailing spaces, which Word would otherwise collapse.
                Text t = new Text { Space = SpaceProcessingModeValues.Preserve, Text = line };
                run.Append(t);
            }
        }

        /// <summary>
        /// Adds a new RunProperties holding color to the end of run and returns the run. The run
        /// should have no text yet, because run properties must come first.
        /// </summary>
        private Run RunWithColor(Run run, Color color)
        {
            run.AppendChild(new RunProperties()).AppendChild(color);
            return run;
        }

        /// <summary>
        /// Closes the WordprocessingDocument, which writes its parts to the file. Call it once,
        /// after every Add call.
        /// </summary>
        public void SaveDocument()
        {
            Document.Close();
        }
    }
}
