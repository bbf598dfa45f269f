/*
 * Reads the "DokID" records from the data proxy into (table name, column name) pairs and builds
 * one SQL text that selects each listed column as A from its table.
 */
using System.Collections.Generic;
using Prinonia.Common;

namespace Prinonia
{
    public class DocumentRelationTestOldJob : OldJob
    {
        private readonly List<KeyValuePair<string, string>> dokTabeller;

        public DocumentRelationTestOldJob(JobSettings jobSettings, CommandContext context)
            : base(jobSettings, context)
        {
            dokTabeller = new List<KeyValuePair<string, string>>();
            for (var count = 0; count < context.DataProxy.GetRecordCount("DokID"); count++)
            {
                var kvp = new KeyValuePair<string, string>((string)context.DataProxy.GetValue("DokID", "tableName", count),
                    (string)context.DataProxy.GetValue("DokID", "colName", count));
                dokTabeller.Add(kvp);
            }
        }


        public string GetSQl()
        {
            string result = string.Empty;
            foreach (var table in dokTabeller)
            {
                result += "SELECT " + table.Value + " AS A FROM " + table.Key;
                // A separator goes after every entry but the last, so (T1, c1) and (T2, c2) give
                // "SELECT c1 AS A FROM T1 UNION SELECT c2 AS A FROM T2". UNION drops repeated
                // values, and an empty list gives an empty string.
                if (dokTabeller.IndexOf(table)!=dokTabeller.Count-1)
                {
                    result += " UNION ";
                }
            }

            return result;
        }
    }
}
