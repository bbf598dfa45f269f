namespace Telvevio.EntityExtensions.TableIndex
    {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Telvevio.DomainEntities.TableIndex;
    using Telvevio.Common.ExtensionMethods;

    /// <summary>
    /// Extensions for primary key.
    /// </summary>
    public static class PrimaryKeyExtensions
        {
        /// <summary>
        /// Gets a query that will return all distinct rows.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <returns>A string with a query which returns distinct rows.</returns>
        public static string GetDistinctRowsQuery(this PrimaryKey pk)
            {
            // The count is of distinct key tuples, so comparing it with the total row count shows
            // whether any key value repeats.
            return @"SELECT COUNT(1) FROM (SELECT DISTINCT {Columns} FROM {TableName})".FormatWith(
                new
                    {
                    Columns = pk.Columns.SmartToString(),
                    TableName = pk.ParentTable.Name
                    });
            }

        /// <summary>
        /// Gets a query returning the total number of rows.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <returns>A string with a query which returns the total rows.</returns>
        public static string GetTotalRowsQuery(this PrimaryKey pk)
            {
            return @"SELECT COUNT(1) FROM {TableName}".FormatWith(new { TableName = pk.ParentTable.Name });
            }

        /// <summary>
        /// Gets a query which returns the number of null rows.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <returns>A query returning the number of null rows.</returns>
        public static string GetNullRowsQuery(this PrimaryKey pk)
            {
            // One IS NULL test per key column; they are joined with OR below, so a row matches
            // when any one key column is null, not only when all are.
            var conditions = pk.Columns.Select(col => @"{Column} IS NULL".FormatWith(new { Column = col })).ToList();
            return @"SELECT {Columns} FROM {TableName} WHERE {Conditions}".FormatWith(
                new
                    {
                    Columns = pk.Columns.SmartToString(),
                    TableName = pk.ParentTable.Name,
                    Conditions = conditions.SmartToString(" OR ")
                    });
            }

        /// <summary>
        /// Gets the null rows query.
        /// </summary>
        /// <param name="pk">The pk.</param>
        /// <returns>System.String.</returns>
        public static string GetNullRowsCountQuery(this PrimaryKey pk)
            {
            // Wraps the null-row selection as a subquery so the count always matches the rows that
            // GetNullRowsQuery would list.
            return @"SELECT COUNT(1) FROM ({SubQuery})".FormatWith(new { SubQuery = pk.GetNullRowsQuery() });
            }

        /// <summary>
        /// Gets a query which returns the number of distinct error rows.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <param name="limit">The number of rows to return (default: 0; no limit).</param>
        /// <returns>A query returning the number of error rows.</returns>
        public static string GetDistinctErrorRowsQuery(this PrimaryKey pk, int limit = 0)
            {
            // Each result row is one duplicated key tuple with its occurrence count C; HAVING C >
            // 1 keeps only tuples that appear more than once.
            var queryWithGroupByFormat = "SELECT {Columns}, COUNT (1) AS C FROM {TableName} GROUP BY {Columns} HAVING C > 1 {limitClause}";

            string limitClause;
            // Zero or a negative limit means no LIMIT clause, so every duplicate group is
            // returned.
            if (limit > 0)
                {
                limitClause = "LIMIT {Limit}".FormatWith(new { Limit = limit.ToString(CultureInfo.InvariantCulture) });
                }
            else
                {
                limitClause = string.Empty;
                }

            // Columns fills both the select list and the GROUP BY list, so both always name the
            // same key columns in the same order.
            return queryWithGroupByFormat.FormatWith(
            new
                {
                    Columns = pk.Columns.SmartToString(),
                    TableName = pk.ParentTable.Name,
                    limitClause,
                });
            }

        /// <summary>
        /// Gets a query which selects the error rows.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <returns>The query as a string.</returns>
        public static string GetDistinctErrorRowsCountQuery(this PrimaryKey pk)
            {
            // Passes -1 so no LIMIT is applied; the count is then the number of distinct
            // duplicated key tuples, not the number of rows involved. Two tuples each appearing
            // three times give 2, not 6.
            return @"SELECT COUNT(1) FROM ({DistinctErrorRows})".FormatWith(new { DistinctErrorRows = pk.GetDistinctErrorRowsQuery(-1) });
            }

        /// <summary>
        /// Gets the query to select whitespace rows.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <param name="limit">The limit, if desired.</param>
        /// <returns>The query to select whitespace rows.</returns>
        public static string GetWhiteSpaceRowsQuery(this PrimaryKey pk, int limit)
            {
            var queryFormat = "SELECT {Columns} FROM {TableName} WHERE {Conditions} {LimitClause}";
            // Per column, four patterns catch a leading space, a trailing space, a trailing tab
            // and a leading tab; X'09' is the tab byte joined on with ||.
            var criteria = pk.Columns.Select(col => @"SUBSTR({Column},0) LIKE ' %' OR SUBSTR({Column},0) LIKE '% ' OR SUBSTR({Column},0) LIKE '%'||X'09' OR SUBSTR({Column},0)  like X'09'||'%' ".FormatWith(
                new
                    {
                    Column = col
                    }))
                .ToList();

            // As in GetDistinctErrorRowsQuery, a limit of zero or below leaves the clause empty.
            string limitClause = limit > 0 ? "LIMIT {Limit}".FormatWith(new { Limit = limit.ToString(CultureInfo.InvariantCulture) }) : string.Empty;

            // The per-column criteria are joined with OR, so a row is listed when any key column
            // has leading or trailing whitespace.
            var query = queryFormat.FormatWith(
                new
                    {
                    Columns = pk.Columns.SmartToString(),
                    TableName = pk.ParentTable.Name,
                    Conditions = criteria.SmartToString(" OR "),
                    LimitClause = limitClause
                    });

            return query;
            }

        /// <summary>
        ///     Gets the query to select whitespace rows or row counts.
        /// </summary>
        /// <param name="pk"> </param>
        /// <returns>The query to select whitespace rows.</returns>
        public static string GetWhiteSpaceRowsCountQuery(this PrimaryKey pk)
            {
            // Passes -1 so the inner selection has no LIMIT and the count covers every matching
            // row.
            return @"SELECT COUNT(1) FROM ({SubQuery})".FormatWith(new { SubQuery = pk.GetWhiteSpaceRowsQuery(-1) });
            }

        /// <summary>
        /// Determines if a column in a primary key constraint is nullable.
        /// </summary>
        /// <param name="pk">The primary key constraint.</param>
        /// <returns>The list of columns that are nullable.</returns>
        public static IEnumerable<Column> IsNullable(this PrimaryKey pk)
            {
            // Despite the name this returns the nullable key columns rather than a bool; an empty
            // result means no key column is nullable. Key columns whose names are absent from the
            // table are skipped here and show up in GetMissingParentColumns.
            var c =
                pk.ParentTable.Columns.Select(x => x)
                    .Where(x => pk.Columns.Contains(x.Name))
                    .Where(x => x.Nullable);

            return c;
            }

        /// <summary>
        /// Gets the primary key columns that are missing from the parent table.
        /// </summary>
        /// <param name="pk">The primary key.</param>
        /// <returns>The names of the primary key columns missing from the parent table.</returns>
        public static IEnumerable<string> GetMissingParentColumns(this PrimaryKey pk)
            {
            // Except also removes duplicates, so a key column listed twice and missing from the
            // table is reported once.
            return pk.Columns.Select(x => x).Except(pk.ParentTable.Columns.Select(x => x.Name));
            }
        }
    }
