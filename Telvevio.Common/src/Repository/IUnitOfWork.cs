using System;

namespace Telvevio.Common.Repository
{
    /// <summary>
    /// One unit of work on a database: a transaction and the repositories that work inside it.
    /// </summary>
    public interface IUnitOfWork : IDisposable
    {
        void BeginTransaction();
        void Commit();
        IReadWriteRepository<T> GetRepository<T>() where T : class;
    }
}
