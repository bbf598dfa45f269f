namespace SQLtool.UC_SQLtool.Structure
{
    /// <summary>
    /// Represents primary keys in database tables.
    /// </summary>
    public class PrimaryKey
    {
        /// <summary>
        /// Initializes a new instance of the PrimaryKey class.
        /// </summary>
        /// <param name="constraintName">The name of the constraint.</param>
        public PrimaryKey(string constraintName)
        {
            // No parameterless constructor exists, so a name is always supplied. A null argument
            // replaces the empty default.
            this.constraintName = constraintName;
        }

        /// <summary>
        /// Name of constraint.
        /// </summary>
        private string constraintName = string.Empty;

        public string ConstraintName
        {
            get { return constraintName; }
            set { constraintName = value; }
        }
    }
}
