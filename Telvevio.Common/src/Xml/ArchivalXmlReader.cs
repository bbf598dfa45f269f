/*
 * Reads an archival XML file through one XmlReader that checks it against a given schema while
 * reading. Every problem is turned into an XmlHandlerEventArgs and passed to an IXmlEventFilter.
 * Subscribers to XmlEvent are attached to the filter itself, so they see only what it passes on.
 * Open must come first: it builds the validating reader and reads the first node to check for the
 * declaration. After that, ElementStream or Deserialize consume the same reader. Close then
 * releases the reader and both streams. Well-formedness and parse errors are reported rather than
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace Telvevio.Common.Xml
{
    /// <summary>
    /// Reads an archival XML file while validating it against its schema.
    /// </summary>
    public interface IArchivalXmlReader
    {
        /// <summary>
        /// Raised, through the reader's filter, for each problem found while reading.
        /// </summary>
        event XmlHandlerEventHandler XmlEvent;
        void Open(BufferedProgressStream xml, BufferedProgressStream schema);
        object Deserialize(Type type);
        void Close();
    }

    /// <summary>
    /// Validates while it reads: schema warnings and errors, a missing XML declaration and a file
    /// that is not well-formed become XmlHandlerEventArgs, which go through the filter.
    /// </summary>
    public class ArchivalXmlReader : IArchivalXmlReader
    {
        /// <summary>
        /// Keys are compared with the value that GetErrorCode returns in OnValidation. Any code not
        /// listed here falls back to a warning or an error type, chosen by severity.
        /// </summary>
        private static readonly Dictionary<string, XmlEventType> SchemaErrors = new Dictionary<string, XmlEventType>
        {
            { "Sch_UndeclaredElement", XmlEventType.UnknownElement },
            { "Sch_UndeclaredAttribute", XmlEventType.UnknownAttribute },
            // The same under Mono, whose exceptions keep the message template instead.
            { "The '{0}' element is not declared.", XmlEventType.UnknownElement },
            { "The '{0}' attribute is not declared.", XmlEventType.UnknownAttribute }
        };

        private readonly IXmlEventFilter _filter;
        /// <summary>
        /// Used as a template only: Open clones it, so the caller's settings never get the schema
        /// or the handler added.
        /// </summary>
        private readonly XmlReaderSettings _settings;
        private BufferedProgressStream _xml;
        private BufferedProgressStream _schema;
        private XmlReader _reader;

        public ArchivalXmlReader(IXmlEventFilter filter, XmlReaderSettings settings = null)
        {
            _filter = filter;
            // When settings is null, an empty XmlReaderSettings is used.
            _settings = settings ?? new XmlReaderSettings();
        }

        public event XmlHandlerEventHandler XmlEvent
        {
            // Adding or removing a handler here changes the filter's event. This class never
            // raises XmlEvent itself; events reach subscribers only through _filter.Handle.
            add { _filter.XmlEvent += value; }
            remove { _filter.XmlEvent -= value; }
        }

        public void Open(BufferedProgressStream xml, BufferedProgressStream schema)
        {
            // _xml is stored first because Raise reads its FileInfo, and Raise can be called later
            // in this same method.
            _xml = xml;
            _schema = schema;
            // Cloning gives each Open its own schema set and exactly one ValidationEventHandler.
            var settings = _settings.Clone();
            settings.ValidationType = ValidationType.Schema;
            // The |= keeps any flags the caller set and adds warning reports, which are not
            // reported without this flag.
            settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            using (var schemaReader = XmlReader.Create(schema))
                settings.Schemas.Add(null, schemaReader);
            // With a handler attached, validation problems reach OnValidation instead of being
            // thrown as exceptions during Read.
            settings.ValidationEventHandler += OnValidation;
            _reader = XmlReader.Create(xml, settings);
            try
            {
                // If the document starts with a declaration, the first node is XmlDeclaration.
                // Anything else, such as a root element, raises the missing-declaration event. The
                // reader stays on that node, and ElementStream or Deserialize carry on from there.
                _reader.Read();
                if (_reader.NodeType != XmlNodeType.XmlDeclaration)
                    Raise(XmlEventType.MissingOrEmptyXmlDeclarationException, "XML-erklæringen mangler", null);
            }
            catch (XmlException e)
            {
                // Open reports the error with the exception's line and position and then returns
                // normally.
                Raise(XmlEventType.XmlWellFormednessException, e.Message, e, e.LineNumber, e.LinePosition);
            }
        }

        /// <summary>
        /// Each element named localName, in document order, read as a whole. Ends at the end of the
        /// file, or where the file stops being well-formed.
        /// </summary>
        public IEnumerable<XElement> ElementStream(string localName)
        {
            // The iterator is lazy: nothing is read until it is enumerated, and each step moves
            // the shared reader on. It can therefore be enumerated only once, and calling
            // Deserialize in between moves the same position.
            while (true)
            {
                XElement element;
                try
                {
                    // C# does not allow yield return inside a try that has a catch. The element is
                    // therefore fetched inside the try and yielded outside it.
                    element = NextElement(localName);
                }
                catch (XmlException e)
                {
                    Raise(XmlEventType.XmlWellFormednessException, e.Message, e, e.LineNumber, e.LinePosition);
                    // An XmlReader cannot continue after a well-formedness error, so iteration
                    // ends once the error is reported.
                    yield break;
                }
                if (element == null)
                    yield break;
                yield return element;
            }
        }

        private XElement NextElement(string localName)
        {
            while (!_reader.EOF)
            {
                // XNode.ReadFrom reads the whole element and leaves the reader on the node after
                // it, so no Read is needed here. Matching elements nested inside a returned one
                // are not returned separately. Example: in <r><a><a/></a></r>, asking for "a"
                // yields only the outer element.
                if (_reader.NodeType == XmlNodeType.Element && _reader.LocalName == localName)
                    return (XElement)XNode.ReadFrom(_reader);
                _reader.Read();
            }
            return null;
        }

        public object Deserialize(Type type)
        {
            try
            {
                // Deserialization starts from wherever the reader stands, which after Open is the
                // first node.
                return new XmlSerializer(type).Deserialize(_reader);
            }
            catch (InvalidOperationException e) when (e.InnerException is XmlException)
            {
                var x = (XmlException)e.InnerException;
                Raise(XmlEventType.XmlParseException, x.Message, x, x.LineNumber, x.LinePosition);
                return null;
            }
        }

        public void Close()
        {
            // The null checks make Close harmless before Open. Disposing both streams here means
            // the reader takes ownership of them when Open is called.
            _reader?.Close();
            _xml?.Dispose();
            _schema?.Dispose();
        }

        private void OnValidation(object sender, ValidationEventArgs e)
        {
            XmlEventType type;
            // Codes not in SchemaErrors become a schema warning or error event, depending on the
            // severity.
            if (!SchemaErrors.TryGetValue(e.Exception.GetErrorCode(), out type))
                type = e.Severity == XmlSeverityType.Warning
                    ? XmlEventType.XmlSchemaValidationWarningException
                    : XmlEventType.XmlSchemaValidationErrorException;
            Raise(type, e.Message, e.Exception, e.Exception.LineNumber, e.Exception.LinePosition);
        }

        private void Raise(XmlEventType type, string message, Exception exception, int line = 0, int position = 0)
        {
            // The reader itself is the sender. Line and position stay 0 when no location is known,
            // as for the missing-declaration event.
            _filter.Handle(this, new XmlHandlerEventArgs(type, _xml.FileInfo, line, position, message, exception));
        }
    }
}
