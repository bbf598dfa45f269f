/*
 * Walks the job's document folders one by one, taking each from job.GetNext, and tests every file
 * in them. TypeByContent finds a file's type from its first bytes, and that type is checked
 * against the allowed list and the file's extension. TIFF files go on to TestTiff, which checks
 * every page and returns the page count. StartTest totals those pages and logs them once at the
 * end; all other findings are logged as they are found.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using BitMiracle.LibTiff.Classic;
using Prinonia.Common;

namespace Prinonia.Test.Documents
{
    /// <summary>
    /// Tests the delivered documents (or context documents) of a job one document folder at a
    /// time: the folder and its file names, each file's type by its content against the allowed
    /// formats, and for TIFF its tags, compression and pages. Findings go to the job's TestLog
    /// under ErrorGroup.Documents.
    /// </summary>
    public class Prinonia_Test_Documents
    {
        /// <summary>
        /// The formats a document may be delivered in (GML only when the AV has GML documents).
        /// </summary>
        private static readonly string[] AllowedFormats = { "tif", "jp2", "mp3", "wav", "mpg", "mp4" };

        /// <summary>
        /// Compression values a TIFF may use: none, CCITT group 4, LZW and PackBits.
        /// </summary>
        private static readonly Compression[] AllowedCompressions = { Compression.NONE, Compression.CCITTFAX4, Compression.LZW, Compression.PACKBITS };

        /// <summary>
        /// Tags every TIFF page must carry.
        /// </summary>
        private static readonly TiffTag[] RequiredTags =
        {
            TiffTag.IMAGEWIDTH, TiffTag.IMAGELENGTH, TiffTag.COMPRESSION, TiffTag.PHOTOMETRIC,
            TiffTag.STRIPOFFSETS, TiffTag.ROWSPERSTRIP, TiffTag.STRIPBYTECOUNTS, TiffTag.XRESOLUTION,
            TiffTag.YRESOLUTION, TiffTag.RESOLUTIONUNIT
        };

        /// <summary>
        /// Digits, a dot and an extension of letters or digits: "1.tif" and "007.TIF" match,
        /// "a1.tif" and "1.tif.bak" don't.
        /// </summary>
        private static readonly Regex FileNamePattern = new Regex(@"^[0-9]+\.[A-Za-z0-9]+$");

        public void StartTest(DocumentTestOldJob job)
        {
            // Documentation jobs test with their Documentation settings, all others with
            // Documents; the cast gives both branches one type.
            var settings = job is DocumentationTestOldJob
                ? (DocumentBaseSettings)job.TestSettings.Documentation
                : job.TestSettings.Documents;
            // A copy, so adding gml and xsd never changes the shared array. TypeByContent
            // recognises pdf, but pdf is never allowed, so it is logged as illegal.
            var allowed = new List<string>(AllowedFormats);
            if (job.ContainsGML)
            {
                allowed.Add("gml");
                allowed.Add("xsd");
            }

            int count = job.Count;
            int tiffFiles = 0;
            int pages = 0;
            for (int i = 0; i < count && !job.CancellationPending; i++)
            {
                string folder = job.GetNext();
                string originalType = job.GetOriginalFileType();

                // Only files directly in the folder count; a folder holding only subfolders is
                // reported as empty and none of its content is tested.
                if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder).Any())
                {
                    job.Log(Error.Documents.Structure, folder, "Dokumentmappen mangler eller er tom (" + originalType + ")", 0);
                    continue;
                }

                // Ordinal order, so "10.tif" is tested before "2.tif".
                foreach (string file in Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal))
                {
                    string name = Path.GetFileName(file);
                    // A bad name is logged, but the file's content is still tested.
                    if (!FileNamePattern.IsMatch(name))
                    {
                        job.Log(Error.Documents.FilenameNotValid, file, "Filnavnet " + name + " er ikke et tal med filendelse", 0);
                    }

                    string type = TypeByContent(file);
                    if (type == null)
                    {
                        job.Log(Error.Documents.FileType_unknown, file, "Filtypen kan ikke bestemmes ud fra indholdet", 0);
                        // An unknown or disallowed type ends the tests for that file; a wrong
                        // extension below does not.
                        continue;
                    }
                    if (!allowed.Contains(type))
                    {
                        job.Log(Error.Documents.FileType_illegal, file, "Filen er af typen " + type + ", som ikke er tilladt", 0);
                        continue;
                    }
                    // E.g. a TIFF named 1.tiff or 1.jpg gets this finding and is still tested as a
                    // TIFF.
                    if (!string.Equals(Path.GetExtension(file).TrimStart('.'), type, StringComparison.OrdinalIgnoreCase))
                    {
                        job.Log(Error.Documents.FileType_illegal, file, "Filendelsen passer ikke til indholdet, som er " + type, 0);
                    }

                    if (type == "tif")
                    {
                        tiffFiles++;
                        // An unreadable TIFF counts as a file with 0 pages.
                        pages += TestTiff(job, file, settings.Compression);
                    }
                }

                job.ReportProgress(((i + 1) * 100) / count, "");
            }

            // Logged only when at least one TIFF was found; the page total is also passed as the
            // accumulated value.
            if (tiffFiles > 0)
            {
                job.LogAccu(Error.Documents.Content_Pagecount_info, "", pages + " sider i " + tiffFiles + " TIFF-filer", pages);
            }
        }

        /// <summary>
        /// Checks each page's tags, and its compression when compression is tested; returns the
        /// number of pages.
        /// </summary>
        private static int TestTiff(DocumentTestOldJob job, string file, bool testCompression)
        {
            using (Tiff tiff = Tiff.Open(file, "r"))
            {
                // Tiff.Open gives null when the file can't be opened as a TIFF, and no pages are
                // then counted.
                if (tiff == null)
                {
                    job.Log(Error.Documents.Content_Pagecount_error, file, "TIFF-filen kan ikke læses", 0);
                    return 0;
                }

                int page = 0;
                // After Open the first directory is current; ReadDirectory moves to the next and
                // returns false after the last, so page ends as the number of directories.
                do
                {
                    page++;
                    var missing = RequiredTags.Where(tag => tiff.GetField(tag) == null).ToList();
                    if (missing.Count > 0)
                    {
                        job.Log(Error.Documents.Tag_missing, file, "Side " + page + " mangler mærkerne " + string.Join(", ", missing), page);
                    }

                    FieldValue[] compression = tiff.GetField(TiffTag.COMPRESSION);
                    // A missing compression tag is already in the Tag_missing finding, so it is
                    // not reported again here.
                    if (testCompression && compression != null)
                    {
                        var value = (Compression)compression[0].ToInt();
                        if (!AllowedCompressions.Contains(value))
                        {
                            job.Log(Error.Documents.Compression_illegal, file, "Side " + page + " er komprimeret med " + value, page);
                        }
                    }
                }
                while (tiff.ReadDirectory());

                return page;
            }
        }

        /// <summary>
        /// The file's type by its first bytes: tif, jp2, mp3, wav, mpg, mp4, gml, xsd, pdf, or null
        /// when the content is none of these.
        /// </summary>
        private static string TypeByContent(string file)
        {
            // Only the first 64 bytes are read, and a file under 4 bytes, empty included, is
            // unknown.
            var head = new byte[64];
            int read;
            using (var stream = File.OpenRead(file))
                read = stream.Read(head, 0, head.Length);
            if (read < 4)
                return null;

            // Checks run in this order and the first match wins; the TIFF test accepts both byte
            // orders.
            if ((head[0] == 0x49 && head[1] == 0x49 && head[2] == 0x2A && head[3] == 0x00) ||
                (head[0] == 0x4D && head[1] == 0x4D && head[2] == 0x00 && head[3] == 0x2A))
                return "tif";
            // The read-length guards keep signatures further in from being compared against the
            // zero-filled rest of the buffer.
            if (read >= 12 && head[0] == 0 && head[1] == 0 && head[2] == 0 && head[3] == 0x0C &&
                Encoding.ASCII.GetString(head, 4, 4) == "jP  ")
                return "jp2";
            if (Encoding.ASCII.GetString(head, 0, 3) == "ID3" || (head[0] == 0xFF && (head[1] & 0xE0) == 0xE0))
                return "mp3";
            if (read >= 12 && Encoding.ASCII.GetString(head, 0, 4) == "RIFF" && Encoding.ASCII.GetString(head, 8, 4) == "WAVE")
                return "wav";
            if (head[0] == 0 && head[1] == 0 && head[2] == 1 && (head[3] == 0xBA || head[3] == 0xB3))
                return "mpg";
            if (read >= 8 && Encoding.ASCII.GetString(head, 4, 4) == "ftyp")
                return "mp4";
            if (Encoding.ASCII.GetString(head, 0, 4) == "%PDF")
                return "pdf";

            // Text may start after a byte order mark or whitespace; only a leading < makes the
            // whole file be read.
            string text = Encoding.UTF8.GetString(head, 0, read).TrimStart('\uFEFF', ' ', '\r', '\n', '\t');
            if (text.StartsWith("<"))
            {
                string all = File.ReadAllText(file);
                // Checked before gml, so a schema file that also names the GML namespace counts as
                // xsd.
                if (all.Contains("http://www.w3.org/2001/XMLSchema") && Regex.IsMatch(all, @"<(\w+:)?schema[\s>]"))
                    return "xsd";
                if (all.Contains("http://www.opengis.net/gml"))
                    return "gml";
            }
            return null;
        }
    }
}
