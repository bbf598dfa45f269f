/*
 * Contract for a loader yielding entities read through an archival XML reader from a data stream
 * and a schema stream.
 */
using System.Collections.Generic;
using Telvevio.Common;
using Telvevio.Common.Xml;

namespace IndexEntityLoaders
{
    public interface IXmlRepoLoader<out TEntity>
    {
        IEnumerable<TEntity> Load(IArchivalXmlReader reader, BufferedProgressStream stream, BufferedProgressStream schema);
    }
}
