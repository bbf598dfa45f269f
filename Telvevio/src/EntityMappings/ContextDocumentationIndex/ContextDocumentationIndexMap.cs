/*
 * Maps a context documentation index and its documents with FluentNHibernate. The index keeps only
 * a session key. Its documents hang off it by indexKey, with the list side inverse, so each
 * document's Index reference writes that key, and saving the index saves its documents. A
 * document's fields are plain columns of one row, including a nested category whose submission
 * information is flattened into three more columns.
 */
using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.ContextDocumentationIndex;
using Domain = Telvevio.DomainEntities.ContextDocumentationIndex;

namespace Ra.EntityMappings.NHibernate.ContextDocumentationIndex
{
    public class ContextDocumentationIndexMap : ClassMap<Domain.ContextDocumentationIndex>
    {
        public ContextDocumentationIndexMap()
        {
            Table("contextDocumentationIndex");
            Id(x => x.Id).Column("indexKey").GeneratedBy.Native();
            Map(x => x.SessionKey).Column("sessionKey");
            HasMany(x => x.Documents).KeyColumn("indexKey").Inverse().Cascade.All();
        }
    }

    /// <summary>
    /// CONTEXTDOCUMENTATIONDOCUMENTS, which DocumentationTestCommand reads (dID, medieNumber,
    /// relativePath, originalFileName, archiveExtension, docDescription, docDate).
    /// </summary>
    public class ContextDocumentationDocumentMap : ClassMap<ContextDocumentationDocument>
    {
        public ContextDocumentationDocumentMap()
        {
            Table("contextDocumentationDocuments");
            // The document's key property is Key; DocumentId is a separate ordinary column, dID.
            Id(x => x.Key).Column("docKey").GeneratedBy.Native();
            // Fills indexKey, since the index's Documents list is inverse.
            References(x => x.Index).Column("indexKey");
            Map(x => x.SessionKey).Column("sessionKey");
            Map(x => x.DocumentId).Column("dID");
            Map(x => x.DocumentTitle).Column("docTitle");
            Map(x => x.DocumentDescription).Column("docDescription");
            Map(x => x.DocumentDate).Column("docDate");
            Map(x => x.MediaId).Column("medieNumber");
            Map(x => x.RelativePath).Column("relativePath");
            Map(x => x.OriginalFileName).Column("originalFileName");
            Map(x => x.ArchiveExtension).Column("archiveExtension");
            Map(x => x.DocName).Column("docname");
            // The nested component has no table of its own. When all three of its columns are
            // null, NHibernate loads the component as null rather than as an empty object.
            Component(x => x.DocumentCategory, c =>
                c.Component(d => d.SubmissionInformation, s =>
                {
                    s.Map(y => y.ArchivalProvisions).Column("archivalProvisions");
                    s.Map(y => y.ArchivalTransformationInformation).Column("archivalTransformationInformation");
                    s.Map(y => y.ArchivalInformationOther).Column("archivalInformationOther");
                }));
        }
    }
}
