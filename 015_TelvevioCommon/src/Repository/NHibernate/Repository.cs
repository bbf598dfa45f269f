using System;
using System.Linq;
using System.Linq.Expressions;
using NHibernate;
using NHibernate.Linq;

namespace Telvevio.Common.Repository.NHibernate
{
    /// <summary>
    /// Repository of one entity type on an NHibernate session.
    /// </summary>
    public class Repository<T> : IReadWriteRepository<T> where T : class
    {
        private readonly ISession _session;

        public Repository(ISession session)
        {
            _session = session;
        }

        public IQueryable<T> All()
        {
            return _session.Query<T>();
        }

        public T FindBy(Expression<Func<T, bool>> expression)
        {
            return All().Where(expression).FirstOrDefault();
        }

        public void Add(T entity)
        {
            _session.Save(entity);
        }

        public T Merge(T entity)
        {
            return _session.Merge(entity);
        }
    }
}
