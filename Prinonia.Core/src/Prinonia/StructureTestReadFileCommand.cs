/*
 * Runs a structure ingest on one target by wrapping a single StructureIngestAction in a Job, along
 * with the settings, the context and a test log, then executing that Job.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Prinonia.Common;
using Prinonia.Common.IngestActions;
using Prinonia.Common.Log;
using JALMENIA.Remoting;

namespace Prinonia
{
    [DataContract(IsReference = true)]
    public class StructureTestReadFileCommand : PrinoniaTestCommand
    {
        public StructureTestReadFileCommand(Messenger context, StructureTestReadFileCommand template)
            : base(context, template)
        {
        }

        public StructureTestReadFileCommand(AViD target, JobSettings settings)
            : base(target, settings)
        {
        }

        protected override void execute(CommandContext context)
        {
            var log = PrinoniaLogFactory.Instance.GetTestLog(context.LocalMapping.AVID, default(Guid), GetType(), 1);
            // The list holds only the ingest action, with no disk-space test before it.
            var actions = new List<IPrinoniaAction>
            {
                new StructureIngestAction()
            };
            var job = new Job(Settings, context, log, actions);
            job.Execute();
        }
    }
}
