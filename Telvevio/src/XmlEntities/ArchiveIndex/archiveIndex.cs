/*
 * Shapes archiveIndex.xml for XmlSerializer: every type is bound to the namespace Ns, and each
 * property to one element by name. Yes/no answers are bool properties, so an absent element reads
 * as false, and text that is not a schema boolean makes deserialization fail. Repeating elements
 * collect into lists that start empty. The creator lists and the class lists pair up only by index
 * position.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Ra.XmlEntities.ArchiveIndex
{
    /// <summary>
    /// archiveIndex.xml as XmlSerializer reads it; ArchiveIndexLoader copies it onto
    /// Telvevio.DomainEntities.ArchiveIndex.
    /// </summary>
    [XmlRoot("archiveIndex", Namespace = Ns)]
    [XmlType(Namespace = Ns)]
    public class archiveIndex
    {
        /// <summary>
        /// Shared by XmlRoot and every XmlType in this file; elements in any other namespace are
        /// not read into these properties.
        /// </summary>
        public const string Ns = "http://www.sa.dk/xmlns/diark/1.0";

        /// <summary>
        /// Identifiers and period dates stay as text; nothing here parses them.
        /// </summary>
        [XmlElement("archiveInformationPackageID")] public string ArchiveInformationPackageID { get; set; }
        [XmlElement("archiveInformationPackageIDPrevious")] public string ArchiveInformationPackageIDPrevious { get; set; }
        [XmlElement("archivePeriodStart")] public string ArchivePeriodStart { get; set; }
        [XmlElement("archivePeriodEnd")] public string ArchivePeriodEnd { get; set; }
        [XmlElement("archiveInformationPacketType")] public bool ArchiveInformationPacketType { get; set; }
        /// <summary>
        /// Keeps the empty instance when archiveCreatorList is absent, so CreatorName and its
        /// siblings are then empty lists, not null.
        /// </summary>
        [XmlElement("archiveCreatorList")] public ArchiveCreators ArchiveCreators { get; set; } = new ArchiveCreators();
        [XmlElement("archiveType")] public bool ArchiveType { get; set; }
        [XmlElement("systemName")] public string SystemName { get; set; }
        [XmlElement("alternativeName")] public string AlternativeName { get; set; }
        [XmlElement("systemPurpose")] public string SystemPurpose { get; set; }
        [XmlElement("systemContent")] public string SystemContent { get; set; }
        [XmlElement("regionNum")] public bool RegionNum { get; set; }
        [XmlElement("komNum")] public bool KomNum { get; set; }
        [XmlElement("cprNum")] public bool CprNum { get; set; }
        [XmlElement("cvrNum")] public bool CvrNum { get; set; }
        [XmlElement("matrikNum")] public bool MatrikNum { get; set; }
        [XmlElement("bbrNum")] public bool BbrNum { get; set; }
        [XmlElement("whoSygKod")] public bool WhoSygKod { get; set; }
        [XmlElement("sourceName")] public string SourceName { get; set; }
        [XmlElement("userName")] public string UserName { get; set; }
        [XmlElement("predecessorName")] public string PredecessorName { get; set; }
        /// <summary>
        /// Has no initializer, so it is null when the XML has no form element.
        /// </summary>
        [XmlElement("form")] public Form Form { get; set; }
        [XmlElement("containsDigitalDocuments")] public bool ContainsDigitalDocuments { get; set; }
        [XmlElement("searchRelatedOtherRecords")] public bool SearchRelatedOtherRecords { get; set; }
        [XmlElement("relatedRecordsName")] public string RelatedRecordsName { get; set; }
        [XmlElement("systemFileConcept")] public bool SystemFileConcept { get; set; }
        [XmlElement("multipleDataCollection")] public bool MultipleDataCollection { get; set; }
        [XmlElement("personalDataRestrictedInfo")] public bool PersonalDataRestrictedInfo { get; set; }
        [XmlElement("otherAccessTypeRestrictions")] public bool OtherAccessTypeRestrictions { get; set; }
        [XmlElement("archiveApproval")] public string ArchiveApproval { get; set; }
        [XmlElement("archiveRestrictions")] public string ArchiveRestrictions { get; set; }
    }

    /// <summary>
    /// archiveCreatorList: creatorName, creationPeriodStart and creationPeriodEnd repeat in turn,
    /// read as three parallel lists.
    /// </summary>
    [XmlType(Namespace = archiveIndex.Ns)]
    public class ArchiveCreators
    {
        /// <summary>
        /// Entry i of each of the three lists belongs to the i-th creator; nothing here checks that
        /// the lists have the same length.
        /// </summary>
        [XmlElement("creatorName")] public List<string> CreatorName { get; set; } = new List<string>();
        [XmlElement("creationPeriodStart")] public List<string> CreationPeriodStart { get; set; } = new List<string>();
        [XmlElement("creationPeriodEnd")] public List<string> CreationPeriodEnd { get; set; } = new List<string>();
    }

    [XmlType(Namespace = archiveIndex.Ns)]
    public class Form
    {
        [XmlElement("formVersion")] public string FormVersion { get; set; }
        /// <summary>
        /// Null when classList is absent, unlike ArchiveCreators.
        /// </summary>
        [XmlElement("classList")] public ClassList ClassList { get; set; }
    }

    /// <summary>
    /// classList: class and classText repeat in turn, read as two parallel lists.
    /// </summary>
    [XmlType(Namespace = archiveIndex.Ns)]
    public class ClassList
    {
        /// <summary>
        /// Class[i] pairs with ClassText[i].
        /// </summary>
        [XmlElement("class")] public List<string> Class { get; set; } = new List<string>();
        [XmlElement("classText")] public List<string> ClassText { get; set; } = new List<string>();
    }
}
