/*
 * Rebuilds one XML schema file per table folder from column metadata in the job database, then
 * records each written file's MD5 hash. The command loads the column rows, ordered by folder, into
 * a "columns" table and wraps the job in StructureTestXsdRewriteOldJob. It then hands that job to
 * StructureTestXsdRewrite, which pulls rows one at a time through GetNextColumn. The worker starts
 * a new file each time the folder changes and writes one element per column, using GetKeys to find
 * primary-key columns. After each file is closed, ÚpdateMD5 stores its hash in the Files and
 * FilesOnDisk tables; the job's row cursor, advanced once per row, drives the worker's loop.
 */
using System.IO;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Prinonia.Common;
using Prinonia.Test.Structure;

namespace Prinonia
{
    public class StructureTestXsdRewriteCommand : PrinoniaTestCommand
    {
        private readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public StructureTestXsdRewriteCommand(global::JALMENIA.Remoting.Messenger context,
                                              StructureTestXsdRewriteCommand template)
            : base(context, template)
        {
            // canRunQuery is a single SELECT that adds two counts: TestLog rows matching the
            // listed testCode/errorCode pairs, and logEVENTS rows whose eventtypeid is one of the
            // listed values.
            canRunQuery = "SELECT (SELECT COUNT(*) FROM TestLog WHERE (testCode = 2 AND (errorCode = 0 OR errorCode = 5 OR errorCode = 7 OR errorCode = 8 OR errorCode = 9  or errorCode = 15 or errorCode=17 or errorCode=18 or errorCode=19))"
                          + " OR (testCode = 4 AND (errorCode = 7 OR errorCode = 3 OR errorCode = 9 OR errorCode =10))) "
                          + "+ (select COUNT(*) FROM logEVENTS "
                          + "WHERE eventtypeid = '0.3' OR eventtypeid = '4.C_1' OR eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR eventtypeid = '4.B.2_2' OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR eventtypeid = '4.C.1_2' OR eventtypeid = '4.C.5_3' OR eventtypeid = '6.C_2' OR eventtypeid = '4.C.1_7' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_5' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' OR eventtypeid = '6.C_22' OR eventtypeid = '6.C_19' OR eventtypeid = '6.C_3' OR eventtypeid = '4.C.1_8' OR eventtypeid = '6.C_20')";
        }

        public StructureTestXsdRewriteCommand(AViD target, JobSettings settings)
            : base(target, settings) { }

        protected override void execute(CommandContext context)
        {
            // This must run before the job is built, because RecordCount and GetNextColumn both
            // read the "columns" table. The WHERE clause keeps rows whose folder equals
            // relativePath from its ninth character on; for example, relativePath "\Tables\table3"
            // gives "table3". ORDER BY folder keeps each table's columns together, and the worker
            // relies on that to detect file boundaries.
            context.DataProxy.LoadTable("columns", "SELECT  DISTINCT medianumber, relativePath, folder, colName, colNumber, colType, nullAble "
                                                   + "FROM columns INNER JOIN tables ON tables.tableName = columns.tableName INNER JOIN filesOnDisk "
                                                   + "ON tables.folder = fileName WHERE folder = SUBSTR(relativePath, 9) ORDER BY folder", false, false);

            OldJob = new StructureTestXsdRewriteOldJob(Settings, context);

            var worker = new StructureTestXsdRewrite();
            // The cast gives the worker the typed job just assigned, so it is never null here.
            worker.RewriteXsd(OldJob as StructureTestXsdRewriteOldJob);
        }
    }

    public class StructureTestXsdRewriteOldJob : OldJob
    {
        private readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public StructureTestXsdRewriteOldJob(JobSettings jobSettings, CommandContext context) : base(jobSettings, context)
        {
            // Rows are read from index 0 up to RecordCount - 1; GetNextColumn is the only place
            // that advances this cursor.
            _currentIndex = 0;
        }

        public int CurrentIndex
        {
            get { return _currentIndex; }
        }

        public int RecordCount
        {
            // Re-reads the count of the loaded "columns" table on every call, including each pass
            // of the worker's loop condition.
            get { return Convert.ToInt32(context.DataProxy.GetRecordCount("columns").ToString()); }
        }

        /// <summary>
        /// Maps the row at the cursor to a column by the position of each field in the SELECT list
        /// (medianumber, relativePath, folder, colName, colNumber, colType, nullAble), then
        /// advances the cursor by one. It does not check bounds, so callers must stop once
        /// CurrentIndex reaches RecordCount.
        /// </summary>
        public PrinoniaColumn GetNextColumn()
        {
            PrinoniaColumn result = new PrinoniaColumn();
            var rowObject = context.DataProxy.GetRow("columns", _currentIndex);

            if (Log.IsDebugEnabled)
            {
                // Index 4 is colNumber.
                Log.Debug("GetNextColumn row: " + rowObject[4]);
            }

            // medianumber must be numeric text, or Convert.ToInt32 throws.
            result.medianumber = Convert.ToInt32(rowObject[0].ToString());
            result.relativePath = rowObject[1].ToString();
            result.folder = rowObject[2].ToString();
            result.colName = rowObject[3].ToString();
            result.colNumber = rowObject[4].ToString();
            result.colType = rowObject[5].ToString();
            result.nullAble = rowObject[6].ToString();
            _currentIndex += 1;
            return result;
        }

        /// <summary>
        /// Returns the distinct column names of the table's 'PK' constraints (case-insensitive type
        /// match) for the table whose folder matches. The shared "keys" table is reloaded on every
        /// call, so an earlier result must not be read from it afterwards.
        /// </summary>
        public HashSet<string> GetKeys(string folder)
        {
            var result = new HashSet<string>();
            context.DataProxy.LoadTable("keys", "SELECT DISTINCT constraintColumnName FROM constraintColumns INNER JOIN ConstraintNames "
                                                + "ON constraintColumns.constraintName = constraintNames.constraintName " 
                                                + "INNER JOIN Tables ON Tables.tableName = constraintNames.tableName "
                                                + "WHERE UPPER(constraintType)='PK' AND folder ='" + EscapeSql(folder) + "'", false, false);
            for (var i = 0; i < context.DataProxy.GetRecordCount("keys"); i++)
            {
                result.Add(context.DataProxy.GetRow("keys", i)[0].ToString());
            }
            return result;
        }

        /// <summary>
        /// Writes the hash to the matching '.xsd' row in Files if one exists. In FilesOnDisk, it
        /// updates the matching row or, if there is none, adds one with extension ".xsd" and
        /// sessionKey 1. The worker passes the folder name as fileName. Each lookup loads its own
        /// table, named by concatenating the prefix with mediaNumber, relativePath and fileName, so
        /// different files never share a loaded table.
        /// </summary>
        public void ÚpdateMD5(string mediaNumber, string relativePath, string fileName, string MD5)
        {
            // Files, like FilesOnDisk below, stores the extension as '.xsd'.
            string query = "SELECT MD5, mediaNumber, relativePath, fileName, extension, sessionKey FROM Files WHERE " +
                              "relativePath = '" + EscapeSql(relativePath) + "' AND mediaNumber = '" + EscapeSql(mediaNumber) + "' AND fileName ='" + EscapeSql(fileName) + "' AND extension = '.xsd'";
            context.DataProxy.LoadTable("files" + mediaNumber + relativePath + fileName, query, false, true);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("UpdateMD5 - query: " + query);
            }
            // Pauses 200 ms after loading, before the record count is read.
            System.Threading.Thread.Sleep(200);
            if (context.DataProxy.GetRecordCount("files" + mediaNumber + relativePath + fileName) > 0)
            {
                // Only row 0 is updated, even if more than one row matches.
                context.DataProxy.UpdateValue("files" + mediaNumber + relativePath + fileName, "MD5", 0, MD5);
                if (Log.IsDebugEnabled)
                {
                    Log.Debug("UpdateMD5 - update file: " + fileName);
                }
            }

            context.DataProxy.LoadTable("filesOnDisk" + mediaNumber + relativePath + fileName,
                                        "SELECT MD5, mediaNumber, relativePath, fileName, extension, sessionKey FROM FilesOnDisk WHERE " +
                              "relativePath = '" + EscapeSql(relativePath) + "' AND mediaNumber = '" + EscapeSql(mediaNumber) + "' AND fileName ='" + EscapeSql(fileName) + "' AND extension = '.xsd'", false, true);
            // Same 200 ms pause as for Files, before checking FilesOnDisk.
            System.Threading.Thread.Sleep(200);
            if (context.DataProxy.GetRecordCount("filesOnDisk" + mediaNumber + relativePath + fileName) > 0)
            {
                context.DataProxy.UpdateValue("filesOnDisk" + mediaNumber + relativePath + fileName, "MD5", 0, MD5);
            }
            else
            {
                context.DataProxy.AddRow("filesOnDisk" + mediaNumber + relativePath + fileName,  new object [] {MD5, mediaNumber, relativePath, fileName, ".xsd", 1});
            }
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, O'Neil becomes O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }
    }

    public class StructureTestXsdRewrite
    {
        private readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Streams the job's rows and keeps one writer open per folder. A row with a new folder
        /// closes and hashes the previous file, then opens the next one and writes that row's
        /// column. A row with the same folder only adds a column. The last file is finished after
        /// the loop. If there are no rows, no file is written and no hash is stored.
        /// </summary>
        public void RewriteXsd(StructureTestXsdRewriteOldJob oldJob)
        {
            var oldColumn = new PrinoniaColumn();
            var newColumn = new PrinoniaColumn();
            XmlTextWriter xw = null;
            var md5Maker = new CreateMd5();
            string fileName = string.Empty; 


            while (oldJob.CurrentIndex < oldJob.RecordCount)
            {
                newColumn = oldJob.GetNextColumn();

                // On the first row, oldColumn.folder is still unset, so this branch opens the
                // first file. The IsNullOrEmpty check below then skips closing a file that never
                // existed.
                if (oldColumn.folder != newColumn.folder)
                {
                    if (!string.IsNullOrEmpty(oldColumn.folder))
                    {
                        xsdMakerEnd(xw);
                        var MD5 = md5Maker.md5(fileName);
                        // The hash belongs to the file just finished, so oldColumn's values are
                        // used, not the new row's.
                        oldJob.ÚpdateMD5(oldColumn.medianumber.ToString(), oldColumn.relativePath, oldColumn.folder, MD5);
                    }
                    oldColumn = newColumn;
                    // The path is the media's local path plus AVID.FullID and ".<medianumber>",
                    // then relativePath with leading backslashes trimmed and the rest turned into
                    // the platform separator, then "<folder>.xsd".
                    fileName = Path.Combine(oldJob.Mapping.GetLocalPath(newColumn.medianumber) + oldJob.Mapping.AVID.FullID +
                                         "." + newColumn.medianumber, newColumn.relativePath.TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar), newColumn.folder +
                                         ".xsd");

                    xw = new XmlTextWriter(fileName, new UTF8Encoding());
                    xsdMakerStart(xw, newColumn.folder + ".xsd");
                    // GetKeys reloads the key list for every row, including rows that stay in the
                    // same folder.
                    var Keys = oldJob.GetKeys(newColumn.folder);
                    xsdMakerColumns(newColumn.colNumber, typeConvert(newColumn.colType), newColumn.nullAble, xw, Keys.Contains(newColumn.colName));
                }
                else
                {
                    var Keys = oldJob.GetKeys(newColumn.folder);
                    xsdMakerColumns(newColumn.colNumber, typeConvert(newColumn.colType), newColumn.nullAble, xw, Keys.Contains(newColumn.colName));
                }
                // Integer percentage; for example, after 3 of 8 rows it reports 3*100/8 = 37.
                oldJob.ReportProgress((oldJob.CurrentIndex * 100) / oldJob.RecordCount, "");
            }

            if (xw != null)
            {
                xsdMakerEnd(xw);
                var MD5 = md5Maker.md5(fileName);
                // After the loop, newColumn is the last row read, which is in the same folder as
                // the file still open.
                oldJob.ÚpdateMD5(newColumn.medianumber.ToString(), newColumn.relativePath, newColumn.folder, MD5);
            }
        }

        /// <summary>
        /// Convert colType to XML type
        /// </summary>
        /// <param name="type">colType, ex: INTEGER</param>
        /// <returns>XML datatype corresponding to input, ex: integer</returns>
        private string typeConvert(string type)
        {
            // An empty or null type yields "null", which SetDataType turns into "xs:null".
            if (string.IsNullOrEmpty(type))
                return "null";

            // The checks run in sequence, each on the current value, and later matches overwrite
            // earlier ones. Mapped results are lowercase, so they match no later uppercase prefix.
            // For example, "INTERVAL DAY" becomes "duration" and the INT test that follows no
            // longer applies. A type that matches no prefix is returned in uppercase.
            var upperType = type.ToUpper();

            if (upperType.StartsWith("INTERVAL"))
                upperType = "duration";
            if (upperType.StartsWith("INT"))
                upperType = "integer";
            if (upperType.StartsWith("SMALL"))
                upperType = "integer";

            if (upperType.StartsWith("FLOAT"))
                upperType = "decimal";
            if (upperType.StartsWith("NUM"))
                upperType = "decimal";
            if (upperType.StartsWith("DECI"))
                upperType = "decimal";
            if (upperType.StartsWith("DOUBLE"))
                upperType = "decimal";
            if (upperType.StartsWith("REAL"))
                upperType = "decimal";

            if (upperType.StartsWith("CHAR"))
                upperType = "string";
            if (upperType.StartsWith("NAT")) 
                upperType = "string";
            if (upperType.StartsWith("NCH")) 
                upperType = "string";

            if (upperType.StartsWith("BOOLEAN"))
                upperType = "boolean";

            if (upperType.StartsWith("DATE"))
                upperType = "date";
            // Only an exact "TIME" maps here; "TIMESTAMP…" is caught by the next check.
            if (upperType.Equals("TIME"))
                upperType = "time";
            if (upperType.StartsWith("TIMESTAMP"))
                upperType = "dateTime";

            if (upperType.StartsWith("VAR"))
                upperType = "string";

            return upperType;
        }

        /// <summary>
        /// Writes the XML declaration and the xs:schema root, whose default and target namespaces
        /// end in the given file name. It adds a "table" element holding zero or more "row"
        /// elements of rowType. It then leaves the rowType complexType and its sequence open, so
        /// xsdMakerColumns can add elements until xsdMakerEnd closes them.
        /// </summary>
        private void xsdMakerStart(XmlTextWriter xw, string folder)
        {
            xw.Formatting = Formatting.Indented;
            xw.WriteStartDocument();
            xw.WriteStartElement("xs:schema");
            xw.WriteAttributeString("xmlns:xs", "http://www.w3.org/2001/XMLSchema");
            xw.WriteAttributeString("xmlns", "http://www.sa.dk/xmlns/siard/1.0/schema0/" + folder);
            xw.WriteAttributeString("targetNamespace", "http://www.sa.dk/xmlns/siard/1.0/schema0/" + folder);
            xw.WriteAttributeString("elementFormDefault", "qualified");
            xw.WriteAttributeString("attributeFormDefault", "unqualified");

            // write element table

            xw.WriteStartElement("xs:element");
            xw.WriteAttributeString("name", "table");

            // write complexTyp for elemnt table
            xw.WriteStartElement("xs:complexType");

            // write sequence

            xw.WriteStartElement("xs:sequence");

            // write element row

            xw.WriteStartElement("xs:element");
            xw.WriteAttributeString("name", "row");
            xw.WriteAttributeString("type", "rowType");
            xw.WriteAttributeString("maxOccurs", "unbounded");
            xw.WriteAttributeString("minOccurs", "0");

            // close element row
            xw.WriteEndElement();
            // close sequence
            xw.WriteEndElement();
            // close complexType
            xw.WriteEndElement();
            // close element table
            xw.WriteEndElement();

            // write complexType rowType
            xw.WriteStartElement("xs:complexType");
            xw.WriteAttributeString("name", "rowType");
            // write current element row sequence
            xw.WriteStartElement("xs:sequence");
        }

        /// <summary>
        /// Each column becomes a required element named by its column number. nillable comes from
        /// isNull read as a number: "0" gives false and any other integer gives true. Text that is
        /// not a number makes Convert.ToInt16 throw.
        /// </summary>
        private void xsdMakerColumns(string col, string dataType, string isNull, XmlTextWriter xw, bool isKey)
        {
            xw.WriteStartElement("xs:element");
            xw.WriteAttributeString("name", col);
            xw.WriteAttributeString("minOccurs", "1");
            xw.WriteAttributeString("type", SetDataType(dataType, isKey));
            xw.WriteAttributeString("nillable", Convert.ToBoolean(Convert.ToInt16(isNull)).ToString().ToLower());
            // close element column
            xw.WriteEndElement();
        }

        private string SetDataType(string dataType, bool isKey)
        {
            // String columns that are part of the primary key get the NonEmptyString type, which
            // InsertNewBlankType adds to every schema. All other types get the xs: prefix.
            if (string.CompareOrdinal("string", dataType) == 0 & isKey)
            {
                return "NonEmptyString";
            }
            return "xs:" + dataType;
        }

        /// <summary>
        /// Closes the rowType sequence and complexType left open by xsdMakerStart and adds
        /// NonEmptyString at schema level. WriteEndDocument then closes the root element, before
        /// the file is flushed and closed so its MD5 can be computed.
        /// </summary>
        private void xsdMakerEnd(XmlTextWriter xw)
        {
            // close element sequence
            xw.WriteEndElement();
            // close element complexType
            xw.WriteEndElement();
            // insert blanck type
            InsertNewBlankType(xw);
            xw.WriteEndDocument();
            xw.Flush();
            xw.Close();
        }

        /// <summary>
        /// NonEmptyString restricts xs:string with a pattern that matches one or more characters of
        /// any kind, including line breaks, so empty key values fail validation.
        /// </summary>
        private void InsertNewBlankType(XmlTextWriter xw)
        {
            xw.WriteStartElement("xs:simpleType");
            xw.WriteAttributeString("name", "NonEmptyString");

            xw.WriteStartElement("xs:restriction");
            xw.WriteAttributeString("base", "xs:string");

            xw.WriteStartElement("xs:pattern");
            xw.WriteAttributeString("value", @"(.|\n|\r)+");

            xw.WriteEndElement();
            xw.WriteEndElement();
            xw.WriteEndElement();
        }
    }
}
