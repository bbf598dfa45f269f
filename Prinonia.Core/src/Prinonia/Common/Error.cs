/*
 * Declares error categories as enums nested in Error, one enum per area: archive structure,
 * tables, system, XML parsing and documents. Other code names a category by its nested type, for
 * example Error.Structure.SchemaMD5Error. Each member gets an implicit integer value from 0 in
 * declaration order. Inserting or reordering members therefore changes the numeric value of every
 * later member.
 */
namespace Prinonia.Common
{
    /// <summary>
    /// Has no fields or behaviour of its own. It only groups the nested enums, so it is used as a
    /// name prefix rather than instantiated for state.
    /// </summary>
    public class Error
    {
        public Error()
        { }

        /// <summary>
        /// Archive-level problems. IndexTestOldJob logs SchemaMD5Error, MissingVitalFile,
        /// XMLValidation, XMLContentMismatch and XMLNamespaceMismatch from this list.
        /// </summary>
        public enum Structure
        {
            MissingVitalFile,
            MissingFolder,
            UnwantedFile,
            UnwantedFolder,
            EmptyFolder,
            TwoTablesSameName,
            TwoSchemasSameName,
            MediaOutOfOrder,
            TableIndexMismatch,
            IndexFileXsdMisMatch,
            DocumentCollectionOverFlow,
            DocIndexConstraintViolation,
            ContextDocumentationCollectionOverFlow,
            CheckSumMisMatch,
            XMLValidation,
            XMLWellformed,
            MissingNonVitalFile,
            MissingSuficientAccesRigths,
            XMLNamespaceMismatch,
            XMLContentMismatch,
            ArchiveIndexError,
            ArchiveIndexMissingDocFolder,
            ArchiveIndexSuperfluousDocFolder,
            MissingContextDocumentationXML,
            SchemaCreationError,
            SchemaMD5Error
        }

        /// <summary>
        /// Problems found while checking tables, keys, views and the links between documents and
        /// tables.
        /// </summary>
        public enum Tables
        {
            PrimaryKeyMissing,
            PrimaryKeyViolation,
            ForeignKeyViolation,
            ForeignKeyMismatch,
            MissingTable,
            MissingXsd,
            OtherSQLErr,
            TwoTablesSameName,
            ConstraintNameViolation,
            TwoColumnsSameName,
            TwoColumnsSameID,
            functionalDesciption,
            ViewSyntaxError,
            MissingAVViews,
            FunctionalDescriptionMissingDocMarkupData,
            FunctionalDescriptionMissingDocMarkupIndex,
            FunctionalDescriptionMissingSysConceptMarkupData,
            FunctionalDescriptionMissingSysConceptMarkupIndex,
            DocumentSysFileRelationError,
            DocumentSysfileRelationInfo,
            IllegalViewError,
            DocumentTableMismatch,
            DocumentTableInfo,
            ForeignKeyEmpty,
            ExtraneousTable,
            RowCountError,
            dateTimeinfo,
            DocNotReferenced,
            UnusualDocNotReferenced
        }

        /// <summary>
        /// Failures of the running environment rather than of the archive being tested.
        /// </summary>
        public enum SystemError
        {
            FileNotFound,
            SQlException,
            ReadError,
            Unknown,
            WrongDLLVersion,
            NotEnoughFreeSpace
        }
        /// <summary>
        /// Findings from reading XML files: encoding, illegal characters, parse errors by
        /// construct, and schema validation.
        /// </summary>
        public enum XmlParser
        {
            Encoding_Illegal,            // unknown encoding, encoding do not correspond to xml header
            Characters_Illegal_Unicode,  //manips, control characters   // unsupported use of unicode code points
            Characters_Illegal_Xml,      // =  &'’None  '#x2028' '#x2029' ':' defined in xml 1.1 etc are illegal in xml 1.0
            Characters_Illegal_PUA,
            Characters_Warning_Language,  // rules for use of language codes   // rules for use of language codes
            XMLParsing_Header,            // can xml file be parsed, syntax error header
            XMLParsing_Element,           // can xml file be parsed, syntax error element
            XMLParsing_CDATA,
            XMLValidation,                // does file validate to xsd
            Wellformedness
        }

        /// <summary>
        /// Findings about individual document files. Members ending in _info and _error split one
        /// check into two separate members.
        /// </summary>
        public enum Documents
        {
            FileType_unknown, //Info
            FileType_illegal, // Error
            Structure,
            Tag_missing,
            Tag_illegal,
            Tag_Private_error,
            Tag_Private_info,
            Compression_illegal,
            Content_blank_page_info,
            Content_blank_page_error,
            Content_thumbs,
            Content_PDF_ODF_header,
            Content_Pagecount_error,
            Content_Pagecount_info,
            Missing_AudioVideo_Stream,
            DocumentInfo,
            FilenameNotValid
        }
    }
}
