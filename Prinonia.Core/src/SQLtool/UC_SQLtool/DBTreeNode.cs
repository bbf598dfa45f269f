/*
 * Builds a WinForms tree node hierarchy that shows a database schema. A table node gets one child
 * per field. Each field node gets a type child, an optional primary-key child and an optional
 * foreign-key child, and the foreign-key child gets one child per referenced column. The public
 * table constructor starts this recursion through the private field constructor, which uses the
 * node type to decide which values to copy and what label to show. Read-only properties expose
 * those values so code handling a selected node can inspect it.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SQLtool.UC_SQLtool.Structure;

namespace SQLtool.UC_SQLtool
{
    public class DBTreeNode : TreeNode
    {
        private string tableName = string.Empty;
        private string fieldName = string.Empty;
        private string fieldType = string.Empty;
        private bool primaryKey = false;
        private bool foreignKey = false;
        private string fKTable = string.Empty;
        private string fKField = string.Empty;
        private Structure.Table tableObj = null;
        public Structure.Field fieldObj = null;

        /// <summary>
        /// The node type decides which of the fields above are filled; the rest keep their empty or
        /// false defaults, so a Field node, for example, leaves fieldType empty.
        /// </summary>
        private DBTreeNodeTypes type;

        public DBTreeNode() { }
        public DBTreeNode(String text) : base(text) { }
        public DBTreeNode(String text, DBTreeNode[] children) : base(text, children) { }

        /// <summary>
        /// With any type other than Table, this builds a leaf labelled with the table name and no
        /// field children.
        /// </summary>
        public DBTreeNode(Table table, DBTreeNodeTypes type)
        {
            tableName = table.TableName;
            this.tableObj = table;
            this.type = type;
            Text = table.TableName;

            if (type == DBTreeNodeTypes.Table) {
                foreach (Field item in table.Fields) {
                    Nodes.Add(new DBTreeNode(item, DBTreeNodeTypes.Field, table));
                }
            }

        }

        /// <summary>
        /// The extra argument is read only for FieldForeignKeyRef nodes.
        /// </summary>
        private DBTreeNode(Field field, DBTreeNodeTypes type, Table table, object extra = null)
        {

            tableName = table.TableName;
            this.tableObj = table;
            this.type = type;
            this.fieldObj = field;
            if (type == DBTreeNodeTypes.Field) {
                fieldName = field.FieldName;

                Text = fieldName;
                Nodes.Add(new DBTreeNode(field, DBTreeNodeTypes.FieldType, table));

                // Any non-null PrimaryKey counts as a key, whatever its value.
                if (field.PrimaryKey != null) {
                    primaryKey = true;
                    Nodes.Add(new DBTreeNode(field, DBTreeNodeTypes.FieldPrimaryKey, table));
                }

                // A non-null but empty foreign key collection adds no child.
                if ((field.ForeignKey != null) && (field.ForeignKey.Count() > 0)) {
                    foreignKey = true;
                    Nodes.Add(new DBTreeNode(field, DBTreeNodeTypes.FieldForeignKey, table));
                }
            } else if (type == DBTreeNodeTypes.FieldType) {
                fieldName = field.FieldName;
                fieldType = field.FieldType;

                Text = field.FieldType;
            } else if (type == DBTreeNodeTypes.FieldPrimaryKey) {
                fieldName = field.FieldName;
                primaryKey = true;

                Text = "Primary key";
            } else if (type == DBTreeNodeTypes.FieldForeignKey) {
                fieldName = field.FieldName;
                foreignKey = true;

                Text = "Foreign key";

                foreach (Structure.ForeignKey foreign in field.ForeignKey) {
                    Nodes.Add(new DBTreeNode(field, DBTreeNodeTypes.FieldForeignKeyRef, table, foreign));
                }

            } else if (type == DBTreeNodeTypes.FieldForeignKeyRef) {
                // The exact type check rejects derived types as well as null, leaving that node
                // with empty text and empty foreign table and field values.
                if ((extra != null) && (extra.GetType() == typeof(Structure.ForeignKey))) {
                    var foreignKeyObj = ((Structure.ForeignKey)extra);
                    fieldName = field.FieldName;
                    foreignKey = true;
                    fKTable = foreignKeyObj.TableName;
                    fKField = foreignKeyObj.FieldName;

                    // A reference to column Id in table Orders is labelled "Orders( Id )".
                    Text = fKTable + "( " + fKField + " )";
                }
            }

        }

        public string TableName
        {
            get { return tableName; }
        }

        public Structure.Table Table
        {
            get { return tableObj; }
        }

        /// <summary>
        /// Table nodes leave this null, and callers can also assign the public fieldObj field
        /// directly.
        /// </summary>
        public Structure.Field Field
        {
            get { return fieldObj; }
        }

        public string FieldName
        {
            get { return fieldName; }
        }

        public string FieldType
        {
            get { return fieldType; }
        }

        public bool PrimaryKey
        {
            get { return primaryKey; }
        }

        public bool ForeignKey
        {
            get { return foreignKey; }
        }

        public string FKTable
        {
            get { return fKTable; }
        }

        public string FKField
        {
            get { return fKField; }
        }

        public DBTreeNodeTypes NodeType
        {
            get { return type; }
        }

    }
}
