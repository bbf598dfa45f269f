/*
 * Runs three single-query ingest actions with ids 4.C.2_1, 4.C.2_2 and 4.C.2_3 through a single
 * Job. The results go to a test log obtained for the target's AVID. canRunQuery holds a count of
 * matching log events.
 */
using System;
using System.Collections.Generic;
using Prinonia.Common.Log;
using JALMENIA.Remoting;


namespace Prinonia.Common

{
    public class StructureTestMD5CheckCommand : PrinoniaTestCommand
    {

        public StructureTestMD5CheckCommand(Messenger context, StructureTestMD5CheckCommand template)
            : base(context, template)

        {


            // Unlike the document commands, this query has no TestLog part. It only counts
            // logEVENTS rows with one of the listed event type ids.
            canRunQuery =
                "SELECT COUNT(*) FROM logEVENTS WHERE eventtypeid = '4.B.1_2' OR eventtypeid = '4.B.1_1' OR eventtypeid = '4.B.1_3' OR " +
                "eventtypeid = '4.B.2_2' OR eventtypeid = '4.B.2_1' OR eventtypeid = '4.B.2_4' OR eventtypeid = '4.C.1_1' OR " +
                "eventtypeid = '4.C.1_2' OR eventtypeid = '4.C_1' OR eventtypeid = '4.F_1' OR eventtypeid = '4.F_6' OR eventtypeid = '4.F_8' ";
        }



        public StructureTestMD5CheckCommand(AViD target, JobSettings settings)
            : base(target, settings)
        {

        }



        protected override void execute(CommandContext context)
        {

            // GetType() returns the runtime type, so a subclass would request the log under its
            // own type. The second argument is Guid.Empty.
            IPrinoniaTestLog log = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, Guid.Empty, GetType());

            var actions = new List<IPrinoniaAction> {
                new IngestActions.PrinoniaSingleQueryAction("4.C.2_1"),
                new IngestActions.PrinoniaSingleQueryAction("4.C.2_2"),
                new IngestActions.PrinoniaSingleQueryAction("4.C.2_3")

            };

            // The job receives the settings, the context, the log and the action list in that
            // order. Nothing is read back from it after Execute returns.
            Job job = new Job(Settings, context, log, actions);
            job.Execute();


        }
    }
}
