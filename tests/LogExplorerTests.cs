/*
 * Checks the log reader on fixed debug log lines in which each document has a "Validation started"
 * and a "Validation done" line carrying its path, DocId and FileType. The first test writes them
 * to the fixed restart log under local application data, keeping and afterwards restoring whatever
 * was there. It asks for the last finished DocId per file type of one AV. The second test uses a
 * temporary file and asks which documents started but never finished.
 */
using System;
using System.IO;
using Prinonia.LogUtilities;
using Xunit;

namespace Prinonia.Tests
{
    public class LogExplorerTests
    {
        private static readonly string[] Lines =
        {
            @"2026-01-01 10:00:00 INFO Validation started: 'D:\AVID.SA.18005.1\Documents\docCollection1\1\1.tif', DocId: 1 and FileType: 'tif'",
            @"2026-01-01 10:00:01 INFO Validation done: 'D:\AVID.SA.18005.1\Documents\docCollection1\1\1.tif', DocId: 1 and FileType: 'tif'",
            @"2026-01-01 10:00:02 INFO Validation started: 'D:\AVID.SA.18005.1\Documents\docCollection1\2\1.tif', DocId: 2 and FileType: 'tif'",
            @"2026-01-01 10:00:03 INFO Validation done: 'D:\AVID.SA.18005.1\Documents\docCollection1\2\1.tif', DocId: 2 and FileType: 'tif'",
            @"2026-01-01 10:00:04 INFO Validation started: 'D:\AVID.SA.18005.1\Documents\docCollection1\3\1.pdf', DocId: 3 and FileType: 'pdf'",
            @"2026-01-01 10:00:05 INFO Validation done: 'D:\AVID.SA.18005.1\Documents\docCollection1\3\1.pdf', DocId: 3 and FileType: 'pdf'",
            @"2026-01-01 10:00:06 INFO Validation started: 'D:\AVID.SA.18005.1\Documents\docCollection1\4\1.tif', DocId: 4 and FileType: 'tif'",
            @"2026-01-01 10:00:07 INFO Validation done: 'E:\AVID.SA.99999.1\Documents\docCollection1\9\1.tif', DocId: 9 and FileType: 'tif'",
        };

        [Fact]
        public void LastFinishedDocumentPerFileTypeOfTheNamedAv()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Sample Agency", "PRINONIA");
            string log = Path.Combine(folder, "prinonia_debug.restart.log");
            Directory.CreateDirectory(folder);
            // kept holds an existing log so finally can put it back. null means there was none,
            // and the file is then deleted.
            string kept = File.Exists(log) ? File.ReadAllText(log) : null;
            try
            {
                File.WriteAllLines(log, Lines);
                var latest = LogExplorer.GetLatestProcessedDocumentIdsByType("AVID.SA.18005");
                // The keys are uppercase file types. The last "done" line belongs to another AV,
                // so TIF stops at DocId 2 although DocId 4 started.
                Assert.Equal(2, latest.Count);
                Assert.Equal(2, latest["TIF"]);
                Assert.Equal(3, latest["PDF"]);
            }
            finally
            {
                if (kept == null) File.Delete(log); else File.WriteAllText(log, kept);
            }
        }

        [Fact]
        public void DocumentsStartedButNeverFinishedAreHanging()
        {
            string log = Path.GetTempFileName();
            File.WriteAllLines(log, Lines);
            var hanging = LogExplorer.FindHangingDocuments(log);
            File.Delete(log);
            // DocId 4 has a start line but no "done" line for its path, so it is the only hanging
            // document. Its path comes back without the quotes.
            Assert.Equal(new[] { @"D:\AVID.SA.18005.1\Documents\docCollection1\4\1.tif" }, hanging);
        }
    }
}
