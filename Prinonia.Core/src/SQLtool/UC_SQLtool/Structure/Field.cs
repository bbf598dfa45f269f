using System.Collections.Generic;

namespace SQLtool.UC_SQLtool.Structure
{
    /// <summary>
    /// Represents fields in database tables, primary/foreign keys, functional descriptions
    /// and column order.
    /// </summary>
    public class Field
    {
        /// <summary>
        /// Initializes a new instance of the Field class.
        /// </summary>
        /// <param name="name">The field name.</param>
        /// <param name="type">The field type.</param>
        /// <param name="pk">
        /// The primary key if the field is a primary key, or null otherwise.
        /// </param>
        /// <param name="fk">
        /// The list of foreign keys, if the field is a foreign key, or null otherwise.
        /// </param>
        /// <param name="description">A description of the field.</param>
        /// <param name="colNumber">The column order.</param>
        /// <param name="defaultValue">A default value for the field.</param>
        /// <param name="nullable">Wether or not the field may be null or not.</param>
        /// <param name="tableName">The name of the table, if applicable.</param>
        /// <param name="funcDesc">A functional description for the field.</param>
        public Field(string name, string type, PrimaryKey pk = null,
            List<ForeignKey> fk = null, string description = null,
            string colNumber = null, string defaultValue = null,
            bool nullable = false, string tableName = null,
            List<string> funcDesc = null)
        {
            // Every argument is stored as given, so the null defaults replace the empty strings
            // and empty lists set below. For example, Field("Id", "int") leaves the description,
            // column number, default value, table name, foreign keys and functional description
            // null. The parameterless constructor leaves them empty instead.
            this._name = name;
            this._type = type;
            this._pk = pk;
            this._fk = fk;
            this._desc = description;
            this._colNo = colNumber;
            this._defaultVal = defaultValue;
            // Unless passed, a field counts as not nullable.
            this._nullable = nullable;
            this._tableName = tableName;
            this._funcDesc = funcDesc;
        }

        /// <summary>
        /// Initializes a new instance of the Field class.
        /// </summary>
        public Field()
        {
        }

        /// <summary>
        /// True if this field may be null, false otherwise.
        /// </summary>
        private bool _nullable;
        /// <summary>
        /// The primary key of this field, if any.
        /// </summary>
        private PrimaryKey _pk;
        /// <summary>
        /// The database table, in which it is a field.
        /// </summary>
        private string _tableName = string.Empty;
        /// <summary>
        /// The name of this field.
        /// </summary>
        private string _name = string.Empty;
        /// <summary>
        /// The type of this field.
        /// </summary>
        private string _type = string.Empty;
        /// <summary>
        /// The original type of this field.
        /// </summary>
        private string _orgType = string.Empty;
        /// <summary>
        /// The description of this field.
        /// </summary>
        private string _desc = string.Empty;
        /// <summary>
        /// The column order of this field.
        /// </summary>
        private string _colNo = string.Empty;
        /// <summary>
        /// The default value of this field.
        /// </summary>
        private string _defaultVal = string.Empty;
        /// <summary>
        /// These start as empty lists only with the parameterless constructor or when no null is
        /// assigned.
        /// </summary>
        private List<string> _funcDesc = new List<string>();
        private List<ForeignKey> _fk = new List<ForeignKey>();
        
        public string FieldName
        {
            get { return _name; }
            set { _name = value; }
        }

        public string FieldType
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// No constructor sets this, so it stays empty until assigned.
        /// </summary>
        public string FieldOriginalType
        {
            get { return _orgType; }
            set { _orgType = value; }
        }

        /// <summary>
        /// A null value means the field is not a primary key.
        /// </summary>
        public PrimaryKey PrimaryKey
        {
            get { return _pk; }
            set { _pk = value; }
        }

        /// <summary>
        /// A field may hold several foreign keys. The getter returns the stored list itself, so
        /// changes made through it change this field.
        /// </summary>
        public List<ForeignKey> ForeignKey
        {
            get { return _fk; }
            set { _fk = value; }
        }

        public string FieldDesciption
        {
            get { return _desc; }
            set { _desc = value; }
        }

        /// <summary>
        /// The column order is kept as text. Text order puts "10" before "2", so parse it before
        /// sorting by column.
        /// </summary>
        public string ColNumber
        {
            get { return _colNo; }
            set { _colNo = value; }
        }

        public string DefaultValue
        {
            get { return _defaultVal; }
            set { _defaultVal = value; }
        }

        public bool Nullable
        {
            get { return _nullable; }
            set { _nullable = value; }
        }

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        /// <summary>
        /// The stored list is returned as is, so callers that add to it change this field's
        /// descriptions.
        /// </summary>
        public List<string> FunctionalDescription
        {
            get { return _funcDesc; }
            set { _funcDesc = value; }
        }
    }
}
