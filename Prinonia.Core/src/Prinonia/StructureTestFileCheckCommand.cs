/*
 * Runs a structure check on one target by building a fixed list of actions and handing them to a
 * Job, along with the job settings, the command context and a test log, then executing that Job.
 * The list is a disk-space test followed by single-query actions, each named by a code string.
 * Both constructors leave all setup to the base class.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Prinonia.PRINONIA.Common.TestActions;
using Prinonia.Common;
using Prinonia.Common.IngestActions;
using Prinonia.Common.Log;
using JALMENIA.Remoting;

namespace Prinonia
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so a command
    /// reached through several references is written once and read back as one instance.
    /// </summary>
    [DataContract(IsReference = true)]
    public class StructureTestFileCheckCommand : PrinoniaTestCommand
    {
        /// <summary>
        /// Copies an existing command for the given messenger; the base constructor does all of the
        /// copying.
        /// </summary>
        public StructureTestFileCheckCommand(Messenger context, StructureTestFileCheckCommand template)
            : base (context, template)
        {
        }

        public StructureTestFileCheckCommand(AViD target, JobSettings settings)
            : base(target, settings)
        {
        }

        protected override void execute(CommandContext context)
        {
            // GetType() passes the runtime type, so an instance of a subclass is logged under its
            // own type.
            var log = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, default(Guid), GetType(), 1);
            // The disk-space test comes first, ahead of every query. The query codes are passed to
            // the actions exactly as written.
            var actions = new List<IPrinoniaAction>
            {
                new TestAvailableDiskSpaceAction(),
                new PrinoniaSingleQueryAction("4.C_1"),
                new PrinoniaSingleQueryAction("4.C_2"),
                new PrinoniaSingleQueryAction("4.C_3"),
                new PrinoniaSingleQueryAction("4.C_4"),
                new PrinoniaSingleQueryAction("4.C_5"),

                new PrinoniaSingleQueryAction("4.B.1_1"),
                new PrinoniaSingleQueryAction("4.B.1_2"),
                new PrinoniaSingleQueryAction("4.B.1_3"),
                new PrinoniaSingleQueryAction("4.B.2_1"),
                new PrinoniaSingleQueryAction("4.B.2_2"),
                new PrinoniaSingleQueryAction("4.B.2_3"),
                new PrinoniaSingleQueryAction("4.B.2_4"),
                new PrinoniaSingleQueryAction("4.B.2_5"),
                new PrinoniaSingleQueryAction("4.B.2_6"),
                new PrinoniaSingleQueryAction("4.B.2_7"),
                new PrinoniaSingleQueryAction("4.B.2_8"),
                new PrinoniaSingleQueryAction("4.B.2_9"),

                new PrinoniaSingleQueryAction("4.E_1"),
                new PrinoniaSingleQueryAction("4.E_2"),
                new PrinoniaSingleQueryAction("4.E_3"),
                new PrinoniaSingleQueryAction("4.E_4"),
                new PrinoniaSingleQueryAction("4.E_9"),
                new PrinoniaSingleQueryAction("4.E_11"),

                new PrinoniaSingleQueryAction("4.F_1"),
                new PrinoniaSingleQueryAction("4.G_2"),
                new PrinoniaSingleQueryAction("4.G_4"),
                new PrinoniaSingleQueryAction("4.G_12")
            };
            // Job receives the actions in list order.
            var job = new Job(Settings, context, log, actions);
            job.Execute();
        }
    }
}
