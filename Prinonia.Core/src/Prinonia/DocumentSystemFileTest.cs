/*
 * Runs the whole document and case relation check in its constructor, using the tables and
 * foreign-key paths that the job has already worked out. It first logs tables that lie on no path
 * and tables listed as holding both identifications. It then opens the job's SQLite file and runs
 * four count queries for each path, logging counts and orphan percentages. After that it runs the
 * same counts over all paths together, stores the related views through the job, and logs the
 * totals. Each count or total goes to the error table when its orphan count is above zero, and to
 * the info table otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using Prinonia.Common;
using static Prinonia.Common.Error;
using Telvevio.Common.ExtensionMethods;
using Devart.Data.SQLite;
using Prinonia.Properties;


namespace Prinonia
{
    public class DocumentSystemFileTest
    {
        public DocumentSystemFileTest(DocumentSystemFileTestOldJob oldJob )
        {
            Tables logForTable = Tables.PrimaryKeyMissing;


            // A table counts as orphaned when no node of any found path carries its name, so it
            // cannot be joined to any table of the other kind.
            var orphanedDocTables = oldJob.Relations.getOrphanedDocTables();
            if (orphanedDocTables.Count>0)
            {
                oldJob.Log(Tables.DocumentSysFileRelationError,"", "Tabeller med dokumentidentifikation, der ikke kan relateres til en anden tabel med sagsidentifikation:"+orphanedDocTables.SmartToString(","), 1);
            }
            var orphanedSystemFileTables = oldJob.Relations.getOrphanedSystemFileTables();
            if (orphanedSystemFileTables.Count>0)
            {
                oldJob.Log(Tables.DocumentSysFileRelationError, "", "Tabeller med sagsidentifikation, der ikke kan relateres til en anden tabel med dokumentidentifikation:" + orphanedSystemFileTables.SmartToString(","), 1);
            }
            



            var sqliteCSB = new SQLiteConnectionStringBuilder();
            // The database file is named after the job's full AVID with the ".av" extension,
            // inside the configured creation folder.
            sqliteCSB.DataSource = Path.Combine(Settings.Default.DBCreationFolder, oldJob.Mapping.AVID.FullID + ".av");
            // Collects case tables whose table name also appears among the document tables. Only
            // the table name is compared, not the column.
            var doubles = new List<KeyValuePair<string, string>>();
            foreach (var table in oldJob.Relations.sagsTabeller)
            {
                if (oldJob.Relations.dokTabeller.Exists(t => t.Key == table.Key))
                {
                    doubles.Add(table);
                }
            }

            foreach (KeyValuePair<string, string> t in doubles)
            {
                oldJob.Log(Tables.DocumentSysfileRelationInfo, "", "Tabellen " + t.Key+ " indeholder både dokument- og sagsidentifikation", 0);
            }

            
            // All count queries below are read through the one transaction opened here, on this
            // single connection.
            using (var conn = new SQLiteConnection(sqliteCSB.ConnectionString))
            {
                conn.Open();
                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    // Each path links one document table to one case table through foreign keys,
                    // and each one is counted and logged on its own.
                    foreach (path path in oldJob.Relations.paths)
                    {
                        long docCount = 0;
                        long sfCount = 0;
                        long orphanedDocCount = 0;
                        long orphanedSfCount = 0;

                        using (var command = new SQLiteCommand(path.GetDocumentCountSQL(), tran))
                        {
                            // Convert.ToUInt32 throws when the scalar text is not a whole number
                            // within the unsigned 32-bit range.
                            docCount = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }
                        using (var command = new SQLiteCommand(path.GetSystemFileCountSQL(), tran))
                        {
                            sfCount = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }

                        using (var command = new SQLiteCommand(path.GetOrphanedDocumentCountSQL(), tran))
                        {
                            orphanedDocCount = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }
                        using (var command = new SQLiteCommand(path.GetOrphanedSystemFileCountSQL(), tran))
                        {
                            orphanedSfCount = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }
                        // For example, 3 orphaned documents out of 200 give 1.5, which the log
                        // shows as "1.50".
                        float orphanedDocPrcnt = ((float)orphanedDocCount / (float)docCount) * 100;
                        float orphanedSFPrcnt = ((float)orphanedSfCount / (float)sfCount) * 100;

                        string relationDescribtion = path.ToString();


                        // The path's text form heads the two count lines that follow it in the
                        // log.
                        oldJob.Log(Tables.DocumentSysfileRelationInfo,
                            "",
                            "Tester Relation: " + relationDescribtion, 0);

                        // A single unrelatable document is enough to move this line to the error
                        // table.
                        if (orphanedDocCount > 0)
                        {
                            logForTable = Tables.DocumentSysFileRelationError;
                        }
                        else
                        {
                            logForTable = Tables.DocumentSysfileRelationInfo;
                        }
                        oldJob.Log(logForTable,
                            "",
                            "\t" + docCount + " dokumenter. Heraf " + orphanedDocCount + " (" + orphanedDocPrcnt.ToString("0.00") +
                            "%) der ikke kan relateres til en sag", 0);

                        if (orphanedSfCount > 0)
                        {
                            logForTable = Tables.DocumentSysFileRelationError;
                        }
                        else
                        {
                            logForTable = Tables.DocumentSysfileRelationInfo;
                        }
                        oldJob.Log(logForTable,
                         "",
                         "\t" + sfCount + " sager. Heraf " + orphanedSfCount + " (" + orphanedSFPrcnt.ToString("0.00") +
                         "%) der ikke kan relateres til et dokument", 1);

                    }

                    long docCountTotal = 0;
                    long sfCountTotal = 0;

                    long orphanedDocCountTotal = 0;
                    long orphanedSfCountTotal = 0;
                    // With no paths, the total queries are skipped and all four totals stay at
                    // zero until the shared tables below are added.
                    if (oldJob.Relations.paths.Count > 0)
                    {
                        using (var command = new SQLiteCommand(oldJob.Relations.GetDocSQLTotal(), tran))
                        {
                            docCountTotal = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }

                        using (var command = new SQLiteCommand(oldJob.Relations.GetSysFileSQLTotal(), tran))
                        {
                            sfCountTotal = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }

                        using (var command = new SQLiteCommand(oldJob.Relations.GetOrphanedDocSQLTotal(), tran))
                        {
                            orphanedDocCountTotal = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }

                        using (var command = new SQLiteCommand(oldJob.Relations.GetOrphanedSysFileSQLTotal(), tran))
                        {
                            orphanedSfCountTotal = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }
                        // The views are not run here. The job stores each name and query as a row
                        // of "Views".
                        oldJob.AddView("docOrphans", oldJob.Relations.GetOrphanedDocSQLView());
                        oldJob.AddView("sysFileOrphans", oldJob.Relations.GetOrphanedSysFileSQLView());


                        // Each filter value selects a different prefix and a different set of
                        // per-path queries in GetConnectedSQLTotalView.
                        oldJob.AddView("sysFileMatches", oldJob.Relations.GetConnectedSQLTotalView(tableFilter.systemfiles));
                        oldJob.AddView("docMatches", oldJob.Relations.GetConnectedSQLTotalView(tableFilter.documents));
                        oldJob.AddView("docMatchesWhere", oldJob.Relations.GetConnectedSQLTotalView(tableFilter.documentsWhere));
                        oldJob.AddView("sysFileMatchesWhere", oldJob.Relations.GetConnectedSQLTotalView(tableFilter.systemfilesWhere));
                    }

                    // This runs even when there are no paths. The full row count of each shared
                    // table is added to both totals. For example, totals of 500 and 80 plus a
                    // 20-row shared table become 520 and 100.
                    foreach (KeyValuePair<string, string> dtable in doubles)
                    {
                        long doubleCount = 0;
                        using (var command = new SQLiteCommand("SELECT COUNT(*) FROM "+dtable.Key, tran))
                        {
                            doubleCount = Convert.ToUInt32(command.ExecuteScalar().ToString());
                        }
                        docCountTotal += doubleCount;
                        sfCountTotal += doubleCount;
                    }



                    // These percentages use the totals after the shared-table rows have been
                    // added, while the orphan totals come only from the queries above.
                    float totalOrphanedPrcntDoc = ((float)orphanedDocCountTotal / (float)docCountTotal) * 100;
                    float totalOrphanedPrcntSf = ((float)orphanedSfCountTotal / (float)sfCountTotal) * 100;


                    if (orphanedDocCountTotal > 0)
                    {
                        logForTable = Tables.DocumentSysFileRelationError;
                    }
                    else
                    {
                        logForTable = Tables.DocumentSysfileRelationInfo;
                    }
                    // The total-documents line is logged before the total-cases line, and each
                    // picks its table from its own orphan total.
                    oldJob.Log(logForTable,"",
                        "Der findes samlet " + docCountTotal + " unikke dokumenter: hvoraf " + orphanedDocCountTotal +
                        " (" + totalOrphanedPrcntDoc.ToString("0.00") + "%) ikke kan relateres til sager", 1);

                    if (orphanedSfCountTotal > 0)
                    {
                        logForTable = Tables.DocumentSysFileRelationError;
                    }else
                    {
                        logForTable = Tables.DocumentSysfileRelationInfo;
                    }
                    oldJob.Log(logForTable,"",
                        "Der findes samlet " + sfCountTotal + " unikke sager: hvoraf " + orphanedSfCountTotal + " (" +
                        totalOrphanedPrcntSf.ToString("0.00") + "%) ikke kan relateres til dokumenter", 1);
                    
                }
            }
        }
    }
}
