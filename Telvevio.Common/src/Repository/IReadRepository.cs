using System;
using System.Linq;
using System.Linq.Expressions;

namespace Telvevio.Common.Repository
{
    /// <summary>
    /// Reads entities of one type.
    /// </summary>
    public interface IReadRepository<T> where T : class
    {
        IQueryable<T> All();
        /// <summary>The one entity that matches, or null.</summary>
        T FindBy(Expression<Func<T, bool>> expression);
    }
}
