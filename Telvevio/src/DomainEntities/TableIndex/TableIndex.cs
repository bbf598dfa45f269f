using System;
using System.Collections.Generic;

namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// The ingested tableIndex.xml of one AV: its database, tables and views.
    /// </summary>
    public class TableIndex
    {
        public virtual int Id { get; set; }
        public virtual string DbName { get; set; }
        public virtual string DbProduct { get; set; }
        public virtual string Version { get; set; }
        public virtual Guid SessionKey { get; set; }
        public virtual IList<Table> Tables { get; set; } = new List<Table>();
        public virtual IList<View> Views { get; set; } = new List<View>();
    }
}
