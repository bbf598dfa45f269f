/*
 * Reads an archive index XML document through the given reader and copies it into a new domain
 * ArchiveIndex graph. The reader is opened on the stream with the schema, deserialized once and
 * closed before any mapping starts, so the rest of the method works only on the in-memory XML
 * object. Scalar fields are copied one to one. The form classes and archive creators are then
 * built from parallel lists, and each child points back to its parent.
 */
using Telvevio.Common.Xml;
using Telvevio.DomainEntities.ArchiveIndex;
using System.Collections.Generic;
using Telvevio.Common;
using DomainIndex = Telvevio.DomainEntities.ArchiveIndex;
using XmlIndex = Ra.XmlEntities.ArchiveIndex;
namespace Prinonia.PRINONIA.EntityLoaders
{
    public static class ArchiveIndexLoader
    {
        /// <summary>
        /// Returns a fully linked index; each call gets a fresh SessionKey, so loading the same
        /// stream twice gives two indexes with different keys.
        /// </summary>
        public static ArchiveIndex Load(IArchivalXmlReader reader, BufferedProgressStream stream, BufferedProgressStream schema)
        {

            reader.Open(stream, schema);
            XmlIndex.archiveIndex ai = (XmlIndex.archiveIndex) reader.Deserialize(typeof(XmlIndex.archiveIndex));
            reader.Close();

            ArchiveIndex index = new ArchiveIndex
            {
                AlternativeName = ai.AlternativeName,
                ArchiveApproval = ai.ArchiveApproval,
                ArchiveCreators = new List<ArchiveCreator>(),
                ArchiveInformationPackageId = ai.ArchiveInformationPackageID,
                ArchiveInformationPackageIdPrevious = ai.ArchiveInformationPackageIDPrevious,
                ArchiveInformationPacketType = ai.ArchiveInformationPacketType,
                ArchivePeriodEnd = ai.ArchivePeriodEnd,
                ArchivePeriodStart = ai.ArchivePeriodStart,
                ArchiveRestrictions = ai.ArchiveRestrictions,
                ArchiveType = ai.ArchiveType,
                BbrNum = ai.BbrNum,
                ContainsDigitalDocuments = ai.ContainsDigitalDocuments,
                CprNum = ai.CprNum,
                CvrNum = ai.CvrNum,
                KomNum = ai.KomNum,
                MatrikNum = ai.MatrikNum,
                MultipleDataCollection = ai.MultipleDataCollection,
                OtherAccessTypeRestrictions = ai.OtherAccessTypeRestrictions,
                PersonalDataRestrictedInfo = ai.PersonalDataRestrictedInfo,
                PredecessorName = ai.PredecessorName,
                RegionNum = ai.RegionNum,
                RelatedRecordsName = ai.RelatedRecordsName,
                SearchRelatedOtherRecords = ai.SearchRelatedOtherRecords,
                SessionKey = System.Guid.NewGuid(),
                SourceName = ai.SourceName,
                SystemContent = ai.SystemContent,
                SystemFileConcept = ai.SystemFileConcept,
                SystemName = ai.SystemName,
                SystemPurpose = ai.SystemPurpose,
                UserName = ai.UserName,
                WhoSygKod = ai.WhoSygKod

            };
            // The Form is always created, even when the XML has no Form element; in that case
            // FormVersion is null and Classes stays empty.
            index.Form = new Form
                         {
                             FormVersion = ai.Form?.FormVersion,
                             ArchiveIndex = index,
                             Classes = new List<FormClass>()

                         };
            // If Form or ClassList is null, the bound is a null int?, the comparison is false and
            // the loop runs zero times. Class and ClassText are parallel lists read with the same
            // index, so ClassText must hold at least as many entries as Class; for example, three
            // classes with two texts throws when i is 2.
            for (int i = 0; i < ai.Form?.ClassList?.Class.Count; i++)
            {
                FormClass formClass = new FormClass()
                                      {
                                          Class = ai.Form?.ClassList?.Class[i],
                                          Text = ai.Form?.ClassList?.ClassText[i],
                                          Form = index.Form
                                      };
                index.Form.Classes.Add(formClass);
            }
            // CreatorName sets the count, and CreationPeriodStart and CreationPeriodEnd are read
            // in step with it, so each must be at least as long. ArchiveCreators is read directly,
            // so the XML object must have it set.
            for (int i = 0; i < ai.ArchiveCreators.CreatorName.Count; i++)
            {
                DomainIndex.ArchiveCreator creator = new DomainIndex.ArchiveCreator()
                                 {
                                     ArchiveIndex = index,
                                     CreatorName = ai.ArchiveCreators.CreatorName[i],
                                     CreationPeriodStart = ai.ArchiveCreators.CreationPeriodStart[i],
                                     CreationPeriodEnd = ai.ArchiveCreators.CreationPeriodEnd[i],
                                 };
                index.ArchiveCreators.Add(creator);
            
            }
            return index;
        }
    }
}
