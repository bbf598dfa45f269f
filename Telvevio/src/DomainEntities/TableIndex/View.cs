namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// A view (query) of the table index with its original SQL.
    /// </summary>
    public class View : IAnnotatedEntity
    {
        public virtual int Id { get; set; }
        public virtual TableIndex TableIndex { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual string QueryOriginal { get; set; }
    }
}
