/*
 * Holds the foreign key text, key name and referenced table shown for a column.
 */
namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    public struct ForeignKeyInfo
    {
        public string Info { get; set; }

        public string Name { get; set; }

        public string ReferencedTable { get; set; }
    }
}
