/*
 * Holds the primary key text shown for one column.
 */
namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    public struct PrimaryKeyInfo
    {
        public string Info { get; set; }
    }
}
