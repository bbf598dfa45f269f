/*
 * Enums for the SQL tool's connection kind and for the node kinds of its database tree, the latter
 * with explicit numeric values.
 */
namespace SQLtool.UC_SQLtool
{
    public enum ConnectionType
    {
        None,
        SQLite,
        SQLiteWtest,
        XML
    }

    public enum DBTreeNodeTypes
    {
        NotSet = 0,
        Table = 1,
        Field = 2,
        FieldType = 3,
        FieldPrimaryKey = 4,
        FieldForeignKey = 5,
        FieldForeignKeyRef = 6,
    }
}
