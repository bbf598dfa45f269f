namespace Prinonia.Entities.Archive
{
    /// <summary>
    /// documentCategory of a context document: which kinds of information it holds, one element
    /// per kind, each with its flags.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    public partial class documentCategoryType {

        public systemInformationType systemInformation { get; set; }

        public submissionInformationType submissionInformation { get; set; }

        public archivalPreservationInformationType archivalPreservationInformation { get; set; }

        public informationOtherType informationOther { get; set; }
    }
}
