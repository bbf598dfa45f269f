/*
 * Plain pair of a table name and a folder string.
 */
namespace Prinonia.PRINONIA.Common.TestActions
{
    public struct TableInfo
    {
        public string tableName;//relativ path
        public string folder;
    }
}
