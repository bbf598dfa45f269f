using System.Collections.Generic;

namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// One column of a table; ColumnId is its number in the table file ("c1", "c2", ...).
    /// </summary>
    public class Column : IAnnotatedEntity
    {
        public virtual int Id { get; set; }
        public virtual Table ParentTable { get; set; }
        public virtual string TableName { get; set; }
        public virtual string Name { get; set; }
        public virtual string ColumnId { get; set; }
        public virtual string Type { get; set; }
        public virtual string TypeOriginal { get; set; }
        public virtual string DefaultValue { get; set; }
        public virtual string Description { get; set; }
        public virtual bool Nullable { get; set; }
        public virtual IList<FunctionalDescription> FunctionalDescriptions { get; set; } = new List<FunctionalDescription>();

        /// <summary>
        /// The XML schema type the column's SQL:1999 type is written as in its table's .xsd
        /// (the same mapping StructureTestXsdRewrite uses), for example "xs:integer" for INTEGER
        /// and "xs:string" for VARCHAR(20). A type without a mapping is returned as it stands.
        /// </summary>
        public virtual string GetXmlMappedType()
        {
            var type = (Type ?? string.Empty).Trim().ToUpperInvariant();
            var paren = type.IndexOf('(');
            var baseType = paren >= 0 ? type.Substring(0, paren).Trim() : type;
            switch (baseType)
            {
                case "INTEGER":
                case "INT":
                case "SMALLINT":
                    return "xs:integer";
                case "DECIMAL":
                case "NUMERIC":
                case "FLOAT":
                case "REAL":
                case "DOUBLE PRECISION":
                    return "xs:decimal";
                case "BOOLEAN":
                    return "xs:boolean";
                case "DATE":
                    return "xs:date";
                case "TIME":
                    return "xs:time";
                case "TIMESTAMP":
                    return "xs:dateTime";
                case "CHARACTER":
                case "CHAR":
                case "CHARACTER VARYING":
                case "VARCHAR":
                case "NATIONAL CHARACTER":
                case "NATIONAL CHARACTER VARYING":
                    return "xs:string";
                case "BINARY":
                case "BINARY VARYING":
                    return "xs:hexBinary";
                case "INTERVAL":
                    return "xs:duration";
                default:
                    return Type;
            }
        }
    }
}
