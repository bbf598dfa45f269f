/*
 * Reads the SQLite database's structure through the shared DBconnection singleton and turns it
 * into Table and Field objects. It also formats those objects as label and value lists for info
 * dialogs, and runs paged ad hoc queries. getDBstructure drives the main path: it lists the tables
 * and, for each one, calls LoadTableInformation. When the connection type is SQLiteWtest and the
 * test database is attached, it also calls getForeignKeys and getPrimaryKeys and reads per-column
 * metadata; otherwise it uses only the table's own structure query. Every SQL text comes from
 * SQLtool.Default settings, and placeholders such as {table} and {constraintName} are filled by
 * plain string replacement. The methods expect the shared connection to be open already; an
 * SQLiteException is shown in a message box by getDBstructure and LoadTableInformation, and
 * returned in the result struct by runSQLquery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLtool.UC_SQLtool;
using Devart.Data.SQLite;
using SQLtool.UC_SQLtool.UC_InfoDialog;
using SQLtool.UC_SQLtool.Structure;
using System.Windows.Forms;
using System.Data.Common;
using System.Data;
using Telvevio.Common.ExtensionMethods;

namespace SQLtool.UC_SQLtool{
    /// <summary>
    /// Holds no state of its own; every method fetches the connection from
    /// DBconnection.getInstance() each time it runs.
    /// </summary>
    static class DataClass {
        /// <summary>
        /// Returns one Table per row of getTabelsSQL. It returns null if an SQLiteException was
        /// caught (after the message box) or if conn is null.
        /// </summary>
        public static List<Table> getDBstructure() {
            SQLiteConnection conn = DBconnection.getInstance().getConnection;
            if(conn != null) {
                List<Table> tablesList = new List<Table>();
                // This one command serves both the functional-description query and the table-list
                // query; only its CommandText is swapped between them.
                SQLiteCommand command = conn.CreateCommand();
                string sql = string.Empty;
                try {
                    // Functional descriptions keyed by table name, then listed as column number and
                    // description pairs, so one column may have several. They live in the test
                    // database, so they are read only when it is attached.
                    Dictionary<string, List<KeyValuePair<string, string>>> funcDescDictionary = new Dictionary<string, List<KeyValuePair<string, string>>>();
                    command.CommandText = SQLtool.Default.getFuncDescSQL;
                    // This if has no braces, so it governs only the using block below. The
                    // CommandText is set either way, but the reader runs only when the metadata
                    // database is attached.
                    if(SQLtool.Default.connectionType == ConnectionType.SQLiteWtest && DBconnection.getInstance().TestDBattached)
                    using(SQLiteDataReader reader = command.ExecuteReader()) {
                        while(reader.Read()) {
                            // Rows for the same table name add to the same list, so a table
                            // collects all its descriptions across rows.
                            if(!funcDescDictionary.ContainsKey(reader.GetValue("tableName").ToString())) {
                                funcDescDictionary.Add(reader.GetValue("tableName").ToString(), new List<KeyValuePair<string, string>>());
                            }
                            // The key is the column number as text; it is later matched by exact
                            // string equality against Field.ColNumber.
                            funcDescDictionary[reader.GetValue("tableName").ToString()].Add(new KeyValuePair<string, string>(reader.GetValue("colNumber").ToString(), reader.GetValue("functionalDescription").ToString()));
                        }
                    }

                    command.CommandText = SQLtool.Default.getTabelsSQL;
                    using (SQLiteDataReader reader = command.ExecuteReader()) {
                        while(reader.Read()) {
                            #region variabler
                            // These collections are built anew for each table row, so columns and
                            // keys from one table never carry over into the next.
                            Dictionary<string, PrimaryKey> primaryKeys = new Dictionary<string, PrimaryKey>();
                            Dictionary<string, List<ForeignKey>> fk = new Dictionary<string, List<ForeignKey>>();
                            List<String> fields = new List<string>();

                            Dictionary<string, string> colType = new Dictionary<string, string>();
                            Dictionary<string, string> colOriginalType = new Dictionary<string, string>();
                            Dictionary<string, string> colNumber = new Dictionary<string, string>();
                            Dictionary<string, string> colDescription = new Dictionary<string, string>();
                            Dictionary<string, string> colDefaultValue = new Dictionary<string, string>();
                            Dictionary<string, bool> colNullable = new Dictionary<string, bool>();
                            List<KeyValuePair<string, string>> funcDescList = new List<KeyValuePair<string, string>>();

                            // Tables without any functional description keep the empty list,
                            // so the later loop simply adds nothing.
                            if(funcDescDictionary.ContainsKey(reader.GetValue("tbl_name").ToString()))
                                funcDescList = funcDescDictionary[reader.GetValue("tbl_name").ToString()];

                            #endregion


                                // LoadTableInformation does nothing without the attached metadata,
                                // so in that case the Table keeps its constructor defaults.
                                Table t = new Table(reader.GetValue("tbl_name").ToString());
                                LoadTableInformation(t);
                            // command2 runs on the same connection while the table-list reader is
                            // still open and being read.
                            using (SQLiteCommand command2 = conn.CreateCommand()) {
                                if(SQLtool.Default.connectionType == ConnectionType.SQLiteWtest && DBconnection.getInstance().TestDBattached) {
                                    // getForeignKeys returns a dictionary with case-insensitive
                                    // keys, one list per constrained column name.
                                    fk = DataClass.getForeignKeys(reader.GetValue("tbl_name").ToString());
                                    sql = SQLtool.Default.getAllFieldDataSQL;
                                    sql = sql.Replace("{table}", reader.GetValue("tbl_name").ToString());
                                    command2.CommandText = sql;
                                    sql = null;
                                    #region læs metadata for desktop tabellerne
                                    using(SQLiteDataReader reader2 = command2.ExecuteReader()) {
                                        while(reader2.Read()) {
                                            // Column names are unquoted before they become keys,
                                            // so the lookups below can use the plain name from the
                                            // structure query. A colName repeated within one table
                                            // would make the Dictionary.Add calls throw.
                                            fields.Add(reader2.GetValue("colName").ToString().GetUnquotedString());
                                            colType.Add(reader2.GetValue("colName").ToString().GetUnquotedString(), reader2.GetValue("colType").ToString());
                                            colOriginalType.Add(reader2.GetValue("colName").ToString().GetUnquotedString(), reader2.GetValue("colOriginalType").ToString());
                                            colNumber.Add(reader2.GetValue("colName").ToString().GetUnquotedString(), reader2.GetValue("colNumber").ToString());
                                            colDescription.Add(reader2.GetValue("colName").ToString().GetUnquotedString(), reader2.GetValue("colDescription").ToString());
                                            colDefaultValue.Add(reader2.GetValue("colName").ToString().GetUnquotedString(), reader2.GetValue("defaultValue").ToString());
                                            // nullAble is read with GetBoolean rather than through
                                            // ToString like the other values.
                                            colNullable.Add(reader2.GetValue("colName").ToString().GetUnquotedString(), reader2.GetBoolean("nullAble"));
                                        }
                                    }
                                    #endregion
                                    // Primary key names are kept exactly as the query returns
                                    // them, so the matching below tries both the bare and the
                                    // double-quoted form.
                                    primaryKeys = getPrimaryKeys(reader.GetValue("tbl_name").ToString());
                                }
                            }
                            // The name is copied once so each Field below can record which table
                            // it belongs to.
                            string tablename2 = reader.GetValue("tbl_name").ToString(); 
                            SQLiteCommand command3 = conn.CreateCommand();
                            // getStructureSQL must return at least the name, type and pk columns;
                            // type and pk are used only in the fallback branch.
                            sql = SQLtool.Default.getStructureSQL;
                            sql = sql.Replace("{table}", reader.GetValue("tbl_name").ToString());
                            command3.CommandText = sql;
                            using(SQLiteDataReader reader3 = command3.ExecuteReader()) {
                                while(reader3.Read()) {
                                    Structure.Field f = new Structure.Field();
                                    f.FieldName = reader3.GetValue("name").ToString();
                                    f.TableName = tablename2;
                                    List<ForeignKey> foreignKey = new List<ForeignKey>();
                                    if(SQLtool.Default.connectionType == ConnectionType.SQLiteWtest && DBconnection.getInstance().TestDBattached) {
                                        string fieldName = reader3.GetValue("name").ToString();
                                        // fields is filled only in the metadata branch. A column
                                        // found by the structure query but absent from the
                                        // metadata gets no types here and is skipped when fields
                                        // are added.
                                        if(fields.Contains(fieldName)) {
                                            foreach (var item in primaryKeys)
                                                if(String.Equals(item.Key, fieldName, StringComparison.OrdinalIgnoreCase) || String.Equals(item.Key, "\"" + fieldName + "\"", StringComparison.OrdinalIgnoreCase)) {
                                                    f.PrimaryKey = item.Value;
                                                }
                                            // The bare and quoted checks are separate, so a later
                                            // matching entry replaces an earlier one. With no
                                            // match, foreignKey stays the empty list created
                                            // above.
                                            foreach (var item in fk) {
                                                if(String.Equals(item.Key, fieldName, StringComparison.OrdinalIgnoreCase))
                                                    foreignKey = item.Value;
                                                if(String.Equals(item.Key, "\"" + fieldName + "\"", StringComparison.OrdinalIgnoreCase))
                                                    foreignKey = item.Value;
                                            }
                                                
                                            // The indexers cannot miss here, because fields and
                                            // these dictionaries were filled with the same
                                            // unquoted names in the same loop.
                                            f.FieldType = colType[fieldName];
                                            f.FieldOriginalType = colOriginalType[fieldName];
                                            f.FieldDesciption = colDescription[reader3.GetValue("name").ToString()];
                                            f.ColNumber = colNumber[fieldName];
                                            f.DefaultValue = colDefaultValue[fieldName];
                                            f.Nullable = colNullable[fieldName];

                                            // Example: ColNumber "3" picks up every description
                                            // stored under "3" for this table, in the order they
                                            // were read.
                                            foreach (KeyValuePair<string, string> item in funcDescList){
                                                if(item.Key.Equals(f.ColNumber)) {
                                                    f.FunctionalDescription.Add(item.Value);
                                                }
                                            }
                                        }
                                    } else {
                                        // Without metadata pk gives the column's place in the
                                        // primary key (0 = none), and the constraint name is left
                                        // empty.
                                        if(reader3.GetValue("pk").ToString() != "0") { f.PrimaryKey = new PrimaryKey(string.Empty); }
                                        // Without metadata the declared type fills both
                                        // properties, so the dialog shows the same text twice.
                                        f.FieldType = reader3.GetValue("type").ToString();
                                        f.FieldOriginalType = reader3.GetValue("type").ToString();
                                    }
                                    // Every field gets a list, empty when it takes part in no
                                    // foreign key, so callers can iterate it without a null check.
                                    f.ForeignKey = foreignKey;
                                    // With the metadata attached only fields found in it are
                                    // added; without it every field of the table's own structure
                                    // is.
                                    if(!(SQLtool.Default.connectionType == ConnectionType.SQLiteWtest && DBconnection.getInstance().TestDBattached) || fields.Contains(reader3.GetValue("name").ToString())) {
                                        t.Fields.Add(f);
                                    }
                                }
                            }

                            // A table is added even when none of its columns passed the filter,
                            // leaving it with an empty Fields list.
                            tablesList.Add(t);
                        }
                    }
                    return tablesList;
                }catch(SQLiteException fejl) {
                    // After the message box, control falls through to return null, so the caller
                    // cannot get a partial list.
                    MessageBox.Show(fejl.ToString(), "Database fejl i DataClass.getDBstructure()", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            return null;
        }
        
        /// <summary>
        /// Builds the rows for a field's info dialog. Blank optional strings are skipped. The
        /// Nullable row is added in both branches, and the two primary key rows appear only when a
        /// PrimaryKey is set.
        /// </summary>
        public static InfoDialogList getFieldStructure(Structure.Field field) {
            InfoDialogList infoDialogList = new InfoDialogList();
            infoDialogList.Add("Tabelnavn:", field.TableName);
            infoDialogList.Add("Feltnavn:", field.FieldName);
            if(!String.IsNullOrWhiteSpace(field.ColNumber)) {
                infoDialogList.Add("Felt nr.:", field.ColNumber);
            }
            if(!String.IsNullOrWhiteSpace(field.FieldType)) {
                infoDialogList.Add("Type:", field.FieldType);
            }
            if(!String.IsNullOrWhiteSpace(field.FieldOriginalType)) {
                infoDialogList.Add("Original type:", field.FieldOriginalType);
            }
            if(!String.IsNullOrWhiteSpace(field.DefaultValue)) {
                infoDialogList.Add("Default Value:", field.DefaultValue);
            }
            if(field.Nullable) {
                infoDialogList.Add("Nullable:", "True");
            } else {
                infoDialogList.Add("Nullable:", "False");
            }
            // A key found through the fallback branch carries an empty constraint name, so that
            // row then shows an empty value.
            if(field.PrimaryKey != null) {
                infoDialogList.Add("Primær nøgle:", "Ja");
                infoDialogList.Add("Constraint name:", field.PrimaryKey.ConstraintName);
            }
            if(!String.IsNullOrWhiteSpace(field.FieldDesciption)) {
                infoDialogList.Add("Feltbeskrivelse", field.FieldDesciption);
            }
            // The first description carries the label and the rest get an empty label, e.g.
            // ["a","b"] gives ("Feltfunktion:","a") then ("","b"), so they read as continuation
            // lines.
            if(field.FunctionalDescription.Count > 0) {
                bool first = true;
                foreach (var item in field.FunctionalDescription) {
                    if(first) {
                        infoDialogList.Add("Feltfunktion:", item);
                        first = false;
                    } else {
                        infoDialogList.Add("", item);
                    }
                }
            }
            return infoDialogList;
        }
        /// <summary>
        /// Builds the rows for a table's info dialog. Numeric properties are shown only when above
        /// -1, and string properties only when not blank.
        /// </summary>
        public static InfoDialogList getTableInfo(Table tabel) {
            InfoDialogList infoDialogList = new InfoDialogList();
            infoDialogList.Add("Tabelnavn:", tabel.TableName);
            if(!String.IsNullOrWhiteSpace(tabel.Folder)) {
                infoDialogList.Add("Mappe:", tabel.Folder);
            }
            if(tabel.Rows > -1) {
                infoDialogList.Add("Antal rækker:", tabel.Rows.ToString());
            }
            if(tabel.RowsCount > -1) {
                infoDialogList.Add("Antal talte rækker:", tabel.RowsCount.ToString());
            }
            if(tabel.MediaNumber > -1) {
                infoDialogList.Add("Medie nummer", tabel.MediaNumber.ToString());
            }
            if(!String.IsNullOrWhiteSpace(tabel.RelativePath)) {
                infoDialogList.Add("Relativ sti:", tabel.RelativePath);
            }
            if(tabel.Priority > -1) {
                infoDialogList.Add("Priotet:", tabel.Priority.ToString());
            }
            if(!String.IsNullOrWhiteSpace(tabel.TableDesciption)) {
                infoDialogList.Add("Tabelbeskrivelse:", tabel.TableDesciption);
            }
            return infoDialogList;
        }
        /// <summary>
        /// Reads folder, row count and description for one table from getTableInfoSQL; it does
        /// nothing unless the connection type is SQLiteWtest and the test database is attached.
        /// </summary>
        public static void LoadTableInformation(Structure.Table t) {
            SQLiteConnection conn = DBconnection.getInstance().getConnection;
            // The conn and t checks come first, so the settings and attachment checks only run
            // with usable arguments.
            if(conn != null && t != null && SQLtool.Default.connectionType == ConnectionType.SQLiteWtest && DBconnection.getInstance().TestDBattached) {
                try {
                    SQLiteCommand command = conn.CreateCommand();
                    string sql = SQLtool.Default.getTableInfoSQL;
                    // The table name is pasted into the SQL text as is, with no quoting or
                    // escaping added here.
                    sql = sql.Replace("{table}", t.TableName);
                    command.CommandText = sql;
                    sql = null;
                    using (SQLiteDataReader reader = command.ExecuteReader()) {
                        // A table with no matching row keeps the defaults of its constructor.
                        if(reader.Read()) {
                            t.Folder = reader.GetValue("folder").ToString();
                            // A row count that is empty or not a whole number leaves Rows at -1.
                            if(int.TryParse(reader.GetValue("rows").ToString(), out int rows)) t.Rows = rows;
                            t.TableDesciption = reader.GetValue("description").ToString();
                        }
                    }
                }
                catch(SQLiteException e) {
                    MessageBox.Show(e.ToString(),"Database fejl i LoadTableInformation",MessageBoxButtons.OK,MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Henter alle FKs på en tabel
        /// </summary>
        /// <param name="table">Tabelnavn der ønskes hentet FKs på</param>
        /// <returns>Dictionary med feltnavn som key og forekomster af ForeignKey klassen i en liste</returns>
        public static Dictionary<string, List<ForeignKey>> getForeignKeys(string table) {
            // Works in two stages: first it collects the constraint names on the table, then for
            // each constraint it runs one query for the local columns and one for the referenced
            // columns.
            SQLiteConnection conn = DBconnection.getInstance().getConnection;
            // Keys compare case-insensitively, so "CustId" and "custid" share one list.
            Dictionary<string, List<ForeignKey>> fkDictionary = new Dictionary<string, List<ForeignKey>>(StringComparer.OrdinalIgnoreCase);

            SQLiteCommand command1 = conn.CreateCommand();
            string sql = SQLtool.Default.getFKConstraintNames;
            sql = sql.Replace("{table}", table);
            command1.CommandText = sql;
            sql = null;

            // All names are read into memory first, so the first reader is closed before the
            // per-constraint queries run.
            List<string> constraintNames = new List<string>();
            using (SQLiteDataReader reader = command1.ExecuteReader()) {
                while(reader.Read()) {
                    constraintNames.Add(reader.GetValue("constraintName").ToString());
                }
            }

            foreach (string fk in constraintNames) {
                SQLiteCommand command2 = conn.CreateCommand();
                SQLiteCommand command3 = conn.CreateCommand();
                sql = SQLtool.Default.getFKConstraintColumns;
                sql = sql.Replace("{constraintName}",fk);
                command2.CommandText = sql;
                sql = SQLtool.Default.getFKConstraintRefColumns;
                sql = sql.Replace("{constraintName}", fk);
                command3.CommandText = sql;
                using(SQLiteDataReader reader = command2.ExecuteReader()) {
                    using(SQLiteDataReader reader2 = command3.ExecuteReader()) {
                        // Rows of the two readers are paired by position, and the loop stops when
                        // either one runs out. A two-column constraint therefore gives two
                        // ForeignKey objects with the same constraint name, which relies on both
                        // queries returning columns in the same order.
                        while(reader.Read() && reader2.Read()) {
                            ForeignKey foreignKey = new ForeignKey(reader2.GetValue("referencedTableName").ToString(),reader2.GetValue("referencedColumnName").ToString(),fk);
                            // A column that takes part in several constraints ends up with one
                            // ForeignKey per constraint in its list.
                            if(fkDictionary.ContainsKey(reader.GetValue("constraintColumnName").ToString())) {
                                fkDictionary[reader.GetValue("constraintColumnName").ToString()].Add(foreignKey);
                            } else {
                                fkDictionary.Add(reader.GetValue("constraintColumnName").ToString(),new List<ForeignKey>() { foreignKey});
                            }
                            
                        }
                    }
                }
            }

            return fkDictionary;
        }

        /// <summary>
        /// Henter primærnøgler på pågældende tabel 
        /// </summary>
        /// <param name="table">Tabelnavn der ønskes PKs på</param>
        /// <returns>En dictionary med feltnavn som nøgle og forekomster af PrimaryKEy klassen som data</returns>
        public static Dictionary<string,PrimaryKey> getPrimaryKeys(string table) {
            // The dictionary uses the default, case-sensitive comparer. A composite key gives one
            // entry per column, each with the same constraint name, and a repeated ColumnName
            // would make Add throw.
            SQLiteConnection conn = DBconnection.getInstance().getConnection;
            SQLiteCommand command2 = conn.CreateCommand();
            string sql = SQLtool.Default.getPKinfoSQL;
            sql = sql.Replace("{table}", table);
            command2.CommandText = sql;
            sql = null;
            Dictionary<string, PrimaryKey> keys = new Dictionary<string, PrimaryKey>();
            using(SQLiteDataReader reader = command2.ExecuteReader()) {
                while(reader.Read()) {
                    keys.Add(reader.GetValue("ColumnName").ToString(), new PrimaryKey(reader.GetValue("constraintName").ToString()));
                }
            }

            return keys;
        }

        /// <summary>
        /// Henter data fra en enkelt række
        /// </summary>
        /// <param name="table">Tabelnavn hvorfra der hentes data</param>
        /// <param name="row">Rækkenr der hentes</param>
        /// <returns>en dictionary med feltnavne og data</returns>
        public static Dictionary<string,string> getOneRow(string table,int row = 1) {
            // The caller passes a 1-based row number; it is turned into a 0-based offset for the
            // paged reader.
            SQLiteConnection conn = DBconnection.getInstance().getConnection;
            // Example: row 3 becomes offset 2. Row 0 is left unchanged, so 0 and 1 both ask for
            // the first row.
            if(row > 0) { row -= 1; }
            Dictionary<string,string> rowDictionary = new Dictionary<string, string>();
            SQLiteCommand command = conn.CreateCommand();
            string sql = SQLtool.Default.getOneRowSQL;
            sql = sql.Replace("{table}", table);
            command.CommandText = sql;
            sql = null;
            // Asks for a page of one record starting at the computed offset, using the same paging
            // call as runSQLquery.
            using(SQLiteDataReader reader = command.ExecutePageReader(CommandBehavior.SingleResult,row,1)) {
                int fields = reader.FieldCount;
                if(reader.Read()) {
                    for (int i = 0; i < fields; i++) {
                        // Keys are the result column names, so two columns with the same name
                        // would make Add throw. If no row is returned, the dictionary stays empty.
                        rowDictionary.Add(reader.GetName(i), reader.GetString(i));
                    }
                }
            }

            return rowDictionary;
        }

        /// <summary>
        /// Tæller antal rækker i tabel
        /// </summary>
        /// <param name="table">Der ønskes talt rækker på</param>
        /// <returns>antal rækker i tabel</returns>
        public static int rowsInTable(string table) {
            // Counts rows without reading them. It runs the same one-row query as getOneRow, paged
            // to one record, and then asks the command for its record count.
            SQLiteConnection conn = DBconnection.getInstance().getConnection;
            int rows = 0;

            SQLiteCommand command = conn.CreateCommand();
            string sql = SQLtool.Default.getOneRowSQL;
            sql = sql.Replace("{table}", table);
            command.CommandText = sql;
            sql = null;

            using(SQLiteDataReader reader = command.ExecutePageReader(CommandBehavior.SingleResult,0,1)) {
                // The count is read from the command while the paged reader is still open.
                rows = command.GetRecordCount();
             }

            return rows;
        }

        /// <summary>
        /// Eksekvere SQL sat
        /// </summary>
        /// <param name="sql">SQL sætning der ønskes eksekveret</param>
        /// <param name="firstRow">første række der hentes</param>
        /// <param name="pageSize">max antal rækker ved exekvering</param>
        /// <returns>Returnerer en struct "SQLqueryDataGrid" med antal rækker(totalRows),data(table),fejlmeddelse</returns>
        public static SQLqueryDataGrid runSQLquery(string sql,int firstRow = 0,int pageSize = 25) {
            // With a SQLiteWtest connection, these result columns are left out of the grid; the
            // match is by exact name through List.Contains.
            List<string> collectionToIngore = new List<string>();
            if(SQLtool.Default.connectionType == ConnectionType.SQLiteWtest) {
                collectionToIngore = new List<string>() { "tableRecordCounter", "binaryPosStart", "binaryPosEnd" };
            }

            SQLqueryDataGrid resultDatagrid = new SQLqueryDataGrid();
            resultDatagrid.table = new DataTable();
            int rowsCounter = 0;
            // totalRows is reset so it reads 0 if the query fails before the count is taken.
            resultDatagrid.totalRows = 0;
            SQLiteCommand cmd = DBconnection.getInstance().getConnection.CreateCommand();
            cmd.CommandText = sql;
            try {
                using(SQLiteDataReader reader = cmd.ExecutePageReader(CommandBehavior.SingleResult,firstRow,pageSize)) {
                    // totalRows is the count reported for the whole query, while rows below counts
                    // only the rows of this page, at most pageSize.
                    resultDatagrid.totalRows = cmd.GetRecordCount();
                    int numberOfColumns = reader.FieldCount;
                    int numberOfColumns2 = 0;
                    // Counts repeats per result column name so that duplicate columns get numbered
                    // suffixes.
                    Dictionary<string, int> colsNameDubleCount = new Dictionary<string, int>();
                    for(int i = 0;i < numberOfColumns;i++) {
                        if(!collectionToIngore.Contains(reader.GetName(i))) {
                            // Counts only the kept columns, which sets the length of each row
                            // array below.
                            numberOfColumns2++;
                            try {
                                resultDatagrid.table.Columns.Add(reader.GetName(i));
                            }catch(DuplicateNameException) {
                                int x;
                                if(colsNameDubleCount.TryGetValue(reader.GetName(i),out x)) {
                                    x++;
                                    colsNameDubleCount[reader.GetName(i)] = x;
                                } else {
                                    x++;
                                    colsNameDubleCount.Add(reader.GetName(i), x);
                                }
                                
                                resultDatagrid.table.Columns.Add(reader.GetName(i) + " (" + x + ")");
                            }
                        }
                    }
                    while(reader.Read()) {
                        
                        object[] resultArray = new object[numberOfColumns2];
                        int x2 = 0;
                        // The same ignore test runs again, so x2 advances only for kept columns
                        // and each value lands under its own grid column.
                        for(int i = 0;i < numberOfColumns;i++) {
                            if(!collectionToIngore.Contains(reader.GetName(i))) {
                                // Database NULLs are stored as null; every other value is read
                                // with GetString.
                                resultArray[x2] = reader.IsDBNull(i) ? null : reader.GetString(i);
                                x2++;
                            }
                        }
                        resultDatagrid.table.Rows.Add(resultArray);
                        rowsCounter++;
                    }
                    // rows is only set when reading finishes; if an exception is caught, it keeps
                    // its default value.
                    resultDatagrid.rows = rowsCounter;
                }
                resultDatagrid.SQLerror = false;
            } catch(SQLiteException e) {
                resultDatagrid.SQLerror = true;
                // The message is followed by the SQL text on a new line. Any columns or rows added
                // before the error stay in table.
                resultDatagrid.SQLerrorMsg = e.Message + "\r\n" + cmd.CommandText;
            }

            return resultDatagrid;
        }
        /// <summary>
        /// Struct med data der returneres fra "runSQLquery"
        /// </summary>
        public struct SQLqueryDataGrid {
            /// <summary>
            /// Total record count reported for the whole query, not just this page.
            /// </summary>
            public int totalRows;
            public System.Data.DataTable table;
            /// <summary>
            /// Number of rows actually added to table for the requested page.
            /// </summary>
            public int rows;
            public bool SQLerror;
            /// <summary>
            /// Set only when an SQLiteException was caught; otherwise it keeps its default, null.
            /// </summary>
            public string SQLerrorMsg;
        }
    }
}
