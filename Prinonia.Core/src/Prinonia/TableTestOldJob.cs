/*
 * Runs the table checks of a delivery job. Some checks log findings from result sets already
 * loaded in context.DataProxy; a row-by-row reader hands each table's XML rows to the caller as
 * SATuple objects. GetNextTuple walks the tables of the "tables" result in order. For each one,
 * loadTable opens the XML file against its XSD for validating reads, and UpdateFKInfo gathers that
 * table's foreign keys. The reader, stream, table index, row counter and progress fields carry
 * state between calls, so GetNextTuple is called repeatedly until it returns an empty tuple.
 * Schema problems arrive through xmlValidationEventHandler, which caps how often each error code
 * is logged.
 */
namespace Prinonia
{
    using Devart.Data.SQLite;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using System.Xml.Schema;

    using Common;

    using Telvevio.Common.Xml;

    public class TableTestOldJob : OldJob
    {
        /// <summary>
        /// This is one shared list instance. Every tuple of the current table receives this same
        /// list, and UpdateFKInfo clears and refills it when the next table is loaded.
        /// </summary>
        List<FkInfo> currentFkInfo = new List<FkInfo>();
        /// <summary>
        /// Number of rows in the "tables" result, set once in the constructor. It serves as the
        /// table count and as the divisor for progress.
        /// </summary>
        int count;
        /// <summary>
        /// Index of the table now being read within the "tables" result.
        /// </summary>
        int currentTable;

        string currentTableName;
        /// <summary>
        /// Occurrences so far per schema error code. The dictionary is shared by all tables of the
        /// job and drives the cap of ten logged instances.
        /// </summary>
        Dictionary<string, long> errors = new Dictionary<string, long>();
        /// <summary>
        /// Highest percentage reported so far; ReportProgress is only called when this rises.
        /// </summary>
        int progress;
        XmlReader reader;
        /// <summary>
        /// Rows returned for the current table, compared with the declared count when the table
        /// ends.
        /// </summary>
        long rowCount;
        /// <summary>
        /// Underlying stream of the current XML file, used for progress and byte offsets. It is
        /// null when the table's files are missing.
        /// </summary>
        FileStream stream;

        public TableTestOldJob(JobSettings jobSettings, CommandContext context)
            : base(jobSettings, context)
        {
            count = context.DataProxy.GetRecordCount("tables");
        }

        public void CheckTableFolderSequence()
        {
            // Check that table folder and index sequence are monotonically increasing, that there are no missing folders
            //in between and that all table folders are actually in use
            List<int> seq = new List<int>();
            for (int i = 0; i < context.DataProxy.GetRecordCount("foldersequence"); i++)
            {
                // Each fon value is converted to a 16-bit integer, so a value outside the short
                // range throws OverflowException.
                seq.Add((short)Convert.ToInt16(context.DataProxy.GetValue("foldersequence", "fon", i).ToString()));
            }

            // Builds the run of consecutive numbers that starts at the smallest value and has as
            // many entries as the list, then looks for any that are absent. For {1,2,4} the range
            // is 1..3 and 3 is absent, so a gap is logged; a duplicate such as {1,1,2} fails the
            // same way. Min throws on an empty list, so at least one row is expected.
            if (Enumerable.Range(seq.Min(), seq.Count).Except(seq).Any())
            {
                Log(Error.Tables.OtherSQLErr, "", "Fejl i nummerering af tabelmapper: Mapperne har ikke fortløbende navne", 0);
            }

            // Numbering must also start at 1: {2,3,4} passes the gap test but fails here.
            if (seq.Min() != 1)
            {
                Log(
                    Error.Tables.OtherSQLErr,
                    "",
                    "Fejl i nummerering af tabelmapper: Første tabelmappe er ikke navngivet \'1\'",
                    0);
            }

            List<int> seq2 = new List<int>();
            // The same two checks are repeated for the folder numbers recorded in the table index.
            for (int i = 0; i < context.DataProxy.GetRecordCount("indexsequence"); i++)
            {
                seq2.Add((short)Convert.ToInt16(context.DataProxy.GetValue("indexsequence", "fon", i).ToString()));
            }

            if (Enumerable.Range(seq2.Min(), seq2.Count).Except(seq2).Any())
            {
                Log(
                    Error.Tables.OtherSQLErr,
                    "",
                    "Fejl i opmærkningen af tabelmapper: Mapperne har ikke fortløbende navne i tabelindekset",
                    0);
            }

            if (seq2.Min() != 1)
            {
                Log(
                    Error.Tables.OtherSQLErr,
                    "",
                    "Fejl i opmærkningen af tabelmapper: Første tabelmappe er ikke navngivet \'1\' i tabelindekset",
                    0);
            }

            // Each row of the emptyfolders result is logged as its own finding.
            for (int i = 0; i < context.DataProxy.GetRecordCount("emptyfolders"); i++)
            {
                string f = context.DataProxy.GetValue("emptyfolders", "folderName", i).ToString();
                Log(
                    Error.Tables.OtherSQLErr,
                    "",
                    "Der er en tom tabelmappe \'" + f + "\' i afleveringen ",
                    0);
            }
        }

        public void CheckdateTimeIntervals()
        {
            // For each date/time column listed in dateTimeColumns, reads the column's smallest and
            // largest value from the .av database and logs them as its range.
            for (int i = 0; i < context.DataProxy.GetRecordCount("dateTimeColumns"); i++)
            {
                string tableName = context.DataProxy.GetValue("dateTimeColumns", "tableName", i).ToString();
                string colNumber = context.DataProxy.GetValue("dateTimeColumns", "colNumber", i).ToString();
                string colName = context.DataProxy.GetValue("dateTimeColumns", "colName", i).ToString();
                string colType = context.DataProxy.GetValue("dateTimeColumns", "colType", i).ToString();
                context.DataProxy.GetValue("dateTimeColumns", "colOriginalType", i).ToString();
                context.DataProxy.GetValue("dateTimeColumns", "colDescription", i).ToString();

                string first = string.Empty;
                string last = string.Empty;

                // A new connection is opened and closed for every column.
                var connectionStringBuilder = new SQLiteConnectionStringBuilder
                {
                    DataSource = Path.Combine(Properties.Settings.Default.DBCreationFolder, this.Mapping.AVID.FullID + ".av")
                };
                using (var connection = new SQLiteConnection(connectionStringBuilder.ConnectionString))
                {
                    connection.Open();
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        // Column and table names come from the data and are wrapped by
                        // QuoteIdentifier before they go into the SQL text.
                        using (var sel = new SQLiteCommand("SELECT MIN(" + QuoteIdentifier(colName) + "), MAX(" + QuoteIdentifier(colName) + ") FROM " + QuoteIdentifier(tableName), transaction))
                        {
                            // MIN and MAX without GROUP BY give exactly one row, so the loop sets
                            // first and last once.
                            SQLiteDataReader reader = sel.ExecuteReader();

                            while (reader.Read()) {
                                first = reader.GetString(0);
                                last = reader.GetString(1);

                            }
                        }
                    }
                }

                Log(Error.Tables.dateTimeinfo, "", "Tabellen " + tableName + " indeholder et felt af typen " + colType + " i kolonnen " + colName + "(" + colNumber + ") med yderværdierne (" + first + " - " + last + ")", 0);
            }
        }

        /// <summary>
        /// Wraps a name in double quotes and doubles any quote inside it: a"b becomes "a""b", which
        /// SQLite reads as one identifier.
        /// </summary>
        static string QuoteIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Reports mismatches between the table index, the file index and the files on disk, with
        /// one log entry per row of four prepared result sets.
        /// </summary>
        public void CheckForNonTestableTables()
        {
            for (int i = 0; i < context.DataProxy.GetRecordCount("tablesNotInFileIndex"); i++)
            {
                string tableName = context.DataProxy.GetValue("tablesNotInFileIndex", "tableName", i).ToString();
                string folder = context.DataProxy.GetValue("tablesNotInFileIndex", "folder", i).ToString();

                Log(
                    Error.Tables.ExtraneousTable,
                    "",
                    "Tabellen " + tableName + " (" + folder + ") findes i tabelindekset og i afleveringen, men er ikke registreret i filindeks",
                    0);
            }

            for (int i = 0; i < context.DataProxy.GetRecordCount("tablesNotInTableIndex"); i++)
            {
                string path = context.DataProxy.GetValue("tablesNotInTableIndex", "relativePath", i).ToString();
                string file = context.DataProxy.GetValue("tablesNotInTableIndex", "fileName", i).ToString();

                string media = context.DataProxy.GetValue("tablesNotInTableIndex", "mediaNumber", i).ToString();
                // The location shown in the message is the media's local path followed by the AVID
                // FullID, a dot and the media number; the relative path and file name are appended
                // in the message.
                string medialoc = context.LocalMapping.GetLocalPath(Convert.ToInt32(media)) + context.LocalMapping.AVID.FullID + "."
                                  + media;

                Log(
                    Error.Tables.ExtraneousTable,
                    "",
                    "Tabellen " + medialoc + "\\" + path + "\\" + file + ".XML findes i filindeks og på disk, men er ikke registreret i tabelindekset",
                    0);
            }

            for (int i = 0; i < context.DataProxy.GetRecordCount("tablesNotOnDisk"); i++)
            {
                string path = context.DataProxy.GetValue("tablesNotOnDisk", "path", i).ToString();
                string file = context.DataProxy.GetValue("tablesNotOnDisk", "fileName", i).ToString();

                string media = context.DataProxy.GetValue("tablesNotOnDisk", "mediaNumber", i).ToString();
                string tableName = context.DataProxy.GetValue("tablesNotOnDisk", "tableName", i).ToString();

                string medialoc = context.LocalMapping.GetLocalPath(Convert.ToInt32(media)) + context.LocalMapping.AVID.FullID + "." + media;

                Log(Error.Tables.MissingTable, "", "Tabellen " + tableName + "(" + medialoc + "\\" + path + "\\" + file + ".XML) er registreret i tabelindeks og filindeks, men findes ikke i afleveringen", 0);
            }

            // These are tables listed only in the table index, absent from both the disk and the
            // file index.
            for (int i = 0; i < context.DataProxy.GetRecordCount("TablesOnlyInTableIndex"); i++)
            {
                string tableName = context.DataProxy.GetValue("TablesOnlyInTableIndex", "tableName", i).ToString();
                string folder = context.DataProxy.GetValue("TablesOnlyInTableIndex", "folder", i).ToString();

                Log(Error.Tables.MissingTable, "", "Tabellen " + tableName + " (" + folder + ") findes i tabelindekset, men hverken i afleveringen eller filindekset", 0);
            }
        }

        string XmlPath { get; set; }

        string XsdPath { get; set; }

        /// <summary>
        /// Set when a namespace warning is met during validation.
        /// </summary>
        bool Done { get; set; }

        /// <summary>
        /// Returns the next row of the current table and moves on to later tables as each one runs
        /// out. A newly constructed, empty SATuple marks the end of all tables.
        /// </summary>
        public SATuple GetNextTuple()
        {
            // The first call loads table 0 lazily. After that, loadTable has set currentTableName,
            // so this branch does not run again.
            if (currentTable == 0 && currentTableName == null)
            {
                loadTable(currentTable);
                rowCount = 0;
            }
            // p is the byte position within the current file as a percentage, or 100 when there is
            // no stream. Example with count 4, table 1 and p 50: 100/4 = 25 plus 50/4 = 12 gives
            // 37 under integer division.
            int p = stream == null ? 100 : Convert.ToInt32((stream.Position * 100) / stream.Length);
            //Always progressed forward
            int overallProgress = (currentTable * 100) / count + (p / count);
            if (overallProgress > progress)
            {
                progress = overallProgress;
                ReportProgress(progress, "");
            }

            bool fragmentsleft = true;
            XmlFragment item = new XmlFragment();
            
            // After ReadOuterXml the reader sits on the node that follows the row. Because
            // whitespace is kept, that node is the next row only when nothing lies between.
            // Otherwise ReadToFollowing advances to the next row element, returning false when
            // none is left.
            if (reader == null) fragmentsleft = false;
            else if (reader.Name != "row") fragmentsleft = reader.ReadToFollowing("row");
            // The row's byte offset and length come from the stream position before and after
            // ReadOuterXml.
            item.binaryStartPos = stream == null ? 0 : stream.Position;
            item.xmlText = reader == null ? null : reader.ReadOuterXml();
            item.binaryLength = stream == null ? 0 : stream.Position - item.binaryStartPos;

            if (fragmentsleft == false)
            {
                // On the last table an empty tuple is returned, which marks the end of all tables.
                if (currentTable >= (count - 1))
                {
                    // The last table's row count is checked before the end marker is returned.
                    updateRowCount(currentTable, rowCount);
                    return new SATuple();
                }
                updateRowCount(currentTable, rowCount);

                currentTable++;
                loadTable(currentTable);
                rowCount = 0;
                // A table without rows (or without its files) gives no tuple: the search goes on
                // with the next table.
                return GetNextTuple();
            }
            else
            {

                
                SATuple tuple = new SATuple();
                tuple.TableName = currentTableName;
                tuple.ForeignKeys = currentFkInfo;
                tuple.xmlFragment = (item);
                // rowCount counts only the rows actually returned, which is the figure
                // updateRowCount compares.
                rowCount++;
                return tuple;
            }
        }

        void updateRowCount(int currentTable, long rowCount)
        {
            // A table whose files are missing is not parsed, so it has no row count to check.
            if (reader == null)
            {
                return;
            }
            // The declared row count is read from the "tables" result at the same index as the
            // table. Any difference is logged, for example 100 declared but 98 read.
            long rows = Convert.ToInt64(context.DataProxy.GetValue("tables", "rows", currentTable).ToString());
            if (rows != rowCount)
            {
                string message = "Tabellen " + currentTableName + " er opmærket som havende " + rows.ToString()
                                 + " rækker, men har " + rowCount.ToString();
                Log(Error.Tables.RowCountError, "", message, 0);
            }
        }

        /// <summary>
        /// Rebuilds currentFkInfo from a join of the constraint tables. It produces one FkInfo per
        /// referenced table, each listing its column pairs and column numbers.
        /// </summary>
        void UpdateFKInfo()
        {
            currentFkInfo.Clear();
            // The table name is embedded with single quotes doubled, so a'b becomes 'a''b'.
            string select =
                "SELECT referencedTableName, constraintColumnName, referencedColumnName, colNumber FROM constraintNames "
                + "INNER JOIN constraintColumns ON constraintNames.constraintName = constraintColumns.constraintName "
                + "INNER JOIN referencedColumns ON referencedColumns.constraintName = constraintNames.constraintName "
                + "INNER JOIN Columns ON constraintColumns.constraintColumnName = Columns.colName AND constraintColumns.tableName = Columns.tableName "
                + "WHERE constraintType = 'fk' " + "AND  constraintNames.TableName = '" + currentTableName.Replace("'", "''") + "' "
                + "ORDER by referencedTableName";
            // The result set is stored in DataProxy under the current table's name and read back
            // by that key below.
            context.DataProxy.LoadTable(currentTableName, select, false, false);
            FkInfo fki = new FkInfo();
            // Rows are ordered by referencedTableName, so a change in that value starts a new
            // group: rows for A, A, B yield an FkInfo for A with two columns and one for B with
            // one. The empty string means no group is open yet.
            fki.ReferencedTable = "";

            for (int i = 0, c = context.DataProxy.GetRecordCount(currentTableName); i < c; i++)
            {
                string referencedTable = (string)context.DataProxy.GetValue(currentTableName, "referencedTableName", i);
                if (referencedTable != fki.ReferencedTable)
                {
                    if (fki.ReferencedTable != "")
                    {
                        currentFkInfo.Add(fki);
                    }
                    fki = new FkInfo();
                    fki.ReferencedTable = referencedTable;
                    fki.Columns = new List<FkColumnInfo>();
                    fki.TableName = currentTableName;
                }
                FkColumnInfo column = new FkColumnInfo();
                column.ReferencedColumnName = (string)context.DataProxy.GetValue(currentTableName, "referencedColumnName", i);
                column.ConstraintColumnName = (string)context.DataProxy.GetValue(currentTableName, "constraintColumnName", i);
                column.ColumnNumber = (string)context.DataProxy.GetValue(currentTableName, "colNumber", i);
                fki.Columns.Add(column);
            }

            // Adds the group still open after the loop. With no rows nothing is added and the list
            // stays empty.
            if (fki.ReferencedTable != "")
            {
                currentFkInfo.Add(fki);
            }
        }

        /// <summary>
        /// Points the job at table tableNum: builds its file paths, sets currentTableName, and
        /// opens a validating reader when both the XML and the XSD exist.
        /// </summary>
        void loadTable(int tableNum)
        {
            //Load Xml document
            string folder = context.DataProxy.GetValue("tables", "folder", tableNum).ToString();
            string relativePath = context.DataProxy.GetValue("tables", "relativePath", tableNum).ToString();
            int media = Convert.ToInt32(context.DataProxy.GetValue("tables", "mediaNumber", tableNum).ToString());
            // The path joins the media's local path, the AVID FullID, a dot, the media number,
            // then relativePath and folder, with backslashes turned into the platform separator.
            // The .xsd and .xml extensions are appended below.
            string fullPath = context.LocalMapping.GetLocalPath(media) + context.LocalMapping.AVID.FullID + "." + media
                              + (relativePath + "\\" + folder).Replace('\\', Path.DirectorySeparatorChar);
            XsdPath = fullPath + ".xsd";
            XmlPath = fullPath + ".xml";
            currentTableName = context.DataProxy.GetValue("tables", "tableName", tableNum).ToString();
            // When either file is missing, there is no reader or stream, and the foreign keys are
            // not refreshed.
            reader = null;
            stream = null;
            // Both files are required. A table with only one of them is logged and yields no rows.
            if (File.Exists(XmlPath) && File.Exists(XsdPath))
            {
                // The stream is kept in the field so GetNextTuple can read its position for
                // progress and offsets.
                stream = new FileStream(XmlPath, FileMode.Open, FileAccess.Read);
                var readerSettings = new XmlReaderSettings();

                //Important: Set base path + filename in order for the XmlReader to find the schema file
                readerSettings.Schemas.Add(null, XsdPath);

                //Now that the schema has been supplied, we can set the ValidationType to Schema
                readerSettings.ValidationType = ValidationType.Schema;

                //Now add flags for adding comments, whitespace and schema validation warnings.
                readerSettings.IgnoreComments = true;
                readerSettings.IgnoreWhitespace = false;
                readerSettings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;

                //Add validation handler (for validation errors and warnings)
                readerSettings.ValidationEventHandler += this.xmlValidationEventHandler;
                try
                {
                    // If creation fails, the error is logged and reader stays null, so the table
                    // yields no rows; its foreign keys are still loaded below.
                    reader = XmlReader.Create(stream, readerSettings);
                }
                catch (Exception e)
                {
                    Log(Error.Structure.MissingVitalFile, this.XmlPath, e.Message, 0);
                }

                UpdateFKInfo();
            }
            else
            {
                // Each missing file gets its own entry, so one table may log both.
                if (!File.Exists(XmlPath))
                {
                    this.Log(
                        Error.Tables.MissingTable,
                        this.XmlPath,
                        "Manglende Tabel Xml: " + this.XmlPath + ". Tabellen parses og valideres ikke",
                        0);
                }
                if (!File.Exists(XsdPath))
                {
                    this.Log(
                        Error.Tables.MissingXsd,
                        this.XmlPath,
                        "Manglende Tabel schema: " + this.XsdPath + ". Tabellen parses og valideres ikke",
                        0);
                }
            }
        }

        /// <summary>
        /// Logs schema errors and warnings for the current XML file, at most ten per error code
        /// across the whole job, and flags namespace warnings.
        /// </summary>
        void xmlValidationEventHandler(object sender, ValidationEventArgs e)
        {
            //Log an validation error from the current XML file.
            int Line = e.Exception.LineNumber;
            int Pos = e.Exception.LinePosition;
            string errorCode = e.Exception.GetErrorCode();
            string message = string.Empty;
            var errorID = Error.Structure.XMLValidation;
            // This occurrence is counted first, so the count tested below includes it.
            if (!errors.ContainsKey(errorCode))
            {
                errors.Add(errorCode, 1);
            }
            else
            {
                errors[errorCode]++;
            }
            // Occurrences past the tenth are counted but not logged.
            if (errors[errorCode] <= 10)
            {
                if (e.Severity == XmlSeverityType.Error)
                {
                    message = XmlPath + "\n" + e.Exception.Message + "\nXML Valideringsfejl på linje: " + Line + " på position " + Pos;
                    // Content-model errors get XMLContentMismatch; other errors keep
                    // XMLValidation.
                    if (errorCode == "Sch_IncompleteContentExpecting" || errorCode == "Sch_InvalidElementContent")
                    {
                        errorID = Error.Structure.XMLContentMismatch;
                    }
                }

                else if (e.Severity == XmlSeverityType.Warning)
                {
                    message = XmlPath + "\n" + e.Exception.Message + "\nXML Validerings advarsel på linje: " + Line + " på position " + Pos;
                    // Namespace and missing-schema warnings switch to XMLNamespaceMismatch and set
                    // Done; other warnings keep XMLValidation.
                    if (errorCode == "Sch_NoElementSchemaFound" || errorCode == "Sch_NoAttributeSchemaFound"
                        || errorCode == "Sch_NoAttributeSchemaFound" || errorCode == "Sch_InvalidNamespace"
                        || errorCode == "Sch_InvalidTargetNamespaceAttribute" || errorCode == "Sch_InvalidNamespaceAttribute")
                    {
                        errorID = Error.Structure.XMLNamespaceMismatch;
                        message +=
                            "\nTest element og header for namespacefejl: Test af " + XmlPath + " afbrydes. ";
                        Done = true;
                    }
                }
                Log(errorID, XmlPath, message, Pos);

                // On the tenth occurrence a second entry says that later ones are hidden.
                if (errors[errorCode] == 10)
                {
                    message = "Denne fejl har optrådt 10 gange. Yderligere instanser vises ikke ";
                    Log(errorID, XmlPath, message, Pos);
                }
            }
        }
    }
}
