/*
 * Builds a view of one database table for the navigation UI. The constructor takes the Table from
 * the node, or looks it up by name in the first TableIndex, and copies its metadata into a
 * TableInfoClass. It then creates one ColumnInfoClass per column, in column order, and exposes
 * them through a two-way enumerator. Numbering and key membership are fixed when each
 * ColumnInfoClass is built. Values, distinct values and null counts are queried from the live
 * database through GlobalSettings.AvFactory only when asked. A static counter shared by every
 * handler numbers columns across all tables.
 */
namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    using Prinonia.Repositories.Factories;
    using Prinonia.UI.Wpf.Workflow.Annotations;

    using Global;

    using Telvevio.Common.Repository;
    using Telvevio.DomainEntities.Navigation;
    using Telvevio.DomainEntities.TableIndex;

    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;

    public class TableNodeHandler
    {
        public TableNodeHandler([NotNull] NodeEntry tableNode)
        {
            if (tableNode == null)
            {
                throw new ArgumentNullException(nameof(tableNode));
            }

            // A null Subject falls back to a lookup by name; a non-null Subject that is not a
            // Table makes the cast throw InvalidCastException.
            var currentTable = (Table)tableNode.Subject ?? HaveToLookItemUpAgain(tableNode.Name);
            // The Lazy is read with .Value at once, so the initializer runs inside the
            // constructor, and AddColumns fills ColumnCollection as a side effect before
            // TableInformation is assigned.
            TableInformation = new Lazy<TableInfoClass>(() =>
                {
                    var tableInfoClass = new TableInfoClass
                        {
                            Name = currentTable.Name,
                            Description = currentTable.Description,
                            Folder = currentTable.Folder,
                            PrimaryKey = currentTable.PrimaryKey,
                            ForeignKeys = currentTable.ForeignKeys,
                            NoOfRows = currentTable.Rows,
                            NoOfColumns = currentTable.Columns.Count
                        };
                    AddColumns(currentTable);
                    return tableInfoClass;
                }).Value;

            // This runs after the initializer above, so the helper is given the list with every
            // column already added.
            ColumnInformations = TwoWayEnumeratorHelper.GetTwoWayEnumerator<ColumnInfoClass>(ColumnCollection);
        }

        public TableInfoClass TableInformation { get; }

        /// <summary>
        /// The property initializer runs before the constructor body, so the list exists when
        /// AddColumns adds to it.
        /// </summary>
        private IList<ColumnInfoClass> ColumnCollection { get; } = new List<ColumnInfoClass>();

        /// <summary>
        /// Adds one ColumnInfoClass per column in index order; each Lazy is read straight away, so
        /// the static counter advances in the same order as the columns.
        /// </summary>
        private void AddColumns(Table currentTable)
        {
            for (var colCounter = 0; colCounter < currentTable.Columns.Count; colCounter++)
            {
                var currentColumn = currentTable.Columns[colCounter];
                // ColumnNo is 1-based and counts within this table, so the first column gets 1;
                // declaring it inside the loop gives each closure its own value.
                var columnIndex = colCounter + 1;
                var colInfo = new Lazy<ColumnInfoClass>(
                    () =>
                        {
                            // AbsoluteColumnNo takes the counter before it is incremented: with
                            // the counter at 5 and three columns, they get 5, 6 and 7 and the
                            // counter ends at 8. Both counts start as the text N/A, and functional
                            // descriptions are joined with commas and no spaces.
                            var column = new ColumnInfoClass
                            {
                                AbsoluteColumnNo = AbsoluteCurrentColumnNo++,
                                TableName = currentColumn.TableName,
                                Name = currentColumn.Name,
                                Number =
                                    currentColumn
                                    .ColumnId,
                                Description = currentColumn.Description,
                                DefaultValue = currentColumn.DefaultValue,
                                DataType = currentColumn.Type,
                                OrigDataType = currentColumn.TypeOriginal,
                                NoOfDistinctValues = "N/A",
                                FunctionalDescription = string.Join(",", currentColumn.FunctionalDescriptions),
                                Nullable = currentColumn.Nullable,
                                NoOfNullValues = "N/A",
                                PrimaryKeyInfo = SetPrimaryKeyInfo(currentTable, currentColumn.Name),
                                ForeignKeyInfo = SetForeignKeyInfo(currentTable.ForeignKeys, currentColumn.Name),
                                ColumnNo = columnIndex
                            };
                            return column;
                        });

                var p = colInfo.Value;
                ColumnCollection.Add(p);
            }
        }

        /// <summary>
        /// Shared by every TableNodeHandler and never reset here, so numbering carries on across
        /// tables until some caller sets it.
        /// </summary>
        public static int AbsoluteCurrentColumnNo { get; set; }

        /// <summary>
        /// Runs a single-value query on a unit of work from AvFactory and returns the result as
        /// text. It returns N/A, the same text used for counts not yet loaded, when no factory is
        /// set. The casts throw InvalidCastException unless the factory and unit of work are those
        /// concrete types.
        /// </summary>
        private static string ExecuteScalarToString(string sql)
        {
            if (GlobalSettings.AvFactory == null)
            {
                return "N/A";
            }

            using (var uow =
                (Telvevio.Common.Repository.NHibernate.UnitOfWork)((PrinoniaBaseUowFactory)GlobalSettings.AvFactory).GetUnitOfWork())
            {
                using (var cmd = uow.Session.Connection.CreateCommand())
                {
                    cmd.CommandText = sql;
                    var result = cmd.ExecuteScalar();

                    return result.ToString();
                }
            }
        }

        /// <summary>
        /// Reads the TableIndex entries from the TestFactory repository and uses only the first. It
        /// returns the table whose Name matches exactly, case included, or null when there is no
        /// index or no match.
        /// </summary>
        private Table HaveToLookItemUpAgain(string tableName)
        {
            var tableIndex = ((IReadRepository<TableIndex>)((PrinoniaBaseUowFactory)GlobalSettings.TestFactory).GetUnitOfWork().GetRepository<TableIndex>()).All().FirstOrDefault();
            if (tableIndex == null)
            {
                return null;
            }
            return tableIndex.Tables.ToList().Find(t => t.Name == tableName);
        }

        /// <summary>
        /// Returns the first foreign key, in the given order, that has a reference on this column.
        /// Info is 1/ followed by the table's total foreign key count, so a match on a table with
        /// three keys gives 1/3. With no match, Info and Name stay empty and ReferencedTable stays
        /// null.
        /// </summary>
        private static ForeignKeyInfo SetForeignKeyInfo(IEnumerable<ForeignKey> foreignKeysFromTable, string columnName)
        {
            var foreignKeyInfo = default(ForeignKeyInfo);
            foreignKeyInfo.Info = string.Empty;
            foreignKeyInfo.Name = string.Empty;

            var foreignKeysCount = foreignKeysFromTable.ToList().Count;

            foreach (var foreignKey in foreignKeysFromTable.ToList())
            {
                foreach (var reference in foreignKey.References)
                {
                    // The first foreign key with a reference whose own-table Column equals the
                    // column name wins; later matches are ignored.
                    if (reference.Column == columnName)
                    {
                        foreignKeyInfo.ReferencedTable = foreignKey.ReferencedTable;
                        foreignKeyInfo.Info = $"1/{foreignKeysCount}";
                        foreignKeyInfo.Name = foreignKey.Name;
                        return foreignKeyInfo;
                    }
                }
            }

            return foreignKeyInfo;
        }

        /// <summary>
        /// When the column is in the key, Info is 1/ followed by the number of key columns, so a
        /// two-column key gives 1/2; otherwise Info is empty. Names are compared exactly.
        /// </summary>
        private static PrimaryKeyInfo SetPrimaryKeyInfo(Table currentTable, string columnName)
        {
            var primaryKeyInfo = default(PrimaryKeyInfo);
            primaryKeyInfo.Info = string.Empty;

            var totalNumberOfPkColumns = currentTable.PrimaryKey.Columns.Count;

            foreach (var currentTablePkColumn in currentTable.PrimaryKey.Columns)
            {
                if (currentTablePkColumn == columnName)
                {
                    primaryKeyInfo.Info = $"1/{totalNumberOfPkColumns}";
                    return primaryKeyInfo;
                }
            }

            return primaryKeyInfo;
        }


        /// <summary>
        /// Column metadata fixed at construction, plus methods that query the column's values from
        /// the database on demand.
        /// </summary>
        public class ColumnInfoClass
        {
            public int ColumnNo { get; internal set; }

            public string DataType { get; internal set; }

            public string DefaultValue { get; internal set; }

            public string Description { get; internal set; }

            public ForeignKeyInfo ForeignKeyInfo { get; internal set; }

            public string FunctionalDescription { get; internal set; }
            /// <summary>
            /// Always false for a column built here.
            /// </summary>
            public bool IsEmpty => false;

            public string Name { get; internal set; }

            public string NoOfDistinctValues { get; internal set; }

            public string NoOfNullValues { get; internal set; }

            public bool Nullable { get; internal set; }

            public string Number { get; internal set; }

            public string OrigDataType { get; internal set; }

            public PrimaryKeyInfo PrimaryKeyInfo { get; internal set; }
            public string TableName { get; internal set; }
            /// <summary>
            /// Unlike the other properties, this setter is public.
            /// </summary>
            public int AbsoluteColumnNo { get; set; }

            /// <summary>
            /// Builds the value query; with DISTINCT, each value is returned once. Name and
            /// TableName are inserted as given, so identifiers that need quoting must arrive
            /// quoted.
            /// </summary>
            private string ChooseSqlFOrDistinctOrNot(bool withDistinct)
            {
                var withDistinctStr = string.Empty;
                if (withDistinct)
                {
                    withDistinctStr = "DISTINCT";
                }

                return $"SELECT {withDistinctStr} {Name} AS strValue FROM {TableName} ORDER BY rowid;";
            }

            /// <summary>
            /// This is an iterator, so nothing runs until the sequence is enumerated, and each
            /// enumeration opens a new unit of work and command. It yields each value as text with
            /// a zero-based ordinal; a column with no Name yields nothing.
            /// </summary>
            private IEnumerable<Tuple<int, string>> FetchData(bool withDistinct = false)
            {
                if (Name == null)
                {
                    yield break;
                }

                var withDistinctStr = string.Empty;
                if (withDistinct)
                {
                    withDistinctStr = "DISTINCT";
                }

                var fromFileDataSqlString = $"SELECT {withDistinctStr} {Name} AS strValue FROM {TableName} ORDER BY rowid;";

                using (var uow =
                    (Telvevio.Common.Repository.NHibernate.UnitOfWork)((PrinoniaBaseUowFactory)GlobalSettings.AvFactory).GetUnitOfWork())
                {
                    var tally = 0;
                    using (var cmd = uow.Session.Connection.CreateCommand())
                    {
                        cmd.CommandText = fromFileDataSqlString;
                        // The command and unit of work are disposed when enumeration finishes or
                        // the enumerator is disposed early.
                        var dataReader = cmd.ExecuteReader(CommandBehavior.Default);

                        while (dataReader.Read())
                        {
                            yield return new Tuple<int, string>(tally++, dataReader["strValue"].ToString());
                        }
                    }
                }
            }

            /// <summary>
            /// Gives the same query and output as FetchData, with the SQL built by
            /// ChooseSqlFOrDistinctOrNot.
            /// </summary>
            private IEnumerable<Tuple<int, string>> FetchDataLines(bool withDistinct = false)
            {
                if (Name == null)
                {
                    yield break;
                }

                var fromFileDataSqlString = ChooseSqlFOrDistinctOrNot(withDistinct);

                using (var uow =
                    (Telvevio.Common.Repository.NHibernate.UnitOfWork)((PrinoniaBaseUowFactory)GlobalSettings.AvFactory).GetUnitOfWork())
                {
                    var tally = 0;
                    using (var cmd = uow.Session.Connection.CreateCommand())
                    {
                        cmd.CommandText = fromFileDataSqlString;
                        var dataReader = cmd.ExecuteReader(CommandBehavior.Default);

                        while (dataReader.Read())
                        {
                            yield return new Tuple<int, string>(tally++, dataReader["strValue"].ToString());
                        }
                    }
                }
            }

            public IEnumerable<Tuple<int, string>> GetData()
            {
                return FetchData();
            }

            /// <summary>
            /// Task.Run only creates the deferred sequence, so the query runs later, on whichever
            /// thread enumerates the result.
            /// </summary>
            public async Task<IEnumerable<Tuple<int, string>>> GetDataAsync()
            {
                return await Task.Run(() => FetchData()).ConfigureAwait(false);
            }

            public IEnumerable<Tuple<int, string>> GetDataLines()
            {
                return FetchDataLines();
            }

            public IEnumerable<Tuple<int, string>> GetDistinctData()
            {
                // Ordinals count the distinct rows returned, not their positions in the table.
                return FetchData(true);
            }

            /// <summary>
            /// COUNT(DISTINCT) ignores NULLs, so the CASE term adds 1 when any NULL exists: the
            /// values 1, 1, 2 and NULL give 2 + 1 = 3. Double quotes are stripped only for the
            /// alias.
            /// </summary>
            public async Task<string> GetNoOfDistinctValuesAsync(string currentTableName, string currentColumnName)
            {
                // https://stackoverflow.com/a/30990061
                var columnNameNoQuotes = currentColumnName?.Replace("\"", "");
                var sql = $"SELECT COUNT(DISTINCT {currentColumnName}) + " +
                          $"COUNT(DISTINCT CASE WHEN {currentColumnName} IS NULL THEN 1 END) " +
                          $"as distinct_{columnNameNoQuotes} " +
                          $"FROM {currentTableName};";

                return await Task.Run(() => ExecuteScalarToString(sql)).ConfigureAwait(false);
            }
            /// <summary>
            /// Counts the rows whose column is NULL, with both names inserted as given; returns N/A
            /// when AvFactory is null.
            /// </summary>
            public async Task<string> GetNoOfNullValuesAsync(string currentTableName, string currentColumnName)
            {
                var sql = $"SELECT COUNT(*) FROM {currentTableName} " +
                          $"WHERE {currentColumnName} IS NULL;";

                return await Task.Run(() => ExecuteScalarToString(sql)).ConfigureAwait(false);
            }

            private static async Task<bool> HaveAnyRows(string currentTableName, string currentColumnName)
            {
                var sql = $"SELECT COUNT({currentColumnName}) FROM {currentTableName} WHERE {currentColumnName} Limit 1;";
                var result = await Task.Run(() => ExecuteScalarToString(sql)).ConfigureAwait(false);
                return int.Parse(result, CultureInfo.InvariantCulture) > 0;
            }
        }

        /// <summary>
        /// Table metadata copied from the Table; NoOfRows keeps the table's Rows value as text.
        /// </summary>
        public class TableInfoClass
        {
            public string Description { get; internal set; }

            public string Folder { get; internal set; }

            public IEnumerable<ForeignKey> ForeignKeys { get; set; }

            public string Name { get; internal set; }

            public int NoOfColumns { get; set; }

            public string NoOfRows { get; internal set; }

            public PrimaryKey PrimaryKey { get; set; }
        }

        /// <summary>
        /// Steps through ColumnCollection in both directions and is set once in the constructor.
        /// </summary>
        public readonly ITwoWayEnumerator<ColumnInfoClass> ColumnInformations;
    }
}
