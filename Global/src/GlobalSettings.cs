using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using Prinonia.Repositories.Factories;

namespace Global {
    /// <summary>
    /// Static GlobalSettings class containing application wide settings
    /// </summary>
    public static class GlobalSettings {
        /// <summary>
        /// Ids of documents already processed, shared across threads; only the keys matter, and
        /// each value is true.
        /// </summary>
        private static ConcurrentDictionary<string, bool> processedDocuments = new ConcurrentDictionary<string, bool>();
        private static readonly object theLock = new object();

        public static string ProcessedDocumentsFileName {
            // Built from DbCreationFolder and PathToAvid, so both must be set first: folder
            // "C:\db" and PathToAvid "run1" give "C:\db\run1.restart.txt".
            get => DbCreationFolder + @"\" + PathToAvid + ".restart.txt";
        }

        public static bool HasDocumentBeenProcessed(string documentId) {
            return processedDocuments.ContainsKey(documentId);
        }

        /// <summary>
        /// Records the id in memory, then appends it to the restart file so
        /// PopulateProcessedDocumentsFromFile can restore it later; marking an id twice writes two
        /// lines.
        /// </summary>
        public static void MarkDocumentAsProcessed(string documentId) {
            processedDocuments[documentId] = true;
            // Serializes appends so that concurrent callers do not interleave lines in the file.
            lock (theLock) {
                System.IO.File.AppendAllText(ProcessedDocumentsFileName, documentId + Environment.NewLine);
            }
        }

        /// <summary>
        /// Adds each line of the restart file as a processed id without clearing existing entries;
        /// duplicate lines collapse into one key, and a missing file changes nothing.
        /// </summary>
        public static void PopulateProcessedDocumentsFromFile() {
            if (!System.IO.File.Exists(ProcessedDocumentsFileName)) {
                return;
            }

            foreach (var str in System.IO.File.ReadAllLines(ProcessedDocumentsFileName)) {
                processedDocuments[str] = true;
            }
        }

        public static PrinoniaTestUowFactory TestFactory;

        public static PrinoniaAvUowFactory AvFactory;

        public static string DbCreationFolder { get; set; }

        public static IEnumerable<string> ErrorsFound { get; set; }

        public static Icon IconResource { get; set; }

        public static bool SubmissionFormatIs128 { get; set; } = true;

        public static string PathToAvid { get; set; }

        public static string ResultListFolder { get; set; }
    }
}
