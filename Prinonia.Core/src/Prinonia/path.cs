using System.Collections.Generic;
using System.Linq;

namespace Prinonia
{
    /// <summary>
    /// One chain of foreign keys between a table with document identification and a table with
    /// case identification, found by relations. nodes[0] is the start table (only its TableName is
    /// set); each later node is a foreign key whose TableName references the table of the node
    /// before it. Either end may be the document table.
    /// </summary>
    public class path
    {
        private readonly KeyValuePair<string, string> dok;
        private readonly KeyValuePair<string, string> sags;

        public List<FkInfo> nodes { get; private set; }

        /// <param name="dok">The document table and its document identification column.</param>
        /// <param name="sags">The case table and its case identification column.</param>
        public path(KeyValuePair<string, string> dok, KeyValuePair<string, string> sags)
        {
            this.dok = dok;
            this.sags = sags;
            nodes = new List<FkInfo>();
        }

        // The alias of the document end and of the case end in GetJoin: t0 is the start table,
        // t<n> the last node.
        private string DokAlias
        {
            get { return nodes[0].TableName == dok.Key ? "t0" : "t" + (nodes.Count - 1); }
        }

        private string SagsAlias
        {
            get { return DokAlias == "t0" ? "t" + (nodes.Count - 1) : "t0"; }
        }

        /// <summary>
        /// The tables of the path joined on each foreign key's column pairs.
        /// </summary>
        private string GetJoin()
        {
            string result = " FROM " + nodes[0].TableName + " AS t0";
            for (int i = 1; i < nodes.Count; i++)
            {
                var fk = nodes[i];
                var on = fk.Columns.Select(c => "t" + i + "." + c.ConstraintColumnName + " = t" + (i - 1) + "." + c.ReferencedColumnName);
                result += " INNER JOIN " + fk.TableName + " AS t" + i + " ON " + string.Join(" AND ", on);
            }
            return result;
        }

        /// <summary>
        /// The document identifiers that reach a case along this path, in one column named A.
        /// </summary>
        public string GetConnectedDocumentSQL()
        {
            return "SELECT " + DokAlias + "." + dok.Value + " AS A" + GetJoin();
        }

        /// <summary>
        /// The case identifiers that reach a document along this path, in one column named A.
        /// </summary>
        public string GetConnectedSystemFileSQL()
        {
            return "SELECT " + SagsAlias + "." + sags.Value + " AS A" + GetJoin();
        }

        /// <summary>
        /// Each connected document with its case, in the columns DokID and SagsID.
        /// </summary>
        public string GetConnectedDocumentSQLView()
        {
            return "SELECT " + DokAlias + "." + dok.Value + " AS DokID, " + SagsAlias + "." + sags.Value + " AS SagsID" + GetJoin();
        }

        /// <summary>
        /// Each connected case with its document, in the columns SagsID and DokID.
        /// </summary>
        public string GetConnectedSystemFileSQLView()
        {
            return "SELECT " + SagsAlias + "." + sags.Value + " AS SagsID, " + DokAlias + "." + dok.Value + " AS DokID" + GetJoin();
        }

        public string GetDocumentCountSQL()
        {
            return "SELECT COUNT(DISTINCT " + dok.Value + ") FROM " + dok.Key;
        }

        public string GetSystemFileCountSQL()
        {
            return "SELECT COUNT(DISTINCT " + sags.Value + ") FROM " + sags.Key;
        }

        public string GetOrphanedDocumentCountSQL()
        {
            return "SELECT COUNT(DISTINCT A) FROM (SELECT " + dok.Value + " AS A FROM " + dok.Key + " EXCEPT " + GetConnectedDocumentSQL() + ")";
        }

        public string GetOrphanedSystemFileCountSQL()
        {
            return "SELECT COUNT(DISTINCT A) FROM (SELECT " + sags.Value + " AS A FROM " + sags.Key + " EXCEPT " + GetConnectedSystemFileSQL() + ")";
        }

        /// <summary>
        /// The tables of the path in order, e.g. "sag.sagsID -> akt -> dok.dokID".
        /// </summary>
        public override string ToString()
        {
            var names = nodes.Select(n => n.TableName).ToList();
            names[0] += "." + (DokAlias == "t0" ? dok.Value : sags.Value);
            names[names.Count - 1] += "." + (DokAlias == "t0" ? sags.Value : dok.Value);
            return string.Join(" -> ", names);
        }
    }
}
