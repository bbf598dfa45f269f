namespace Telvevio.Common.Repository
{
    /// <summary>
    /// Reads and writes entities of one type.
    /// </summary>
    public interface IReadWriteRepository<T> : IReadRepository<T> where T : class
    {
        void Add(T entity);
        T Merge(T entity);
    }
}
