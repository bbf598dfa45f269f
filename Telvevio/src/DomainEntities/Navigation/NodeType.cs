namespace Telvevio.DomainEntities.Navigation
{
    /// <summary>
    /// The six sections of the quality-control tree, each valued by its position among the root's
    /// children (a section's Id is its value); Column marks column nodes and keys their master
    /// questions. The other names are the callers' names for these same values.
    /// </summary>
    public enum NodeType
    {
        Prolog = 0,
        Submissionagreement = 1,
        Contextdoc = 2,
        Document = 3,
        Table = 4,
        Answer = 5,
        Column = 6,

        SubmissionAgreement = Submissionagreement,
        Processes = Submissionagreement,
        Question = Submissionagreement,
        QuestionSet = Submissionagreement,
        Dynamic = Submissionagreement,
        Spec = Submissionagreement,
        SQLInfo = Submissionagreement,
        TestFilesInfo = Submissionagreement,
        ContextDocumentationReadable = Contextdoc,
        TestInfo = Document,
        ViewRoot = Table,
        ColumnNode = Column
    }
}
