/*
 * Reads the table index from the AV's test database and checks each table's primary key against
 * the rows in the AV's ".av" SQLite file. Run walks the tables in order, reports progress per
 * table, and collects a LogEvent for each problem found. Finding builds those events, and Count
 * runs a single count query on the open ".av" connection. The events are written to the job's log
 * only after both connections are closed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Prinonia.Common;
using Prinonia.Entities.Archive;
using Telvevio.Common.ExtensionMethods;
using Telvevio.DomainEntities.TableIndex;
using Telvevio.EntityExtensions.TableIndex;

namespace Prinonia.PRINONIA.Common.TestActions
{
    /// <summary>
    /// Tests each table's primary key: the key must be declared, name columns of the table that
    /// are not nullable, and its values in the .av must be unique, without NULLs and without
    /// leading or trailing whitespace. Findings are the events "4.0" (Tables.PrimaryKeyMissing)
    /// and "4.1" (Tables.PrimaryKeyViolation).
    /// </summary>
    public class PrimaryKeyTestAction : IPrinoniaAction
    {
        public void Run(Job job)
        {
            var logEvents = new List<LogEvent>();
            // The test database supplies the table index, and the ".av" file beside it in
            // DBCreationFolder supplies the rows that the count queries run against.
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            using (var av = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Path.Combine(Properties.Settings.Default.DBCreationFolder, job.Mapping.AVID.FullID + ".av") }.ConnectionString))
            {
                av.Open();
                // The tables of every table index are flattened into one list, so progress is
                // measured over all of them together.
                var tables = uow.GetRepository<TableIndex>().All().ToList().SelectMany(ti => ti.Tables).ToList();
                for (int i = 0; i < tables.Count; i++)
                {
                    var table = tables[i];
                    // This reports the share done before the current table: with 4 tables it
                    // reports 0, 25, 50 and 75, never 100.
                    job.ReportProgress(i * 100 / tables.Count, table.Name);
                    var pk = table.PrimaryKey;
                    // A table without key columns gets one finding and is skipped, so none of the
                    // later key checks run for it.
                    if (pk == null || pk.Columns.Count == 0)
                    {
                        logEvents.Add(Finding(Error.Tables.PrimaryKeyMissing, table.Name, "", "tabellen har ingen primærnøgle"));
                        continue;
                    }

                    var missing = pk.GetMissingParentColumns().ToList();
                    // All missing columns go into a single finding, and the table's remaining
                    // checks are skipped.
                    if (missing.Count > 0)
                    {
                        logEvents.Add(Finding(Error.Tables.PrimaryKeyMissing, table.Name, pk.Name, "nøglekolonnen " + missing.SmartToString() + " findes ikke i tabellen"));
                        continue;
                    }

                    // Each nullable key column adds its own finding, but the checks below still
                    // run.
                    foreach (var column in pk.IsNullable())
                    {
                        logEvents.Add(Finding(Error.Tables.PrimaryKeyViolation, table.Name, pk.Name, "nøglekolonnen " + column.Name + " må være NULL"));
                    }

                    try
                    {
                        // Each count that is above zero adds one finding, with the count in its
                        // text.
                        long duplicates = Count(av, pk.GetDistinctErrorRowsCountQuery());
                        if (duplicates > 0)
                        {
                            logEvents.Add(Finding(Error.Tables.PrimaryKeyViolation, table.Name, pk.Name, duplicates + " nøgleværdi(er) forekommer mere end én gang"));
                        }

                        long nulls = Count(av, pk.GetNullRowsCountQuery());
                        if (nulls > 0)
                        {
                            logEvents.Add(Finding(Error.Tables.PrimaryKeyViolation, table.Name, pk.Name, nulls + " række(r) har NULL i nøglen"));
                        }

                        long whiteSpace = Count(av, pk.GetWhiteSpaceRowsCountQuery());
                        if (whiteSpace > 0)
                        {
                            logEvents.Add(Finding(Error.Tables.PrimaryKeyViolation, table.Name, pk.Name, whiteSpace + " række(r) har blanktegn først eller sidst i nøglen"));
                        }
                    }
                    catch (SQLiteException e)
                    {
                        // A table that is not in the .av (its rows could not be loaded) is
                        // reported by the table test; here it is only named.
                        logEvents.Add(Finding(Error.Tables.PrimaryKeyViolation, table.Name, pk.Name, "nøglen kunne ikke testes: " + e.Message));
                    }
                }
            }

            // Findings are logged in the order they were found, after the using block has closed
            // both connections.
            foreach (var logEvent in logEvents)
            {
                job.Log.LogError(logEvent);
            }
        }

        /// <summary>
        /// The event of an Error.Tables code: its id is the error group and the code, "4.&lt;code&gt;".
        /// </summary>
        internal static LogEvent Finding(Error.Tables code, string table, string key, string text)
        {
            // With code Tables.PrimaryKeyViolation this gives "4.1", following the pattern in the
            // summary.
            var logEvent = new LogEvent { EventTypeId = (int)ErrorGroup.Tables + "." + (int)code };
            // The three tags are always added in this order. The key tag is an empty string when
            // the table has no key.
            logEvent.AddTag("Tabel", table);
            logEvent.AddTag("Nøgle", key);
            logEvent.AddTag("Fejl", text);
            return logEvent;
        }

        internal static long Count(SQLiteConnection connection, string sql)
        {
            // The command runs on the caller's open connection, which stays open after the command
            // is disposed.
            using (var command = new SQLiteCommand(sql, connection))
            {
                return System.Convert.ToInt64(command.ExecuteScalar());
            }
        }
    }
}
