using System.Collections.Generic;

namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// A foreign key of a table: the referenced table by name and the column pairs.
    /// </summary>
    public class ForeignKey : Constraint
    {
        public virtual string ReferencedTable { get; set; }
        public virtual IList<Reference> References { get; set; } = new List<Reference>();
    }
}
