/*
 * Shapes tableIndex.xml for XmlSerializer, with all types in the namespace Ns. Tables, views, and
 * a table's columns and foreign keys sit in wrapper elements, read through XmlArray and
 * XmlArrayItem. A primary key's columns, a foreign key's references and a column's functional
 * descriptions repeat directly inside their parent element. Lists start empty, so a missing
 * wrapper gives an empty list; a missing primary key leaves PrimaryKey null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ra.XmlEntities.TableIndex
{
    /// <summary>
    /// tableIndex.xml (root siardDiark) as XmlSerializer reads it; the loaders copy it onto
    /// Telvevio.DomainEntities.TableIndex.
    /// </summary>
    [XmlRoot("siardDiark", Namespace = Ns)]
    [XmlType(Namespace = Ns)]
    public class TableIndex
    {
        /// <summary>
        /// The same namespace text as archiveIndex.Ns, declared again here.
        /// </summary>
        public const string Ns = "http://www.sa.dk/xmlns/diark/1.0";

        [XmlElement("version")]
        public string Version { get; set; }

        [XmlElement("dbName")]
        public string DbName { get; set; }

        [XmlElement("databaseProduct")]
        public string DbProduct { get; set; }

        [XmlArray("tables")]
        [XmlArrayItem("table")]
        public List<Table> Tables { get; set; } = new List<Table>();

        [XmlArray("views")]
        [XmlArrayItem("view")]
        public List<View> Views { get; set; } = new List<View>();
    }

    [XmlType(Namespace = TableIndex.Ns)]
    public class Table
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("folder")]
        public string Folder { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        [XmlArray("columns")]
        [XmlArrayItem("column")]
        public List<Column> Columns { get; set; } = new List<Column>();

        [XmlElement("primaryKey")]
        public PrimaryKey PrimaryKey { get; set; }

        [XmlArray("foreignKeys")]
        [XmlArrayItem("foreignKey")]
        public List<ForeignKey> ForeignKeys { get; set; } = new List<ForeignKey>();

        /// <summary>
        /// The row count is kept as text; nothing here checks that it is a number.
        /// </summary>
        [XmlElement("rows")]
        public string Rows { get; set; }
    }

    [XmlType(Namespace = TableIndex.Ns)]
    public class Column
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("columnID")]
        public string ColumnId { get; set; }

        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("typeOriginal")]
        public string TypeOriginal { get; set; }

        [XmlElement("defaultValue")]
        public string DefaultValue { get; set; }

        /// <summary>
        /// Read as a schema boolean: a missing element gives false, and any other text makes
        /// deserialization fail.
        /// </summary>
        [XmlElement("nullable")]
        public bool Nullable { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }

        /// <summary>
        /// Each value must equal a FunctionalDescription member name exactly, case included; any
        /// other text makes deserialization fail.
        /// </summary>
        [XmlElement("functionalDescription")]
        public List<FunctionalDescription> FunctionalDescriptions { get; set; } = new List<FunctionalDescription>();
    }

    [XmlType(Namespace = TableIndex.Ns)]
    public class PrimaryKey
    {
        [XmlElement("name")]
        public string Name { get; set; }

        /// <summary>
        /// Column names in document order, one element per key column.
        /// </summary>
        [XmlElement("column")]
        public List<string> Columns { get; set; } = new List<string>();
    }

    [XmlType(Namespace = TableIndex.Ns)]
    public class ForeignKey
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("referencedTable")]
        public string ReferencedTable { get; set; }

        /// <summary>
        /// One entry per column pair of the key, in document order.
        /// </summary>
        [XmlElement("reference")]
        public List<Reference> References { get; set; } = new List<Reference>();
    }

    [XmlType(Namespace = TableIndex.Ns)]
    public class Reference
    {
        [XmlElement("column")]
        public string Column { get; set; }

        [XmlElement("referenced")]
        public string Referenced { get; set; }
    }

    [XmlType(Namespace = TableIndex.Ns)]
    public class View
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("queryOriginal")]
        public string OriginalQuery { get; set; }

        [XmlElement("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// The values of functionalDescription in tableIndex.xml.
    /// </summary>
    [XmlType(Namespace = TableIndex.Ns)]
    public enum FunctionalDescription
    {
        /// <summary>
        /// There are no XmlEnum attributes, so the XML text is the member name as written,
        /// underscores included.
        /// </summary>
        Myndighedsidentifikation,
        Dokumentidentifikation,
        Lagringsform,
        Afleveret,
        Sagsidentifikation,
        Sagstitel,
        Dokumenttitel,
        Dokumentdato,
        Afsender_modtager,
        Digital_signatur,
        FORM,
        Kassation
    }
}
