using System.Collections.Generic;

namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// The primary key of a table: the names of its columns, in key order.
    /// </summary>
    public class PrimaryKey : Constraint
    {
        public virtual IList<string> Columns { get; set; } = new List<string>();
    }
}
