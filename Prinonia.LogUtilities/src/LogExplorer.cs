/*
 * Reads validation log lines, each reporting "Validation started" or "Validation done" for a
 * quoted file path, a DocId and a FileType. One path reads a fixed restart log under local
 * application data, keeps lines whose path starts with a drive letter and the given AV name, and
 * records the last finished DocId per upper-cased file type. The other path replays a given log to
 * find paths started but never reported done. Each call rereads the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Linq;

namespace Prinonia.LogUtilities
{
    public class LogExplorer
    {


        public static Dictionary<string, int> GetLatestProcessedDocumentIdsByType(string avName)
        {
            var documentIdsByType = new Dictionary<string, int>();
            string appLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            string filePath = Path.Combine(appLocation, "Sample Agency", "PRINONIA", "prinonia_debug.restart.log");
            // A missing log yields an empty dictionary rather than an exception.
            if (File.Exists(filePath))
            {
                // Get the validation logs related to the specified AV name
                var validationLogs = GetDocumentValidationLogs(filePath, avName);
                // Loop through each log entry and extract document ID and type
                foreach (var line in validationLogs)
                {
                    // Group 1 is the status word, group 2 the DocId digits and group 3 the
                    // non-empty FileType; the placeholder message from GetDocumentValidationLogs
                    // never matches, so it is skipped.
                    var match = Regex.Match(line, @"Validation (\w*): '[^']*', DocId: ([0-9]+) and FileType: '([^']+)'");

                    var groups = match.Groups;
                    if (groups[0].Success)
                    {
                        string validation = groups[1].Value; //det er det med "started" og "done"
                        // int.Parse throws when the digit run exceeds the int range.
                        int docId = int.Parse(groups[2].Value);
                        string fileType = groups[3].Value;

                        // Only finished validations count, and later lines overwrite earlier ones:
                        // "done" DocId 5 type 'pdf' followed by DocId 3 type 'PDF' leaves PDF
                        // mapped to 3.
                        if (validation == "done")
                        {
                            // Update the dictionary with the latest document ID by file type
                            documentIdsByType[fileType.ToUpperInvariant()] = docId;
                        }
                    }
                }

            }

            return documentIdsByType;
        }

        public static List<string> GetDocumentValidationLogs(string path, string avName)
        {
            // The AV name must directly follow a drive letter and backslash, as in 'C:\NAME, and
            // is inserted into the pattern as written.
            string pattern = $@"Validation (started|done): '[A-Z]:\\{avName}";
            Regex validationPattern = new Regex(pattern);

            // Filter logs related to the specified AV name
            var filteredValidationLogs = File.ReadLines(path)
                .Where(line => validationPattern.IsMatch(line))
                .ToList();
            
            // With no match the list holds one message line instead of being empty, so a Count of
            // zero never signals no results.
            if (filteredValidationLogs.Count == 0)
            {
                filteredValidationLogs.Add($"No logs found with documents matching {avName}");
            }

            return filteredValidationLogs;


        }
        /// <summary>
        /// Done entries are removed from the status map, so every key left is still marked started.
        /// </summary>
        public static List<string> FindHangingDocuments(string path)
        {
            // Get the validation status of each FilePath
            Dictionary<string, string> validationStatusByFilePath = GetDocumentValidationStatus(path);

            // Return the list of FilePaths with a validation status of "started"
            return validationStatusByFilePath.Select(x => x.Key).ToList();
        }

        public static Dictionary<string, string> GetDocumentValidationStatus(string path)
        {
            var readFileVariable = File.ReadLines(path).ToList();
            var validationStatusByFilePath = new Dictionary<string, string>();
            // Loop through each line in the logs
            foreach (var line in readFileVariable)
            {
                var match = Regex.Match(line, @"Validation (\w*): '([^']*)', DocId: ([0-9]+) and FileType: '([^']*)'");

                var groups = match.Groups;
                if (groups[0].Success)
                {
                    string validation = groups[1].Value;
                    string filePath = groups[2].Value;

                    // Replaying in file order means a path started again after being done counts
                    // as hanging; other status words are ignored.
                    switch (validation)
                    {
                        case "started":
                            validationStatusByFilePath[filePath] = "started";
                            break;
                        case "done":
                            validationStatusByFilePath.Remove(filePath);
                            break;

                    }
                }
           }
            return validationStatusByFilePath;
        }


    }
}
