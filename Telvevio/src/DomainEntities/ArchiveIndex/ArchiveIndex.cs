/*
 * Entity classes for one AV's archive index. ArchiveIndex holds the scalar facts and yes/no flags,
 * a list of ArchiveCreator and one Form, and a Form holds a list of FormClass. Each child points
 * back to its owner through its own ArchiveIndex or Form property. The lists start empty and
 * nothing here links the two sides, so adding a child to a list does not set its back reference;
 * both must be set. Periods are kept as text, so no date parsing or ordering check happens here.
 */
using System;
using System.Collections.Generic;

namespace Telvevio.DomainEntities.ArchiveIndex
{
    /// <summary>
    /// The ingested archiveIndex.xml of one AV.
    /// </summary>
    public class ArchiveIndex
    {
        public virtual int Id { get; set; }
        public virtual Guid SessionKey { get; set; }
        public virtual string ArchiveInformationPackageId { get; set; }
        public virtual string ArchiveInformationPackageIdPrevious { get; set; }
        public virtual string ArchivePeriodStart { get; set; }
        public virtual string ArchivePeriodEnd { get; set; }
        public virtual bool ArchiveInformationPacketType { get; set; }
        /// <summary>
        /// The list starts empty, so a new ArchiveIndex never has a null creator list. Adding to it
        /// does not set ArchiveCreator.ArchiveIndex.
        /// </summary>
        public virtual IList<ArchiveCreator> ArchiveCreators { get; set; } = new List<ArchiveCreator>();
        public virtual bool ArchiveType { get; set; }
        public virtual string SystemName { get; set; }
        public virtual string AlternativeName { get; set; }
        public virtual string SystemPurpose { get; set; }
        public virtual string SystemContent { get; set; }
        public virtual bool RegionNum { get; set; }
        public virtual bool KomNum { get; set; }
        public virtual bool CprNum { get; set; }
        public virtual bool CvrNum { get; set; }
        public virtual bool MatrikNum { get; set; }
        public virtual bool BbrNum { get; set; }
        public virtual bool WhoSygKod { get; set; }
        public virtual string SourceName { get; set; }
        public virtual string UserName { get; set; }
        public virtual string PredecessorName { get; set; }
        /// <summary>
        /// Form has no default and stays null until it is assigned.
        /// </summary>
        public virtual Form Form { get; set; }
        public virtual bool ContainsDigitalDocuments { get; set; }
        public virtual bool SearchRelatedOtherRecords { get; set; }
        public virtual string RelatedRecordsName { get; set; }
        public virtual bool SystemFileConcept { get; set; }
        public virtual bool MultipleDataCollection { get; set; }
        public virtual bool PersonalDataRestrictedInfo { get; set; }
        public virtual bool OtherAccessTypeRestrictions { get; set; }
        public virtual string ArchiveApproval { get; set; }
        public virtual string ArchiveRestrictions { get; set; }
    }

    /// <summary>
    /// One creator of the archived records and the period it created them in.
    /// </summary>
    public class ArchiveCreator
    {
        public virtual int Id { get; set; }
        public virtual ArchiveIndex ArchiveIndex { get; set; }
        public virtual string CreatorName { get; set; }
        /// <summary>
        /// The start and end are plain strings. Nothing here checks their format or that start
        /// comes before end.
        /// </summary>
        public virtual string CreationPeriodStart { get; set; }
        public virtual string CreationPeriodEnd { get; set; }
    }

    /// <summary>
    /// The records' classification (form) with its classes.
    /// </summary>
    public class Form
    {
        public virtual int Id { get; set; }
        public virtual ArchiveIndex ArchiveIndex { get; set; }
        public virtual string FormVersion { get; set; }
        /// <summary>
        /// The list starts empty. Each FormClass's Form must be set separately to point back here.
        /// </summary>
        public virtual IList<FormClass> Classes { get; set; } = new List<FormClass>();
    }

    /// <summary>
    /// One class of a Form, which pairs a Class value with its Text. Form refers back to the owning
    /// Form.
    /// </summary>
    public class FormClass
    {
        public virtual int Id { get; set; }
        public virtual Form Form { get; set; }
        public virtual string Class { get; set; }
        public virtual string Text { get; set; }
    }
}
