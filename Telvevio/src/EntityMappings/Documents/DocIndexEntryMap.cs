using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.Documents;

namespace Ra.EntityMappings.NHibernate.Documents
{
    /// <summary>
    /// Reads the documents table that DocumentIndexRepo fills (docname and relativePath are
    /// brought up to date from documentContentOnDisk before the viewers use them).
    /// </summary>
    public class DocIndexEntryMap : ClassMap<DocIndexEntry>
    {
        public DocIndexEntryMap()
        {
            Table("documents");
            Id(x => x.Key).Column("docKey").GeneratedBy.Native();
            Map(x => x.DocumentId).Column("dID");
            Map(x => x.ParentId).Column("pID");
            Map(x => x.MediaId).Column("medieNumber");
            Map(x => x.RelativePath).Column("relativePath");
            Map(x => x.OriginalFileName).Column("originalFileName");
            Map(x => x.OriginalExtension).Column("originalExtension");
            Map(x => x.ArchiveExtension).Column("archiveExtension");
            Map(x => x.GmlXsd).Column("gmlXSD");
            Map(x => x.DocName).Column("docname");
        }
    }
}
