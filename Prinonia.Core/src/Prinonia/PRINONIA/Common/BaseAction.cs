/*
 * Base class for actions, with an id, name, description and error mappings; Execute is an empty
 * virtual method that subclasses can override to write to the given test log.
 */
using System.Collections.Generic;
using Prinonia.PRINONIA.Entities.Indices;
using Prinonia.Common.Log;

namespace Prinonia.PRINONIA.Common
{
    public class BaseAction
    {
        public virtual int Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Description { get; set; }
        public virtual void Execute(IPrinoniaTestLog log){}
        public virtual IList<ErrorMapping> ErrorMappings { get; set; }
    }
}
