using System.Collections.Generic;
using System;
using Prinonia.Common;

namespace Prinonia
{
    /// <summary>
    /// Finds chains of foreign keys that link each case table to each document table, in both
    /// directions, and builds SQL text from them. The constructor stores the foreign-key list and
    /// both table lists, then searches every case and document pair with FindPath, a depth-first
    /// walk from a referenced table to the tables that point at it. Each found chain becomes a path
    /// that knows its document and case pair and its nodes. The other methods join each path's own
    /// SQL with UNION into totals, subtract those with EXCEPT to get orphan counts and orphan
    /// views, and report tables that lie on no path.
    /// </summary>
    public class relations
    {
        /// <summary>
        /// Every chain found. One table pair can have several chains and so several entries here.
        /// </summary>
        public List<path> paths { get; private set; }
        public List<KeyValuePair<string, string>> sagsTabeller { get; private set; }
        public List<KeyValuePair<string, string>> dokTabeller { get; private set; }
        private readonly List<FkInfo> world;

        /// <summary>
        /// UNION ALL keeps repeated values, and the callers count or compare with DISTINCT or
        /// EXCEPT. For example, (T1, c1) and (T2, c2) give "SELECT c1 AS A FROM T1 UNION ALL SELECT
        /// c2 AS A FROM T2".
        /// </summary>
        private string GetSQl(List<KeyValuePair<string, string>> tables)
        {
            string result = string.Empty;
            foreach (var table in tables)
            {
                result += "SELECT " + table.Value + " AS A FROM " + table.Key;
                if (tables.IndexOf(table)!=tables.Count-1)
                {
                    result += " UNION ALL ";
                }
            }

            return result;
        }
        /// <summary>
        /// Works like GetSQl, but names the column with the given header so the view has a readable
        /// column name.
        /// </summary>
        private string GetViewSQl(List<KeyValuePair<string, string>> tables,string header)
        {
            string result = string.Empty;
            foreach (var table in tables)
            {
                result += "SELECT " + table.Value + " AS " + header + " FROM " + table.Key;
                if (tables.IndexOf(table) != tables.Count - 1)
                {
                    result += " UNION ALL ";
                }
            }

            return result;
        }

        /// <summary>
        /// Counts distinct identifiers across all the listed tables, so a value found in two tables
        /// counts once.
        /// </summary>
        private string GetSQlCount(List<KeyValuePair<string, string>> tables)
        {
            return "SELECT COUNT(DISTINCT A) FROM (" + GetSQl(tables) + ")";
        }
        public string GetDocSQLTotal()
        {
            return GetSQlCount(dokTabeller);
        }

        public string GetSysFileSQLTotal()
        {
            return GetSQlCount(sagsTabeller);
        }

        /// <summary>
        /// Takes all document identifiers and removes those reached by any path, then counts what
        /// is left. For example, 10 distinct ids with 7 connected give 3.
        /// </summary>
        public string GetOrphanedDocSQLTotal()
        {
            string docSQLTotal = GetSQl(dokTabeller);
            string ConnectedDocSQLTotal = GetConnectedSQLTotal(tableFilter.documents);
            return "SELECT COUNT(DISTINCT A) FROM (" + docSQLTotal + " EXCEPT SELECT DISTINCT A FROM(" + ConnectedDocSQLTotal + "))";
        }

        public string GetOrphanedSysFileSQLTotal()
        {
            string docSQLTotal = GetSQl(sagsTabeller);
            string ConnectedDocSQLTotal = GetConnectedSQLTotal(tableFilter.systemfiles);
            return "SELECT COUNT(DISTINCT A) FROM (" + docSQLTotal + " EXCEPT SELECT DISTINCT A FROM(" + ConnectedDocSQLTotal + "))";
        }
        /// <summary>
        /// The connected view carries a per-row COUNT, so GROUP BY DokID is appended here to give
        /// one row per document before the EXCEPT.
        /// </summary>
        public string GetOrphanedDocSQLView()
        {
            string docSQLTotal = GetViewSQl(dokTabeller,"DokID");
            string ConnectedDocSQLTotal = GetConnectedSQLTotalView(tableFilter.documents);
            return docSQLTotal + " EXCEPT SELECT DISTINCT DokID FROM(" + ConnectedDocSQLTotal + " GROUP BY DokID)";
        }

        /// <summary>
        /// Same shape as the document version, with SagsID as the key and the case tables as the
        /// source.
        /// </summary>
        public string GetOrphanedSysFileSQLView()
        {
            string docSQLTotal = GetViewSQl(sagsTabeller,"SagsID");
            string ConnectedDocSQLTotal = GetConnectedSQLTotalView(tableFilter.systemfiles);
            return docSQLTotal + " EXCEPT SELECT DISTINCT SagsID FROM(" + ConnectedDocSQLTotal +" GROUP BY SagsID)";
        }
        /// <summary>
        /// Only the documents filter uses each path's document SQL, and every other filter value
        /// uses the case SQL. UNION joins the paths and removes repeats. With no paths the result
        /// is empty.
        /// </summary>
        public string GetConnectedSQLTotal(tableFilter filter)
        {
            string result = string.Empty;
            foreach (var path in paths)
            {
                if (filter == tableFilter.documents)
                {
                    result += path.GetConnectedDocumentSQL();                    
                }
                else
                {
                    result += path.GetConnectedSystemFileSQL();                    
                }

                if (paths.IndexOf(path) < paths.Count-1)
                {
                    result += " UNION ";
                }
            }
            return result;
        }
        /// <summary>
        /// The opening text depends on the filter, but only documents picks the per-path document
        /// view SQL. Every other filter, documentsWhere included, uses the case view SQL.
        /// </summary>
        public string GetConnectedSQLTotalView(tableFilter filter)
        {
            string result = string.Empty;
            if (filter == tableFilter.documents)
            {
                result = "SELECT DISTINCT DokID, COUNT(DISTINCT SagsID) AS Sager FROM (";
            }
            else if (filter == tableFilter.systemfiles)
            {
                result = "SELECT DISTINCT SagsID, COUNT(DISTINCT DokID) AS Dokumenter FROM (";
            }
            else if (filter == tableFilter.systemfilesWhere)
            {
                result = "SELECT DISTINCT DokID FROM (";
            }
            else if (filter == tableFilter.documentsWhere)
            {
                result = "SELECT DISTINCT SagsID FROM (";
            }
            foreach (var path in paths)
            {
                if (filter == tableFilter.documents)
                {
                    result += path.GetConnectedDocumentSQLView();
                }
                else
                {
                    result += path.GetConnectedSystemFileSQLView();
                }

                if (paths.IndexOf(path) < paths.Count - 1)
                {
                    result += " UNION ";
                }
            }
            // Closes the parenthesis opened by the prefix. No GROUP BY is added here, so callers
            // that need one add it themselves.
            result += ")";
            return result;
        }
        public List<string> getOrphanedDocTables()
        {
           return findOrphans(dokTabeller);
        }

        public List<string> getOrphanedSystemFileTables()
        {
            return findOrphans(sagsTabeller);
        }

        /// <summary>
        /// Returns table names in list order. A table listed twice in the set is reported twice
        /// when it lies on no path.
        /// </summary>
        private List<string> findOrphans(List<KeyValuePair<string, string>> set)
        {
            var orphanedTables = new List<string>();
            foreach (var kvp in set)
            {
                bool found = false;
                foreach (var pathObj in paths)
                {
                    if (pathObj.nodes.Exists(n => n.TableName == kvp.Key))
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    orphanedTables.Add(kvp.Key);
                }
            }

            return orphanedTables;
        }

        /// <summary>
        /// For every case and document pair it searches from the document table to the case table
        /// and back again. The start nodes are bare entries that carry only a table name.
        /// </summary>
        public relations( List<FkInfo> world,List<KeyValuePair<string, string>> sagsTabeller, List<KeyValuePair<string, string>> dokTabeller)
        {
            this.paths = new List<path>();
            this.world = world;
            this.sagsTabeller = sagsTabeller;
            this.dokTabeller = dokTabeller;

            foreach (var sag in sagsTabeller)
            {
                FkInfo STable = new FkInfo();
                STable.TableName = sag.Key;
                foreach (var dok in dokTabeller)
                {
                    FkInfo DTable = new FkInfo();
                    var list = new List<FkInfo>();
                    DTable.TableName = dok.Key;
                    list.Add(DTable);
                    paths.AddRange(FindPath(list, STable));

                    List<FkInfo> pathObj = new List<FkInfo>();
                    pathObj.Add(STable);
                    paths.AddRange(FindPath(pathObj, DTable));

                }
            }
        }
        /// <summary>
        /// Depth-first search that moves from the last node to every foreign key referencing that
        /// node's table. For example, starting at D with keys X→D and S→X, it pushes X→D, then
        /// reaches S and records the nodes [D, X→D, S→X].
        /// </summary>
        private List<path> FindPath(List<FkInfo> currentPath, FkInfo destination)
        {
            List<path> paths = new List<path>();            
            FkInfo last = currentPath[currentPath.Count - 1];
            foreach (var pos in world)
            {
                if (last.TableName == pos.ReferencedTable)
                {
                    // Reaching the destination ends this branch, and this check runs before the
                    // check for tables already visited.
                    if (pos.TableName == destination.TableName)
                    {

                        KeyValuePair<string, string> sags;
                        KeyValuePair<string, string> dok;
                        // Decides which end is the case table by looking up the start table.
                        if (sagsTabeller.Exists(name => name.Key == currentPath[0].TableName))
                        {
                            sags = sagsTabeller.Find(name => name.Key == currentPath[0].TableName);
                            dok = dokTabeller.Find(name => name.Key == pos.TableName);
                        }
                        else
                        {
                            dok = dokTabeller.Find(name => name.Key == currentPath[0].TableName);
                            sags = sagsTabeller.Find(name => name.Key == pos.TableName);
                        }


                        path pathObj = new path(dok, sags);

                        // The current nodes are copied into the path here, so removing them from
                        // the shared list later leaves the stored path unchanged.
                        pathObj.nodes.AddRange(currentPath);
                        pathObj.nodes.Add(pos);
                        paths.Add(pathObj);
                    }
                    else if (!currentPath.Exists(fk=>fk.TableName==pos.TableName))
                    {
                        
                        // The same list is shared across branches, so the node is taken off
                        // again after the recursion.
                        currentPath.Add(pos);
                        var result = FindPath(currentPath, destination);
                        currentPath.RemoveAt(currentPath.Count - 1);
                        if (result != null)
                        {
                            paths.AddRange(result);
                        }
                    }
                }
            }
            return paths;
        }
    }
}
