using System.Linq;
using System.Windows.Controls;
using Prinonia.UI.Wpf.Workflow.Navigation;

namespace Prinonia.UI.Wpf.TableIndexViewer.Views
{
    /// <summary>
    /// Table viewer the column page (Question9) shows: the columns of one table of the AV's table
    /// index, with their types and descriptions.
    /// </summary>
    public class TableIndexViewer : UserControl
    {
        private readonly TextBlock tableLabel = new TextBlock();
        private readonly DataGrid columnGrid = new DataGrid { IsReadOnly = true };

        public TableIndexViewer()
        {
            var panel = new DockPanel();
            DockPanel.SetDock(tableLabel, Dock.Top);
            panel.Children.Add(tableLabel);
            panel.Children.Add(columnGrid);
            Content = panel;
        }

        /// <summary>
        /// Shows the table whose name matches, ignoring case; an unknown name shows an empty grid.
        /// </summary>
        public void ShowTableFromName(string tableName)
        {
            var table = NavigationData.Instance.GetTablesFromDb()
                .FirstOrDefault(t => string.Equals(t.Name, tableName, System.StringComparison.OrdinalIgnoreCase));

            tableLabel.Text = table == null ? tableName : $"{table.Name} ({table.Folder}): {table.Description}";
            columnGrid.ItemsSource = table?.Columns
                .Select(c => new { c.ColumnId, c.Name, c.Type, c.TypeOriginal, c.Nullable, c.Description })
                .ToList();
        }
    }
}
