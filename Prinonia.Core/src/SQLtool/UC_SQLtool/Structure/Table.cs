using System.Collections.Generic;

namespace SQLtool.UC_SQLtool.Structure
{
    /// <summary>
    /// Represents a database table. The tablelists represents a database, which consists of
    /// tables.
    /// </summary>
    public class Table
    {
        /// <summary>
        /// Initilalizes a new instance of the Table class.
        /// </summary>
        /// <param name="tabelname">Name of the table.</param>
        public Table(string tabelname)
        {
            // The name is stored unchanged. The parameterless constructor keeps an empty name.
            this._tableName = tabelname;
        }

        /// <summary>
        /// Initilalizes a new instance of the Table class.
        /// </summary>
        public Table()
        {
        }

        /// <summary>
        /// name of the table.
        /// </summary>
        private string _tableName = string.Empty;
        /// <summary>
        /// List of fields contained in this table.
        /// </summary>
        protected List<Field> fields = new List<Field>();
        /// <summary>
        /// Description of the table.
        /// </summary>
        private string desc = string.Empty;
        /// <summary>
        /// Functional folder for the Prinonia structure.
        /// </summary>
        private string folder = string.Empty;
        /// <summary>
        /// Number of rows.
        /// </summary>
        private int rows = -1;
        /// <summary>
        /// Number of rows found in the database for this table.
        /// </summary>
        private int rowsCount = -1;
        /// <summary>
        /// Table structure media number.
        /// </summary>
        private int medieNr = -1;
        /// <summary>
        /// Relative path.
        /// </summary>
        private string relPath = string.Empty;
        /// <summary>
        /// Priority.
        /// </summary>
        private int priority = -1;

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// The setter replaces the list. Earlier references keep pointing at the old list, which
        /// derived classes also reach through the protected field.
        /// </summary>
        public List<Field> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        public string TableDesciption
        {
            get { return desc; }
            set { desc = value; }
        }

        public string Folder
        {
            get { return folder; }
            set { folder = value; }
        }

        /// <summary>
        /// Rows, RowsCount, MediaNumber and Priority all start at -1 to mean not set. Zero is a
        /// real value, such as an empty table.
        /// </summary>
        public int Rows
        {
            get { return rows; }
            set { rows = value; }
        }

        /// <summary>
        /// Holds the count found in the database, apart from Rows. Either one can stay -1 while the
        /// other is set.
        /// </summary>
        public int RowsCount
        {
            get { return rowsCount; }
            set { rowsCount = value; }
        }

        /// <summary>
        /// Stays -1 until a media number is assigned.
        /// </summary>
        public int MediaNumber
        {
            get { return medieNr; }
            set { medieNr = value; }
        }

        public string RelativePath
        {
            get { return relPath; }
            set { relPath = value; }
        }

        /// <summary>
        /// Stays -1 until assigned. This class applies no ordering by it.
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
    }
}
