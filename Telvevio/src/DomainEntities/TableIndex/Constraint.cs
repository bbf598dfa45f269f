namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// A key constraint of a table; stored in constraintNames with its type ('PK' or 'FK').
    /// </summary>
    public abstract class Constraint
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string ParentTableName { get; set; }
        public virtual Table ParentTable { get; set; }
    }
}
