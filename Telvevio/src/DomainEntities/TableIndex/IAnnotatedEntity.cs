namespace Telvevio.DomainEntities.TableIndex
{
    /// <summary>
    /// An index entity that carries a free-text description (tables, columns, views).
    /// </summary>
    public interface IAnnotatedEntity
    {
        string Description { get; set; }
    }
}
