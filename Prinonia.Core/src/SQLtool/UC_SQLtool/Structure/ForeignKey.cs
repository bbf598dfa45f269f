/*
 * Holds a foreign key's table, field and constraint names as three settable strings; Field keeps a
 * list of these objects.
 */
namespace SQLtool.UC_SQLtool.Structure
{
    public class ForeignKey
    {
        private string fkTable = string.Empty;
        private string fkField = string.Empty;
        private string constraintName = string.Empty;

        /// <summary>
        /// Stores the arguments as given, so a null argument replaces the empty-string default.
        /// </summary>
        public ForeignKey(string table, string field, string constraintName)
        {
            this.fkTable = table;
            this.fkField = field;
            this.constraintName = constraintName;
        }

        /// <summary>
        /// Leaves all three names as empty strings, never null.
        /// </summary>
        public ForeignKey()
        {

        }

        public string TableName
        {
            get { return fkTable; }
            set { fkTable = value; }
        }

        public string FieldName
        {
            get { return fkField; }
            set { fkField = value; }
        }

        public string ConstraintName
        {
            get { return constraintName; }
            set { constraintName = value; }
        }
    }
}
