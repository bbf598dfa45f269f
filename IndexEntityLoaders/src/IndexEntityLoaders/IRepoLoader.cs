/*
 * Contract for a loader yielding a sequence of entities without arguments.
 */
using System.Collections.Generic;
using Telvevio.Common;
using Telvevio.Common.Xml;

namespace IndexEntityLoaders
{
    public interface IRepoLoader<out TEntity>
    {
        IEnumerable<TEntity> Load();
    }
}
