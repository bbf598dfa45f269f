namespace SQLtool.UC_SQLtool.Structure
{
    /// <summary>
    /// Represents database views.
    /// </summary>
    public class View
    {
        /// <summary>
        /// Initializes a new instance of the View class.
        /// </summary>
        public View()
        {
        }
    }
}
