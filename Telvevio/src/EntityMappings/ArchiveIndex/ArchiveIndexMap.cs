/*
 * Maps the archive index and its parts to four tables with FluentNHibernate: archiveIndex,
 * archiveCreators, forms and formClasses. Each table is keyed by a database-generated id. Saving
 * an index cascades to its creators and its form, and saving a form cascades to its classes. On
 * both one-to-many links the collection side is inverse, so each child's own reference writes the
 * foreign key, not the parent's list. The form is a one-to-one found through the form's
 * ArchiveIndex property rather than by sharing the index's key.
 */
using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.ArchiveIndex;
using Domain = Telvevio.DomainEntities.ArchiveIndex;

namespace Ra.EntityMappings.NHibernate.ArchiveIndex
{
    /// <summary>
    /// archiveIndex, one row per ingest; the checks read containsDigitalDocuments and
    /// systemFileConcept as '1'/'0'. Creators, form and classes are saved with it.
    /// </summary>
    public class ArchiveIndexMap : ClassMap<Domain.ArchiveIndex>
    {
        public ArchiveIndexMap()
        {
            Table("archiveIndex");
            // Native leaves the key to the database's own generator, so the id is known only after
            // the row is inserted.
            Id(x => x.Id).Column("archiveIndexKey").GeneratedBy.Native();
            Map(x => x.SessionKey).Column("sessionKey");
            Map(x => x.ArchiveInformationPackageId).Column("archiveInformationPackageID");
            Map(x => x.ArchiveInformationPackageIdPrevious).Column("archiveInformationPackageIDPrevious");
            Map(x => x.ArchivePeriodStart).Column("archivePeriodStart");
            Map(x => x.ArchivePeriodEnd).Column("archivePeriodEnd");
            Map(x => x.ArchiveInformationPacketType).Column("archiveInformationPacketType");
            Map(x => x.ArchiveType).Column("archiveType");
            Map(x => x.SystemName).Column("systemName");
            Map(x => x.AlternativeName).Column("alternativeName");
            Map(x => x.SystemPurpose).Column("systemPurpose");
            Map(x => x.SystemContent).Column("systemContent");
            Map(x => x.RegionNum).Column("regionNum");
            Map(x => x.KomNum).Column("komNum");
            Map(x => x.CprNum).Column("cprNum");
            Map(x => x.CvrNum).Column("cvrNum");
            Map(x => x.MatrikNum).Column("matrikNum");
            Map(x => x.BbrNum).Column("bbrNum");
            Map(x => x.WhoSygKod).Column("whoSygKod");
            Map(x => x.SourceName).Column("sourceName");
            Map(x => x.UserName).Column("userName");
            Map(x => x.PredecessorName).Column("predecessorName");
            Map(x => x.ContainsDigitalDocuments).Column("containsDigitalDocuments");
            Map(x => x.SearchRelatedOtherRecords).Column("searchRelatedOtherRecords");
            Map(x => x.RelatedRecordsName).Column("relatedRecordsName");
            Map(x => x.SystemFileConcept).Column("systemFileConcept");
            Map(x => x.MultipleDataCollection).Column("multipleDataCollection");
            Map(x => x.PersonalDataRestrictedInfo).Column("personalDataRestrictedInfo");
            Map(x => x.OtherAccessTypeRestrictions).Column("otherAccessTypeRestrictions");
            Map(x => x.ArchiveApproval).Column("archiveApproval");
            Map(x => x.ArchiveRestrictions).Column("archiveRestrictions");
            // Because the list is inverse, a creator's archiveIndexKey comes from its ArchiveIndex
            // property. That property must point at this index; being in the list does not set the
            // key.
            HasMany(x => x.ArchiveCreators).KeyColumn("archiveIndexKey").Inverse().Cascade.All();
            // The form row carries archiveIndexKey; it is the one form of this index.
            HasOne(x => x.Form).PropertyRef(f => f.ArchiveIndex).Cascade.All();
        }
    }

    public class ArchiveCreatorMap : ClassMap<ArchiveCreator>
    {
        public ArchiveCreatorMap()
        {
            Table("archiveCreators");
            Id(x => x.Id).Column("archiveCreatorKey").GeneratedBy.Native();
            // Writes archiveIndexKey for the creator; the inverse list in ArchiveIndexMap relies
            // on this.
            References(x => x.ArchiveIndex).Column("archiveIndexKey");
            Map(x => x.CreatorName).Column("creatorName");
            Map(x => x.CreationPeriodStart).Column("creationPeriodStart");
            Map(x => x.CreationPeriodEnd).Column("creationPeriodEnd");
        }
    }

    public class FormMap : ClassMap<Form>
    {
        public FormMap()
        {
            Table("forms");
            Id(x => x.Id).Column("formKey").GeneratedBy.Native();
            // Writes archiveIndexKey, and is the property that the index's HasOne matches through
            // PropertyRef.
            References(x => x.ArchiveIndex).Column("archiveIndexKey");
            Map(x => x.FormVersion).Column("formVersion");
            // Follows the same pattern as the creators: each class writes formKey through its own
            // Form reference, and saving the form saves its classes.
            HasMany(x => x.Classes).KeyColumn("formKey").Inverse().Cascade.All();
        }
    }

    public class FormClassMap : ClassMap<FormClass>
    {
        public FormClassMap()
        {
            Table("formClasses");
            Id(x => x.Id).Column("formClassKey").GeneratedBy.Native();
            // Fills formKey, because FormMap's Classes list is inverse.
            References(x => x.Form).Column("formKey");
            Map(x => x.Class).Column("class");
            Map(x => x.Text).Column("classText");
        }
    }
}
