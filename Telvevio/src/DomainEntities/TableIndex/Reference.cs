namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// One column pair of a foreign key: Column in the key's own table, Referenced in the
    /// referenced table.
    /// </summary>
    public class Reference
    {
        public virtual int Id { get; set; }
        public virtual string Column { get; set; }
        public virtual string Referenced { get; set; }
        public virtual ForeignKey ParentConstraint { get; set; }
    }
}
