namespace Telvevio.DomainEntities.TableIndex.Extensions
    {
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Telvevio.Common.ExtensionMethods;
    using Telvevio.EntityExtensions.TableIndex;

    /// <summary>
    /// Extensions for ForeignKey.
    /// </summary>
    public static class ForeignKeyExtensions
        {
        /// <summary>
        /// Gets a query that will return distinct rows not present in the parent.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <param name="limit">The number of rows to return (default: 0; no limit).</param>
        /// <returns>A string with a query which returns distinct rows not present in the parent.</returns>
        public static string GetDistinctErrorRowsQuery(this ForeignKey fk, int limit = 0)
            {
            string limitClause;
            // Zero or a negative limit leaves the LIMIT clause empty so every orphaned tuple is
            // returned.
            if (limit > 0)
                {
                limitClause = "LIMIT {Limit}".FormatWith(new { Limit = limit.ToString(CultureInfo.InvariantCulture) });
                }
            else
                {
                limitClause = string.Empty;
                }

            // Tuples that contain a null are filtered out first, since nulls are reported by
            // GetNullRowsQuery; EXCEPT then removes tuples present in the referenced table and
            // returns distinct values. The LIMIT applies to the result of the whole compound
            // select.
            const string QueryFormat =
                @"SELECT {ConstraintColumns} FROM {TableName} WHERE {whereClause} EXCEPT SELECT {ReferencedColumns} FROM {ReferencedTable} {limitClause}";
            // The where clause joins the columns with " IS NOT NULL AND " and appends a final " IS
            // NOT NULL". For columns a and b this gives "a IS NOT NULL AND b IS NOT NULL".
            var distinctErrorRowsQuery = QueryFormat.FormatWith(
                new
                {
                    ConstraintColumns = fk.References.Select(x => x.Column).ToList().SmartToString(),
                    TableName = fk.ParentTableName,
                    whereClause = fk.References.Select(x => x.Column).ToList().SmartToString(" IS NOT NULL AND ") + " IS NOT NULL",
                    ReferencedColumns = fk.References.Select(x => x.Referenced).ToList().SmartToString(),
                    ReferencedTable = fk.ReferencedTable,
                    limitClause
                });

            return distinctErrorRowsQuery;
            }

        /// <summary>
        ///     Gets a query that will return distinct rows not present in the parent.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>A string with a query which returns distinct rows not present in the parent.</returns>
        public static string GetDistinctErrorRowsCountQuery(this ForeignKey fk)
            {
            // Passes -1 so no LIMIT is applied and the count covers every distinct orphaned tuple.
            return @"SELECT COUNT(1) FROM ({DistinctErrorRows})".FormatWith(
                new
                    {
                    DistinctErrorRows = fk.GetDistinctErrorRowsQuery(-1)
                    });
            }

        /// <summary>
        /// Gets a query returning the total number of rows.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>A string with a query which returns the total rows.</returns>
        public static string GetTotalRowsQuery(this ForeignKey fk)
            {
            // Counts rowid, so the table must expose rowid for this query to run.
            return @"SELECT COUNT(rowid) FROM {TableName}".FormatWith(new { TableName = fk.ParentTableName });
            }

        /// <summary>
        /// Gets the query to count the rows that match a row in the referenced table.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>The query to count the rows that match a row in the referenced table.</returns>
        public static string GetActualMatchesQuery(this ForeignKey fk)
            {
            const string JoinCriteriaFormat = @"A.{ConstraintColumn} = B.{ReferencedColumn}";

            var criteria =
                fk.References.Select(
                    x =>
                        JoinCriteriaFormat.FormatWith(
                            new
                            {
                                ConstraintColumn = x.Column,
                                ReferencedColumn = x.Referenced
                            }))
                    .ToList();

            // DISTINCT on A.rowid counts each child row once, even when the join matches several
            // rows in the referenced table.
            const string QueryFormat =
                @"SELECT COUNT(DISTINCT A.rowid) FROM {TableName} AS A INNER JOIN {ReferencedTable} AS B ON {JoinCriteria}";

            var query = QueryFormat.FormatWith(
                new
                {
                    TableName = fk.ParentTableName,
                    ReferencedTable = fk.ReferencedTable,
                    JoinCriteria = criteria.SmartToString(" AND ")
                });

            return query;
            }

        /// <summary>
        /// Gets the query to select null foreign key rows.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>The query to select null foreign key rows.</returns>
        public static string GetNullRowsQuery(this ForeignKey fk)
            {
            const string queryFormat = "SELECT {Columns} FROM {TableName} WHERE {Conditions}";
            // Joined with OR below, so a row with a null in any one foreign-key column is
            // selected.
            var criteria = fk.References.Select(x => "{Column} IS NULL".FormatWith(new { Column = x.Column })).ToList();

            var query = queryFormat.FormatWith(
                new
                    {
                        Columns = fk.References.Select(x => x.Column).SmartToString(),
                        TableName = fk.ParentTableName,
                        Conditions = criteria.SmartToString(" OR ")
                    });

            return query;
            }

        /// <summary>
        ///     Gets the query to select null foreign key rows.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>The query to select null foreign key row counts.</returns>
        public static string GetNullRowsCountQuery(this ForeignKey fk)
            {
            return @"SELECT COUNT(1) FROM ({SubQuery})".FormatWith(new { SubQuery = fk.GetNullRowsQuery() });
            }

        /// <summary>
        /// Gets the non primary key references.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>A list of non primary references.</returns>
        public static IEnumerable<Reference> GetNonPrimaryReferences(this ForeignKey fk)
            {
            // ToList evaluates the filter at once, so later changes to the referenced table do not
            // alter the result.
            var references =
                fk.References.Where(rf => !rf.ReferencedFieldIsPrimaryKeyField()).ToList();

            return references;
            }

        /// <summary>
        /// Gets the primary key columns of the referenced table that are not referenced.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>The names of the primary key columns that are not referenced.</returns>
        public static IEnumerable<string> GetMissingPrimaryColumns(this ForeignKey fk)
            {
            // No null check, unlike GetMissingReferencedColumns; an unknown referenced table
            // throws when PrimaryKey is read.
            var parentTable = fk.GetReferencedTable();
            var colNames = fk.References.Select(x => x.Referenced);
            var missingPrimaryCols = parentTable.PrimaryKey.Columns.Except(colNames);
            return missingPrimaryCols;
            }

        /// <summary>
        ///     Gets the parent Table element this constraint is pointing to.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>The Table index parent if it can be determined; otherwise, null.</returns>
        public static Table GetReferencedTable(this ForeignKey fk)
            {
            // The table name match is case-sensitive; null when no table has that name.
            var table = fk.ParentTable.TableIndex.Tables.FirstOrDefault(x => x.Name.Equals(fk.ReferencedTable));
            return table;
            }

        /// <summary>
        /// Gets the missing parent columns.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>Returns a collection of missing parent columns.</returns>
        public static IEnumerable<string> GetMissingParentColumns(this ForeignKey fk)
            {
            var colNames = fk.References.Select(x => x.Column);
            var missingColumns = colNames.Except(fk.ParentTable.Columns.Select(x => x.Name));

            return missingColumns;
            }

        /// <summary>
        /// Gets the missing referenced columns.
        /// </summary>
        /// <param name="fk">The foreign key.</param>
        /// <returns>A string with the names of the missing columns (if any).</returns>
        public static IEnumerable<string> GetMissingReferencedColumns(this ForeignKey fk)
            { 
            // An empty list is returned when the referenced table is unknown, so callers can tell
            // that case only by calling GetReferencedTable.
            IEnumerable<string> missingColumns = new List<string>();
            var table = fk.GetReferencedTable();
            if (table != null)
                {
                var colNames = fk.References.Select(x => x.Referenced);
                missingColumns = colNames.Except(table.Columns.Select(x => x.Name));
                }

            return missingColumns;
            }
        }
    }
