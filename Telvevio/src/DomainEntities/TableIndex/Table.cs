/*
 * Holds one table of a table index as a domain entity: its name, folder, description and row count
 * kept as text, with its columns, foreign keys, primary key and owning index.
 */
using System.Collections.Generic;

namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// One table of the table index, delivered in Tables\&lt;Folder&gt;.
    /// </summary>
    public class Table : IAnnotatedEntity
    {
        public virtual int Id { get; set; }
        public virtual TableIndex TableIndex { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual string Folder { get; set; }
        public virtual string Rows { get; set; }
        /// <summary>
        /// Both lists start empty rather than null.
        /// </summary>
        public virtual IList<Column> Columns { get; set; } = new List<Column>();
        public virtual IList<ForeignKey> ForeignKeys { get; set; } = new List<ForeignKey>();
        public virtual PrimaryKey PrimaryKey { get; set; }
    }
}
