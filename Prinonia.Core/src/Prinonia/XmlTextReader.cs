/*
 * Value types that carry parsed table data and foreign key details. An SATuple holds a table name,
 * an XML fragment, a tuple number and a list of foreign keys. FkInfo describes one constraint with
 * its column list and two lists of reference strings. FkColumnInfo holds per-column names, types
 * and two OK flags. XmlFragment pairs XML text with a binary start position and length.
 */
namespace Prinonia
{
    using System.Collections.Generic;
    using System.Linq;

    using Prinonia.Common;

    public struct SATuple
    {
        public string TableName { get; set; }
        public XmlFragment xmlFragment { get; set; }
        /// <summary>
        /// Only the copy constructor shown here assigns this property, so an SATuple built by
        /// default or with an object initializer has tuple number 0.
        /// </summary>
        public int TupleNumber { get; private set; }
        public List<FkInfo> ForeignKeys { get; set; }

        /// <summary>
        /// The copy gets a new foreign key list, so adding or removing keys on the copy leaves the
        /// source list unchanged. The FkInfo values are copied, but their inner lists stay shared.
        /// A null source list becomes an empty list.
        /// </summary>
        public SATuple(SATuple source) : this()
        {
            this.TableName = source.TableName;
            this.xmlFragment = source.xmlFragment;
            this.TupleNumber = source.TupleNumber;
            this.ForeignKeys = source.ForeignKeys != null
                                   ? new List<FkInfo>(source.ForeignKeys.ToArray())
                                   : new List<FkInfo>();
        }
    }

    public struct FkInfo
    {
        public string ConstraintName { get; set; }
        public string TableName { get; set; }
        public string ReferencedTable { get; set; }
        public List<FkColumnInfo> Columns { get; set; }
        public List<string> NonPrimaryReferences { get; set; }
        public List<string> MissingPrimaryReferences { get; set; }
    }

    public struct FkColumnInfo
    {
        public string ConstraintColumnName { get; set; }
        public string ColumnNumber { get; set; }
        public string ReferencedColumnName { get; set; }
        public string ConstraintColumnType { get; set; }
        public string ConstraintColumnMappedType { get; set; }
        public string ReferencedColumnType { get; set; }
        public string ReferencedColumnMappedType { get; set; }
        public bool ConstraintColumnNameOK { get; set; }
        public bool ReferencedColumnNameOK { get; set; }
    }

    public struct XmlFragment
    {
        public string xmlText { get; set; }
        public long binaryStartPos { get; set; }
        public long binaryLength { get; set; }
    }
}
