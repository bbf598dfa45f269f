using System.Collections.Generic;

namespace SQLtool.UC_SQLtool.Structure
{
    /// <summary>
    /// Represents the index of the Prinonia structure, that is, which tables are contained in which
    /// functional folders.
    /// </summary>
    class TableIndex
    {
        /// <summary>
        /// Initializes a new instance of the TableIndex class.
        /// </summary>
        public TableIndex()
        { }

        /// <summary>
        /// Overall version of Prinonia.
        /// </summary>
        private string _formatVersion = string.Empty;
        /// <summary>
        /// Name of database in local database.
        /// </summary>
        private string _dbName = string.Empty;
        /// <summary>
        /// Database product (Oracle, Sybase et.c.).
        /// </summary>
        private string _dbProdut = string.Empty;
        /// <summary>
        /// Tables of the database.
        /// </summary>
        private List<Table> _tabels = new List<Table>();
        /// <summary>
        /// Views of the database.
        /// </summary>
        private List<View> _views = new List<View>();

        /// <summary>
        /// Kept as text and never parsed here. Empty until set.
        /// </summary>
        public string FormatVersion
        {
            get { return _formatVersion; }
            set { _formatVersion = value; }
        }

        public string DBName
        {
            get { return _dbName; }
            set { _dbName = value; }
        }

        /// <summary>
        /// Free text naming the product. Nothing here checks it against a known set.
        /// </summary>
        public string DatabaseProduct
        {
            get { return _dbProdut; }
            set { _dbProdut = value; }
        }

        /// <summary>
        /// Starts as an empty list. The setter swaps the reference, so lists fetched earlier no
        /// longer reflect the index.
        /// </summary>
        public List<Table> Tables
        {
            get { return _tabels; }
            set { _tabels = value; }
        }

        /// <summary>
        /// View holds no members, so each entry records only that a view exists, with no name or
        /// fields.
        /// </summary>
        public List<View> Views
        {
            get { return _views; }
            set { _views = value; }
        }
    }
}
