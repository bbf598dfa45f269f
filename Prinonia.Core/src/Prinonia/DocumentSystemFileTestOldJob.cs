/*
 * Collects what the document and case relation test needs before it runs. The constructor turns
 * the "all_constraints" rows into a list of foreign keys, each with its column pairs, by grouping
 * consecutive rows. It then reads the "DokID" and "SagsID" rows into (table, column) pairs and
 * logs how many of each exist, using the error table when a list is empty. From the foreign keys
 * and both lists it builds the relations object that the test reads through Relations. AddView
 * lets the test store named queries as rows of the "Views" table.
 */
using System.Collections.Generic;
using Prinonia.Common;
using static Prinonia.Common.Error;
using Telvevio.Common.ExtensionMethods;


namespace Prinonia
{
    public class DocumentSystemFileTestOldJob : OldJob
    {
        /// <summary>
        /// Holds one entry per foreign key, with every column pair of that key. It is filled only
        /// by the constructor and then handed to the relations object.
        /// </summary>
        private List<FkInfo> world = new List<FkInfo>();
        public relations Relations { get; private set; }
        
        public DocumentSystemFileTestOldJob(JobSettings jobSettings, CommandContext context)
            : base(jobSettings, context)
        {


            // An empty referenced table marks that no group has started yet, so the first row
            // always opens a new group.
            FkInfo fk = new FkInfo();
            fk.ReferencedTable = "";
            var rawCountCCU = context.DataProxy.GetRecordCount("all_constraints");
            for (var count = 0; count < rawCountCCU; count++)
            {
                var tabelName = (string)context.DataProxy.GetValue("all_constraints", "referencedTableName", count);
                var constraintName = (string)context.DataProxy.GetValue("all_constraints", "constraintName", count);
                var ownTable = (string)context.DataProxy.GetValue("all_constraints", "TableName", count);
                // Consecutive rows of one foreign key form one FkInfo, and table and constraint
                // names come from the first row of the group. This relies on the rows arriving
                // sorted by constraint name.
                if (tabelName != fk.ReferencedTable || constraintName != fk.ConstraintName || ownTable != fk.TableName)
                {
                    // Prevents the empty starting entry from being added when the first real group
                    // begins.
                    if (fk.ReferencedTable != "")
                    {
                        world.Add(fk);
                    }
                    fk = new FkInfo();
                    fk.ReferencedTable = tabelName;
                    fk.Columns = new List<FkColumnInfo>();
                    fk.TableName = (string)context.DataProxy.GetValue("all_constraints", "TableName", count);
                    fk.ConstraintName = (string)context.DataProxy.GetValue("all_constraints", "constraintName", count);

                }
                // Each row adds one column pair to the current group, so a key over two columns
                // ends up with two pairs.
                FkColumnInfo refKeys = new FkColumnInfo();
                refKeys.ReferencedColumnName = (string)context.DataProxy.GetValue("all_constraints", "referencedColumnName", count);
                refKeys.ConstraintColumnName = (string)context.DataProxy.GetValue("all_constraints", "constraintColumnName", count);
                fk.Columns.Add(refKeys);
            }
            // The last group has no following row to trigger it, so it is added here. A group
            // whose referenced table name is empty is never added.
            if (fk.ReferencedTable!="")
            {
                world.Add(fk);
            }
           

            List<KeyValuePair<string, string>> dokTabeller = new List<KeyValuePair<string, string>>();
            
            for (var count = 0; count < context.DataProxy.GetRecordCount("DokID"); count++)
            {
                var kvp = new KeyValuePair<string, string>((string)context.DataProxy.GetValue("DokID", "tableName", count),
                    (string)context.DataProxy.GetValue("DokID", "colName", count));
                dokTabeller.Add(kvp);
            }

            Tables logForTable = Tables.PrimaryKeyMissing;
            // No table with document identification is logged as an error. At least one is logged
            // as info.
            if (dokTabeller.Count==0)
            {
                logForTable = Tables.DocumentSysFileRelationError;
            }
            else
            {
                logForTable = Tables.DocumentSysfileRelationInfo;
            }
            Log(logForTable, "", "Der er " + dokTabeller.Count.ToString() + " tabel(ler) med Dokumentidentifikation:" + dokTabeller.SmartToString(), 1);



            List<KeyValuePair<string, string>> sagsTabeller = new List<KeyValuePair<string, string>>();
            
            for (var count = 0; count < context.DataProxy.GetRecordCount("SagsID"); count++)
            {
                var kvp = new KeyValuePair<string, string>((string)context.DataProxy.GetValue("SagsID", "tableName", count),
                                                                                     (string)context.DataProxy.GetValue("SagsID", "colName", count));
                sagsTabeller.Add(kvp);

            }

            // The case table list follows the same rule: an error when empty, info otherwise.
            if (sagsTabeller.Count == 0)
            {
                logForTable = Tables.DocumentSysFileRelationError;
            }
            else
            {
                logForTable = Tables.DocumentSysfileRelationInfo;
            }
            Log(logForTable, "", "Der er " + sagsTabeller.Count.ToString() + " tabel(ler) med Sagsidentifikation:" + sagsTabeller.SmartToString(), 1);
            // The case tables come before the document tables in the constructor's argument order.
            Relations = new relations(world, sagsTabeller, dokTabeller);

        }


        /// <summary>
        /// Each view becomes a row of the "Views" table: its name, its query text and the constant
        /// 1.
        /// </summary>
        public void AddView(string name, string query)
        {            
            context.DataProxy.AddRow("Views", new object[] {name, query, 1 });
        }
    }
}
