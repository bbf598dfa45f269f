using System.Data;
using NHibernate;

namespace Telvevio.Common.Repository.NHibernate
{
    /// <summary>
    /// A unit of work on one NHibernate session opened from the given factory. Disposing it closes
    /// the session; a transaction still open then is rolled back.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private ITransaction _transaction;

        public UnitOfWork(ISessionFactory sessionFactory)
        {
            Session = sessionFactory.OpenSession();
        }

        public ISession Session { get; private set; }

        public void BeginTransaction()
        {
            _transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void Commit()
        {
            if (_transaction != null && _transaction.IsActive)
                _transaction.Commit();
            else
                Session.Flush();
        }

        public IReadWriteRepository<T> GetRepository<T>() where T : class
        {
            return new Repository<T>(Session);
        }

        public void Dispose()
        {
            if (_transaction != null && _transaction.IsActive)
                _transaction.Rollback();
            Session.Dispose();
        }
    }
}
