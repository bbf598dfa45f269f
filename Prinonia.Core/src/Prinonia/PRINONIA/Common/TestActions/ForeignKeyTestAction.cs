/*
 * Checks every foreign key of every table in the job's table index, first against the declared
 * structure and then against the data in the job's .av SQLite file. Structural findings come from
 * GetMismatches. Data counts run through PrimaryKeyTestAction.Count only for keys whose tables and
 * columns all exist. Findings are gathered in a list and written to the job log only after both
 * connections are closed, so a failing key never stops the others.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Prinonia.Common;
using Prinonia.Entities.Archive;
using Telvevio.Common.ExtensionMethods;
using Telvevio.DomainEntities.TableIndex;
using Telvevio.DomainEntities.TableIndex.Extensions;
using Telvevio.EntityExtensions.TableIndex;

namespace Prinonia.PRINONIA.Common.TestActions
{
    /// <summary>
    /// Tests each foreign key: its referenced table and both sides' columns must exist, it must
    /// reference the whole primary key and only it, with columns of the same type ("4.3",
    /// Tables.ForeignKeyMismatch). Then its values in the .av must all be found in the
    /// referenced table ("4.2", Tables.ForeignKeyViolation); rows with NULL in the key are
    /// named as information ("4.23", Tables.ForeignKeyEmpty).
    /// </summary>
    public class ForeignKeyTestAction : IPrinoniaAction
    {
        public void Run(Job job)
        {
            var logEvents = new List<LogEvent>();
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            using (var av = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Path.Combine(Properties.Settings.Default.DBCreationFolder, job.Mapping.AVID.FullID + ".av") }.ConnectionString))
            {
                av.Open();
                // Tables of all table indexes in the test database, flattened into one list so
                // progress can be counted across them.
                var tables = uow.GetRepository<TableIndex>().All().ToList().SelectMany(ti => ti.Tables).ToList();
                for (int i = 0; i < tables.Count; i++)
                {
                    // Progress is reported before each table: with 8 tables the fourth shows 3 *
                    // 100 / 8 = 37, and 100 is never reached here.
                    job.ReportProgress(i * 100 / tables.Count, tables[i].Name);
                    foreach (var fk in tables[i].ForeignKeys)
                    {
                        // Mismatches are reported even for keys that can't be run against the
                        // data.
                        var mismatches = GetMismatches(fk);
                        foreach (var text in mismatches)
                        {
                            logEvents.Add(PrimaryKeyTestAction.Finding(Error.Tables.ForeignKeyMismatch, fk.ParentTableName, fk.Name, text));
                        }
                        // Keys whose columns do not exist cannot be looked up in the .av.
                        if (fk.GetReferencedTable() == null || fk.GetMissingParentColumns().Any() || fk.GetMissingReferencedColumns().Any())
                        {
                            continue;
                        }

                        try
                        {
                            // Total and matching rows are counted only when some key value has no
                            // match; the null count below runs in either case.
                            long orphans = PrimaryKeyTestAction.Count(av, fk.GetDistinctErrorRowsCountQuery());
                            if (orphans > 0)
                            {
                                long total = PrimaryKeyTestAction.Count(av, fk.GetTotalRowsQuery());
                                long matches = PrimaryKeyTestAction.Count(av, fk.GetActualMatchesQuery());
                                logEvents.Add(PrimaryKeyTestAction.Finding(Error.Tables.ForeignKeyViolation, fk.ParentTableName, fk.Name,
                                    orphans + " nøgleværdi(er) findes ikke i " + fk.ReferencedTable + " (" + matches + " af " + total + " rækker har en match)"));
                            }

                            long nulls = PrimaryKeyTestAction.Count(av, fk.GetNullRowsCountQuery());
                            if (nulls > 0)
                            {
                                logEvents.Add(PrimaryKeyTestAction.Finding(Error.Tables.ForeignKeyEmpty, fk.ParentTableName, fk.Name, nulls + " række(r) har NULL i nøglen"));
                            }
                        }
                        catch (SQLiteException e)
                        {
                            // Any failing count becomes a violation finding for this key and the
                            // loop goes on; findings already added for the key remain.
                            logEvents.Add(PrimaryKeyTestAction.Finding(Error.Tables.ForeignKeyViolation, fk.ParentTableName, fk.Name, "nøglen kunne ikke testes: " + e.Message));
                        }
                    }
                }
            }

            foreach (var logEvent in logEvents)
            {
                job.Log.LogError(logEvent);
            }
        }

        /// <summary>
        /// What is wrong with the key as the table index declares it.
        /// </summary>
        private static List<string> GetMismatches(ForeignKey fk)
        {
            // Collects one text per problem, so a key can get several mismatch findings.
            var result = new List<string>();
            var referencedTable = fk.GetReferencedTable();
            if (referencedTable == null)
            {
                result.Add("den refererede tabel " + fk.ReferencedTable + " findes ikke");
            }

            var missingColumns = fk.GetMissingParentColumns().ToList();
            if (missingColumns.Count > 0)
            {
                result.Add("kolonnen " + missingColumns.SmartToString() + " findes ikke i tabellen");
            }

            var missingReferenced = fk.GetMissingReferencedColumns().ToList();
            if (missingReferenced.Count > 0)
            {
                result.Add("kolonnen " + missingReferenced.SmartToString() + " findes ikke i " + fk.ReferencedTable);
            }

            // Without a referenced table or its primary key there is nothing to compare against,
            // so the primary-key and type checks are skipped.
            if (referencedTable == null || referencedTable.PrimaryKey == null)
            {
                return result;
            }

            // These are references that point at a column outside the primary key; the next check
            // finds primary-key columns that no reference covers. Together they require the key to
            // reference the whole primary key and nothing else.
            var nonPrimary = fk.GetNonPrimaryReferences().Select(r => r.Referenced).ToList();
            if (nonPrimary.Count > 0)
            {
                result.Add("kolonnen " + nonPrimary.SmartToString() + " i " + fk.ReferencedTable + " hører ikke til primærnøglen");
            }

            var missingPrimary = fk.GetMissingPrimaryColumns().ToList();
            if (missingPrimary.Count > 0)
            {
                result.Add("primærnøglekolonnen " + missingPrimary.SmartToString() + " i " + fk.ReferencedTable + " refereres ikke");
            }

            // Types are compared only where both columns exist, so a missing column is reported
            // once, above, and not again as a type mismatch.
            foreach (var reference in fk.References.Where(r => r.ConstraintFieldExists() && r.ReferencedFieldExists()))
            {
                if (!reference.ReferencedFieldHasMatchingDataType())
                {
                    result.Add("kolonnen " + reference.Column + " (" + reference.ConstraintFieldType() + ") har en anden type end " + fk.ReferencedTable + "." + reference.Referenced + " (" + reference.ReferencedFieldType() + ")");
                }
            }

            return result;
        }
    }
}
