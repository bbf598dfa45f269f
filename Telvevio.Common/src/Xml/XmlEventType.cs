/*
 * Names the kinds carried in XmlHandlerEventArgs.EventType; their values are numbered implicitly
 * from zero in declaration order.
 */
namespace Telvevio.Common.Xml
{
    /// <summary>
    /// Kinds of events an archival XML reader reports while it reads and validates a file.
    /// </summary>
    public enum XmlEventType
    {
        /// <summary>
        /// Being 0, this is also the value of a default XmlEventType; inserting or reordering
        /// members changes the numbers of all later ones.
        /// </summary>
        UnknownError,
        InternalError,
        InvalidXmlProlog,
        MissingOrEmptyXmlDeclarationException,
        XmlSchemaValidationWarningException,
        XmlSchemaValidationErrorException,
        XmlParseException,
        XmlWellFormednessException,
        ElementWhiteSpace,
        UnknownAttribute,
        UnknownElement,
        UnknownNamespace,
        UnknownSchemaLocation,
        UnknownXmlns,
        CreateElement,
        DuplicateAttribute,
        IlegalAttributeValue,
        IlegalElementValue,
        NameSpaceError,
        ContextDocumentation,
        ContextDocumentationElement,
        ContextDocumentationRelation,
        ContextDocumentationRelationActor,
        ContextDocumentationRelatedObject
    }
}
