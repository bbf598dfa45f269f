using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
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

        /// <summary>
        /// NHibernate's query provider holds its session only weakly; callers that drop the unit
        /// of work right after All() still enumerate the query, so the session is kept alive for
        /// as long as the query's provider lives.
        /// </summary>
        private static readonly ConditionalWeakTable<IQueryProvider, ISession> SessionsOfQueries =
            new ConditionalWeakTable<IQueryProvider, ISession>();

        public Repository(ISession session)
        {
            _session = session;
        }

        public IQueryable<T> All()
        {
            var query = _session.Query<T>();
            SessionsOfQueries.GetValue(query.Provider, provider => _session);
            return query;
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
