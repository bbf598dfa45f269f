using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using NHibernate;
using NHibernate.Transform;

namespace Telvevio.Common.Repository.NHibernate
{
    public static class QueryExtensions
    {
        /// <summary>
        /// Runs the query and returns one dynamic object per row; each is also an
        /// IDictionary&lt;string, object&gt; from column name to value.
        /// </summary>
        public static IList<dynamic> DynamicList(this IQuery query)
        {
            return query.SetResultTransformer(new ExpandoTransformer()).List<dynamic>();
        }

        private class ExpandoTransformer : IResultTransformer
        {
            public object TransformTuple(object[] tuple, string[] aliases)
            {
                IDictionary<string, object> row = new ExpandoObject();
                for (int i = 0; i < tuple.Length; i++)
                    row[aliases[i]] = tuple[i];
                return row;
            }

            public IList TransformList(IList collection)
            {
                return collection;
            }
        }
    }
}
