/*
 * Loads the rows of a table test job into the .av SQLite database. EntrancePoint checks the job,
 * has databaseEntrance recreate the target tables, then pulls tuples from the job one at a time.
 * It parses the row elements of each tuple's XML fragment into lists of column values and passes
 * them to FillBuffer. bufferHandler writes the buffered rows through
 * databaseEntrance.executeNonQueryFK_on when the table name changes, when the buffer reaches
 * BUFFER_SIZE rows, and after the last tuple. bufferList, tupleCounter and TTJ are instance state
 * shared by these methods, so TTJ must be set before the first flush.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using log4net;
using static Prinonia.Common.Error;
using System.Linq;

using System.Linq.Expressions;
using System.Reflection;
using System.Text;

using Prinonia.Common;

using Telvevio.EntityExtensions;
using Prinonia.Common.Log;
    using System.Runtime.Remoting.Messaging;

namespace Prinonia
{
    namespace Test
    {
        namespace Structure
        {
            public class TableParserEntrancePoint
            {
                /// <summary>
                /// Counts the rows added since the last flush; it is reset on each table change and
                /// on each size-triggered flush.
                /// </summary>
                private int tupleCounter;
                /// <summary>
                /// Flush threshold: 1000 * 1000 = 1,000,000 buffered rows.
                /// </summary>
                private const int BUFFER_SIZE = 1000 * 1000;

                /// <summary>
                /// Job stored by EntrancePoint for bufferHandler, which passes it on to build the
                /// database path and to log insert errors.
                /// </summary>
                private TableTestOldJob TTJ;

                /// <summary>
                /// Stands in for an empty column. CreateInsertCommand turns it into a database
                /// NULL, so a column whose text is literally null is stored as NULL as well.
                /// </summary>
                private const string nullValue = "null";

                /// <summary>
                /// Rows waiting to be written. A table change flushes first, so the buffer holds
                /// rows of a single table at a time.
                /// </summary>
                private List<RowInfo> bufferList = new List<RowInfo>();

                private ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

                public void EntrancePoint(TableTestOldJob ttj)
                {
                    ttj.CheckTableFolderSequence();

                    ttj.CheckForNonTestableTables();

                    TTJ = ttj;

                    // Tables are dropped and recreated before any row is read, so every run fills
                    // empty tables.
                    new databaseEntrance().CreateTables(ttj);

                    string xmlString = string.Empty;
                    bool lastTuple = false;

                    SATuple tu;
                    tu = new SATuple();

                    List<string> columns = new List<string>();

                    try
                    {
                        while (!lastTuple)
                        {
                            // tua keeps a copy of the previous tuple, so that table's name and
                            // foreign keys can still be passed to a flush after tu moves on.
                            SATuple tua = new SATuple(tu);

                            tu = ttj.GetNextTuple();

                            // A tuple whose XML text is null marks the end of the job's tuples.
                            if (tu.xmlFragment.xmlText == null)
                            {
                                lastTuple = true;
                            }
                            else
                            {

                                // On a table change, the previous table's rows are written before
                                // any row of the new table is buffered. The empty-name check skips
                                // this when the previous tuple carries no table name.
                                if (!tu.TableName.Equals(tua.TableName) && !string.IsNullOrEmpty(tua.TableName))
                                {
                                    tupleCounter = 0;
                                    bufferHandler(tua.TableName, tua.ForeignKeys);
                                }
                                xmlString = tu.xmlFragment.xmlText;
                                xmlString = xmlString.Trim();
                                Encoding.Unicode.GetString(Encoding.Unicode.GetPreamble());
                            }

                            if (!lastTuple)
                            {
                                // Fragments that begin with an XML declaration or a table element
                                // are not parsed and yield no rows.
                                if (!xmlString.StartsWith(@"<?xml version=")
                                  && !xmlString.StartsWith(@"<table")
                                     )
                                {
                                    // The text is parsed as an element fragment, with namespace
                                    // processing off and no resolver, so no external resources are
                                    // fetched.
                                    XmlTextReader xmlreader = new XmlTextReader(xmlString, XmlNodeType.Element, null);
                                    //XmlTextReader do not have wellformedness objects for exceptions handling
                                    xmlreader.WhitespaceHandling = WhitespaceHandling.All;
                                    xmlreader.Namespaces = false;
                                    xmlreader.XmlResolver = null;

                                    XmlDocument xmlDoc = new XmlDocument();
                                    xmlDoc.Load(xmlreader);

                                    // Each row element becomes one buffered row, and its child
                                    // nodes in document order become the column values. For
                                    // example, <row><c1>5</c1><c2/></row> gives {"5", "null"}.
                                    XmlNodeList nodeList = xmlDoc.GetElementsByTagName("row");
                                    foreach (XmlElement rowElement in nodeList)
                                    {
                                        XmlNodeList rowChildNodes = rowElement.ChildNodes;
                                        int columnCounter = rowChildNodes.Count;

                                        foreach (XmlNode columnNode in rowChildNodes)
                                        {
                                            // if the columnvalue is null.
                                            if (String.IsNullOrEmpty(columnNode.InnerText))
                                            {
                                                columns.Add(nullValue);
                                            }
                                            else
                                            {
                                                string colValue = columnNode.InnerText;

                                                columns.Add(colValue);
                                            }
                                        }
                                        FillBuffer(columns, tu);
                                        columns.Clear();
                                    }
                                    xmlreader.Close();
                                }
                            }
                            else
                            {
                                // After the last tuple, the remaining rows of the final table are
                                // written.
                                bufferHandler(tua.TableName, tua.ForeignKeys);
                                if (Log.IsDebugEnabled) Log.Debug("Tømmer buffer (afslutning): " + tua.TableName);
                            }
                        }
                    }
                    catch (XmlException XmlEx)
                    {
                        // Either catch ends the whole load: no further tuples are read, and rows
                        // still in the buffer are not written. An exception rethrown by
                        // bufferHandler ends up here too. The message names the table of the tuple
                        // being processed.
                        ttj.Log(XmlParser.Wellformedness, "", "XML fejl ved indlæsning af tabel " + tu.TableName + ": " + XmlEx.Message, 0);
                    }
                    catch (Exception ex)
                    {
                        ttj.Log(XmlParser.XMLValidation, "", "Fejl ved indlæsning af tabel " + tu.TableName + ": " + ex.Message, 0);
                    }
                }

                /// <summary>
                /// Wraps one row's values in a RowInfo that carries the tuple's table name, tuple
                /// number, and binary start and length. It flushes once BUFFER_SIZE rows have been
                /// added since the last reset.
                /// </summary>
                private void FillBuffer(List<string> columnsValues, SATuple tu)
                {
                    RowInfo ri = new RowInfo();
                    ri.TableName = tu.TableName;

                    // ToArray copies the values, so the caller can clear and reuse its list for
                    // the next row.
                    ri.Values = columnsValues.ToArray();
                    ri.BinaryStartPos = tu.xmlFragment.binaryStartPos;
                    ri.BinaryLength = tu.xmlFragment.binaryLength;
                    ri.TupleNumber = tu.TupleNumber;

                    bufferList.Add(ri);

                    tupleCounter++;

                    if (tupleCounter >= BUFFER_SIZE)
                    {
                        tupleCounter = 0;
                        bufferHandler(tu.TableName, tu.ForeignKeys);
                    }
                }

                /// <summary>
                /// Er programmet kommer helt hertil, sztarter buffer handler.
                /// </summary>
                private void bufferHandler(string curentTableName, List<FkInfo> fkInformation)
                {
                    // Every flush writes to the .av database, where executeNonQueryFK_on turns
                    // foreign key enforcement off.
                    try
                    {
                        databaseEntrance dbEntrance = new databaseEntrance();
                        dbEntrance.executeNonQueryFK_on(bufferList, TTJ,
                            ".av", curentTableName, fkInformation);
                        // The buffer is cleared only after a successful write; after an exception
                        // the rows stay in the buffer.
                        bufferList.Clear();
                    }
                    catch (Exception ex)
                    {
                        // Failures are shown in a message box, which blocks the loading loop until
                        // it is closed, and are then passed on so the caller records them in the job log.
                        System.Windows.Forms.MessageBox.Show(ex.Message + "Fejltype 13");
                        throw;
                    }
                }
            }
        }
    }
}
