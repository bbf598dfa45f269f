using System;
using System.Collections.Generic;
using System.ComponentModel;
using Prinonia.Common;
using Prinonia.Core;

namespace Prinonia
{
    /// <summary>
    /// Progress of one AV test, one entry per step of the chain; each entry follows its command
    /// through CmdEvent, and its end (finished or skipped) through the Director's log (LogEvent).
    /// </summary>
    public class AVStatus
    {
        public StepStatus StructureReadFiles { get; } = new StepStatus();
        public StepStatus StructureCheckFiles { get; } = new StepStatus();
        public StepStatus CalculateMD5 { get; } = new StepStatus();
        public StepStatus ReadFileIndex { get; } = new StepStatus();
        public StepStatus CheckMD5 { get; } = new StepStatus();
        public StepStatus ArchiveInformation { get; } = new StepStatus();
        public StepStatus ContextDocumentationIndex { get; } = new StepStatus();
        public StepStatus ContextDocumentation { get; } = new StepStatus();
        public StepStatus TableIndex { get; } = new StepStatus();
        public StepStatus RewriteXsd { get; } = new StepStatus();
        public StepStatus WriteFileIndex { get; } = new StepStatus();
        public StepStatus Tables { get; } = new StepStatus();
        public StepStatus PrimaryKeys { get; } = new StepStatus();
        public StepStatus ForeignKeys { get; } = new StepStatus();
        public StepStatus Views { get; } = new StepStatus();
        public StepStatus FunctionalDescriptions { get; } = new StepStatus();
        public StepStatus DocumentIndex { get; } = new StepStatus();
        public StepStatus Documents { get; } = new StepStatus();
        public StepStatus DocRelationTest { get; } = new StepStatus();
        public StepStatus DocSysFileTest { get; } = new StepStatus();

        /// <summary>
        /// The step of each command, as Controller pairs them.
        /// </summary>
        private readonly Dictionary<Type, StepStatus> steps;

        public AVStatus()
        {
            steps = new Dictionary<Type, StepStatus>
            {
                { typeof(StructureTestReadFileCommand), StructureReadFiles },
                { typeof(StructureTestFileCheckCommand), StructureCheckFiles },
                { typeof(StructureTestMD5Command), CalculateMD5 },
                { typeof(ReadFileIndexTestCommand), ReadFileIndex },
                { typeof(StructureTestMD5CheckCommand), CheckMD5 },
                { typeof(ArchiveIndexTestCommand), ArchiveInformation },
                { typeof(Prinonia.Test.DocumentationIndexTestCommand), ContextDocumentationIndex },
                { typeof(DocumentationTestCommand), ContextDocumentation },
                { typeof(TableIndexTestCommand), TableIndex },
                { typeof(StructureTestXsdRewriteCommand), RewriteXsd },
                { typeof(RewriteFileIndexCommand), WriteFileIndex },
                { typeof(TableTestCommand), Tables },
                { typeof(PrimaryKeyTestCommand), PrimaryKeys },
                { typeof(ForeignKeyTestCommand), ForeignKeys },
                { typeof(ViewTestCommand), Views },
                { typeof(FunctionalDescriptionTestCommand), FunctionalDescriptions },
                { typeof(DocIndexTestCommand), DocumentIndex },
                { typeof(DocumentTestCommand), Documents },
                { typeof(DocumentRelationTestCommand), DocRelationTest },
                { typeof(DocumentSystemFileTestCommand), DocSysFileTest }
            };
        }

        /// <summary>
        /// A step's end as the Director's log reports it: its command may reach a state before
        /// Controller subscribes CmdEvent, and a skipped step never reaches Finished.
        /// </summary>
        public void LogEvent(object sender, LogEventArgs e)
        {
            StepStatus step;
            if (e != null && e.Source != null && steps.TryGetValue(e.Source, out step))
                step.Ended(e.EventType);
        }

        /// <summary>
        /// The latest Progress and Status of the command it follows, and whether the step was
        /// skipped.
        /// </summary>
        public class StepStatus
        {
            public int Progress { get; private set; }
            public Prinonia.Common.DispatchStatus Status { get; private set; }
            public bool Skipped { get; private set; }

            public void CmdEvent(object sender, PropertyChangedEventArgs e)
            {
                var cmd = sender as Prinonia.Common.PrinoniaTestCommand;
                if (cmd == null)
                    return;
                if (e.PropertyName == "Progress")
                    Progress = cmd.Progress;
                // The copies' states may arrive out of order; a step's state only moves on.
                if (e.PropertyName == "Status" && cmd.Status > Status)
                    Status = cmd.Status;
            }

            internal void Ended(LogEventType eventType)
            {
                if (eventType == LogEventType.TestEnd)
                    Status = Prinonia.Common.DispatchStatus.Finished;
                else if (eventType == LogEventType.TestSkipped || eventType == LogEventType.TestSkippedPreConditionsNotMet)
                    Skipped = true;
            }
        }
    }
}
