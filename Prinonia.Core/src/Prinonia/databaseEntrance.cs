/*
 * Builds and fills the SQLite databases of a table test job, each named after the job's AVID and
 * placed in the DBCreationFolder setting. CreateTables reads table and column names from the .test
 * database and recreates one table per tested table in the .av database. executeNonQueryFK_on then
 * inserts buffered RowInfo rows inside one transaction, using one parameterized command per row
 * from CreateInsertCommand. Values match columns by position: first the table's own columns, then
 * tuple number, binary start position and binary length. Quote escapes the identifiers used in
 * both the DDL and the inserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Common;
using System.Reflection;
using log4net;
using static Prinonia.Common.Error;
using Devart.Data.SQLite;
using Prinonia.Common;

namespace Prinonia
{
    namespace Test
    {
        namespace Structure
        {
            public class databaseEntrance
            {
                private string conStringKeyTest = string.Empty;
                private string conStringAv = string.Empty;
                private string messageString = string.Empty;

                private string curTableName = string.Empty;
                private string oldTableName = string.Empty;
                private string filePath;
                /// <summary>
                /// Holds the affected-row count of the most recent successful insert.
                /// </summary>
                private int errorCode;
                /// <summary>
                /// Counts failed inserts over this instance's lifetime; TableParserEntrancePoint
                /// creates a new instance for each flush.
                /// </summary>
                private int totalCounter;
                private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

                /// <summary>
                /// Creates the insert command for a single row
                /// </summary>
                /// <param name="row"></param>
                /// <returns></returns>
                public SQLiteCommand CreateInsertCommand(RowInfo row)
                {
                    SQLiteCommand cmd = new SQLiteCommand();
                    StringBuilder sqlList = new StringBuilder();
                    // The table name is quoted as an identifier in the SQL, while each value is
                    // bound as a parameter.
                    sqlList.Append("insert into " + Quote(row.TableName) + " values(");

                    int paramIndex = 0;
                    // The insert names no columns, so values land by position. For example, Values
                    // {"7", "null"} for table T gives insert into "T" values(:p0, :p1,
                    // :tupleNumber, :binaryStartPos, :binaryLength), with p0 = "7" and p1 = NULL.
                    foreach (string s in row.Values)
                    {
                        string paramName = "p" + paramIndex++;
                        sqlList.Append(":" + paramName + ", ");

                        // Values must not contain null entries, since Equals is called on each
                        // one. The parser's "null" marker becomes DBNull.
                        if (!s.Equals("null"))
                        {
                            cmd.Parameters.Add(new SQLiteParameter(paramName, s));
                        }
                        else
                        {
                            cmd.Parameters.Add(new SQLiteParameter(paramName, DBNull.Value));
                        }
                    }

                    // The three bookkeeping values are bound as strings and fill the last three
                    // columns that CreateTables adds: tableRecordCounter, binaryPosStart and
                    // binaryPosEnd.
                    sqlList.Append(":tupleNumber, :binaryStartPos, :binaryLength)");
                    cmd.Parameters.Add(new SQLiteParameter("tupleNumber", row.TupleNumber.ToString()));
                    cmd.Parameters.Add(new SQLiteParameter("binaryStartPos", row.BinaryStartPos.ToString()));
                    cmd.Parameters.Add(new SQLiteParameter("binaryLength", row.BinaryLength.ToString()));

                    cmd.CommandText = sqlList.ToString();

                    return cmd;
                }

                /// <summary>
                /// Executes a non query (insertion handler)
                /// </summary>
                /// <param name="sQlList">A list of rows consisting of the SQL, see: RowInfo</param>
                /// <param name="ttj">The className that runs this table test job</param>
                /// <param name="constringType"></param>
                /// <param name="insertTableName"></param>
                /// <param name="fkList"></param>
                public void executeNonQueryFK_on(List<RowInfo> sQlList, TableTestOldJob ttj, string constringType, 
                    string insertTableName, List<FkInfo> fkList)
                {
                    // The database file is DBCreationFolder combined with the AVID's FullID
                    // followed by constringType, for example ".av".
                    string sPath = System.IO.Path.Combine(Prinonia.Properties.Settings.Default.DBCreationFolder, ttj.Mapping.AVID.FullID + constringType);
                    SQLiteConnectionStringBuilder cs = new SQLiteConnectionStringBuilder();
                    cs.DataSource = sPath;

                    string connectionString = string.Empty;
                    string fkOnOff = string.Empty;

                    if (constringType.Equals(".av"))
                    {
                        connectionString = cs.ConnectionString;
                        fkOnOff = "OFF";
                    }

                    if (constringType.Equals(".model"))
                    {
                        connectionString = cs.ConnectionString;
                        fkOnOff = "ON";
                    }

                    using (var connection = new SQLiteConnection(connectionString))
                    {
                        connection.Open();
                        using (var PragmaCmd = new SQLiteCommand())
                        {
                            StringBuilder sqlPragma = new StringBuilder();
                            sqlPragma.Append("PRAGMA foreign_keys = " + fkOnOff + ";");
                            PragmaCmd.Connection = connection;
                            PragmaCmd.CommandText = sqlPragma.ToString();
                            PragmaCmd.ExecuteNonQuery();
                        }
                        
                        // All rows go through one transaction, committed once after the loop.
                        using (var transaction = connection.BeginTransaction())
                        {
                            foreach (RowInfo ri in sQlList)
                            {
                                // A failing row is logged under insertTableName and counted, and
                                // the loop continues, so the commit keeps every row that
                                // succeeded. The target table comes from each row's own TableName;
                                // insertTableName only appears in the message. Exceptions other
                                // than SQLiteException leave the loop before Commit.
                                try
                                {
                                    using (var command = CreateInsertCommand(ri))
                                    {
                                        command.Connection = connection;
                                        errorCode = command.ExecuteNonQuery();
                                    }
                                }
                                catch (SQLiteException sqlEx)
                                {
                                    ttj.Log(Tables.OtherSQLErr, "", "Fejl ved indsætning i " + insertTableName + ": " + sqlEx.Message, 0);
                                    totalCounter++;                                    
                                }
                            }
                            
                            transaction.Commit();
                        }
                    }    
                }

                /// <summary>
                /// Creates, anew, one table in the .av for each table the job tests: the table's
                /// columns from the .test in colNumber order (c1, c2, ...), followed by the three
                /// bookkeeping columns the inserts end with.
                /// </summary>
                public void CreateTables(TableTestOldJob ttj)
                {
                    string folder = Prinonia.Properties.Settings.Default.DBCreationFolder;
                    var tables = new Dictionary<string, List<string>>();
                    using (var test = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = System.IO.Path.Combine(folder, ttj.Mapping.AVID.FullID + ".test") }.ConnectionString))
                    {
                        test.Open();
                        // Table names come from the job's tables records; a name read twice keeps
                        // the columns from its last read.
                        for (int i = 0; i < ttj.context.DataProxy.GetRecordCount("tables"); i++)
                        {
                            string tableName = ttj.context.DataProxy.GetValue("tables", "tableName", i).ToString();
                            var columns = new List<string>();
                            // Columns are sorted by the integer after the first character of
                            // colNumber, so c10 comes after c9, where text order would place it
                            // between c1 and c2.
                            using (var cmd = new SQLiteCommand("SELECT colName FROM columns WHERE tableName = :tableName ORDER BY CAST(SUBSTR(colNumber, 2) AS INTEGER)", test))
                            {
                                cmd.Parameters.Add(new SQLiteParameter("tableName", tableName));
                                using (var reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        columns.Add(reader.GetString(0));
                                    }
                                }
                            }
                            tables[tableName] = columns;
                        }
                    }

                    using (var av = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = System.IO.Path.Combine(folder, ttj.Mapping.AVID.FullID + ".av") }.ConnectionString))
                    {
                        av.Open();
                        foreach (var table in tables)
                        {
                            // Each table is dropped if present and created again without column
                            // types. A table with no columns in .test gets only the three
                            // bookkeeping columns.
                            string ddl = "DROP TABLE IF EXISTS " + Quote(table.Key) + ";CREATE TABLE " + Quote(table.Key) + " ("
                                + string.Concat(table.Value.Select(c => Quote(c) + ", ")) + "tableRecordCounter, binaryPosStart, binaryPosEnd)";
                            // The DROP and the CREATE run as separate commands after the split at
                            // the semicolon.
                            foreach (string statement in GetListsOfDDLs(ddl))
                            {
                                using (var cmd = new SQLiteCommand(statement, av))
                                {
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Wraps a name in double quotes and doubles any quote inside it; for example, a"b
                /// becomes "a""b".
                /// </summary>
                private static string Quote(string name)
                {
                    return "\"" + name.Replace("\"", "\"\"") + "\"";
                }

                /// <summary>
                /// Splits a string of statements at each semicolon
                /// </summary>
                /// <param name="sqls"></param>
                /// <returns></returns>
                private IEnumerable<string> GetListsOfDDLs(string sqls)
                {
                    // The Select passes each piece through unchanged. Empty pieces, such as the
                    // one after a trailing semicolon, are kept.
                    return sqls.Split(';').Select(item => item);
                }
            }
        }
    }
}
