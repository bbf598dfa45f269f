using System.ComponentModel;

namespace Prinonia
{
    /// <summary>
    /// Progress of one AV test, one entry per step of the chain; each entry follows its command
    /// through CmdEvent.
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
        /// The latest Progress and Status of the command it follows.
        /// </summary>
        public class StepStatus
        {
            public int Progress { get; private set; }
            public Prinonia.Common.DispatchStatus Status { get; private set; }

            public void CmdEvent(object sender, PropertyChangedEventArgs e)
            {
                var cmd = sender as Prinonia.Common.PrinoniaTestCommand;
                if (cmd == null)
                    return;
                if (e.PropertyName == "Progress")
                    Progress = cmd.Progress;
                if (e.PropertyName == "Status")
                    Status = cmd.Status;
            }
        }
    }
}
