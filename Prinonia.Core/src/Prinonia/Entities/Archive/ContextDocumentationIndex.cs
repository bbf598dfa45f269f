using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Xml;
using Prinonia;

namespace Prinonia.Entities.Archive
{
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0", IsNullable=false, ElementName="contextDocumentationIndex")]
    public partial class ContextDocumentationIndex {

        [System.Xml.Serialization.XmlElementAttribute("document")]
        public List<ContextDocumentationDocument> Documents { get; set; }
    }
   
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0", IsNullable=false, ElementName="contextDocumentationIndexDocument")]
    public partial class ContextDocumentationDocument {

        [System.Xml.Serialization.XmlIgnore()]
        public virtual System.Guid SessionKey { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public virtual string RelativePath { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public virtual int DocumentKey { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public virtual string MediaId { get; set; }

        [System.Xml.Serialization.XmlIgnore()]
        public virtual string MaterializedPath { 
            get { return Path.Combine("\\ContextDocumentation",RelativePath, DocumentId); }  
            set { } 
        }

        [System.Xml.Serialization.XmlIgnore()]
        public virtual string archiveExtension { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName = "documentID")]
        public virtual string DocumentId { get; set; }

        [System.Xml.Serialization.XmlElementAttribute(ElementName="documentTitle")]
        public virtual string DocumentTitle { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="documentDescription")]
        public virtual string DocumentDescription { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute(ElementName="documentDate")]
        public virtual string DocumentDate { get; set; }
        
        [System.Xml.Serialization.XmlElementAttribute("documentAuthor")]
        public virtual List<contextDocumentationIndexDocumentDocumentAuthor> Authors { get; set; }
        
        public virtual documentCategoryType documentCategory { get; set; }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    public partial class contextDocumentationIndexDocumentDocumentAuthor {
        
        public string authorName { get; set; }
        
        public string authorInstitution { get; set; }
    }
    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    public partial class informationOtherType {

        private bool informationOtherField;

        public informationOtherType() {
            this.informationOtherField = false;
        }

        public bool informationOther {
            get {
                return this.informationOtherField;
            }
            set {
                this.informationOtherField = value;
            }
        }
    }
        
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    public partial class archivalPreservationInformationType {
        
        private bool archivalMigrationInformationField;
        
        private bool archivalInformationOtherField;

        public archivalPreservationInformationType() {
            this.archivalMigrationInformationField = false;
            this.archivalInformationOtherField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool archivalMigrationInformation {
            get {
                return this.archivalMigrationInformationField;
            }
            set {
                this.archivalMigrationInformationField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool archivalInformationOther {
            get {
                return this.archivalInformationOtherField;
            }
            set {
                this.archivalInformationOtherField = value;
            }
        }
    }

    
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    public partial class submissionInformationType {
        
        private bool archivalProvisionsField;
        
        private bool archivalTransformationInformationField;
        
        private bool archivalInformationOtherField;

        public submissionInformationType() {
            this.archivalProvisionsField = false;
            this.archivalTransformationInformationField = false;
            this.archivalInformationOtherField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool archivalProvisions {
            get {
                return this.archivalProvisionsField;
            }
            set {
                this.archivalProvisionsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool archivalTransformationInformation {
            get {
                return this.archivalTransformationInformationField;
            }
            set {
                this.archivalTransformationInformationField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool archivalInformationOther {
            get {
                return this.archivalInformationOtherField;
            }
            set {
                this.archivalInformationOtherField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.sa.dk/xmlns/diark/1.0")]
    public partial class systemInformationType {
        
        private bool systemPurposeField;
        
        private bool systemRegulationsField;
        
        private bool systemContentField;
        
        private bool systemAdministrativeFunctionsField;
        
        private bool systemPresentationStructureField;
        
        private bool systemDataProvisionField;
        
        private bool systemDataTransferField;
        
        private bool systemPreviousSubsequentFunctionsField;
        
        private bool systemAgencyQualityControlField;
        
        private bool systemPublicationField;
        
        private bool systemInformationOtherField;

        public systemInformationType() {
            this.systemPurposeField = false;
            this.systemRegulationsField = false;
            this.systemContentField = false;
            this.systemAdministrativeFunctionsField = false;
            this.systemPresentationStructureField = false;
            this.systemDataProvisionField = false;
            this.systemDataTransferField = false;
            this.systemPreviousSubsequentFunctionsField = false;
            this.systemAgencyQualityControlField = false;
            this.systemPublicationField = false;
            this.systemInformationOtherField = false;
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemPurpose {
            get {
                return this.systemPurposeField;
            }
            set {
                this.systemPurposeField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemRegulations {
            get {
                return this.systemRegulationsField;
            }
            set {
                this.systemRegulationsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemContent {
            get {
                return this.systemContentField;
            }
            set {
                this.systemContentField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemAdministrativeFunctions {
            get {
                return this.systemAdministrativeFunctionsField;
            }
            set {
                this.systemAdministrativeFunctionsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemPresentationStructure {
            get {
                return this.systemPresentationStructureField;
            }
            set {
                this.systemPresentationStructureField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemDataProvision {
            get {
                return this.systemDataProvisionField;
            }
            set {
                this.systemDataProvisionField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemDataTransfer {
            get {
                return this.systemDataTransferField;
            }
            set {
                this.systemDataTransferField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemPreviousSubsequentFunctions {
            get {
                return this.systemPreviousSubsequentFunctionsField;
            }
            set {
                this.systemPreviousSubsequentFunctionsField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemAgencyQualityControl {
            get {
                return this.systemAgencyQualityControlField;
            }
            set {
                this.systemAgencyQualityControlField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemPublication {
            get {
                return this.systemPublicationField;
            }
            set {
                this.systemPublicationField = value;
            }
        }
        
        [System.ComponentModel.DefaultValueAttribute(false)]
        public bool systemInformationOther {
            get {
                return this.systemInformationOtherField;
            }
            set {
                this.systemInformationOtherField = value;
            }
        }
    }
}
