using Telvevio.Common;
using Telvevio.Common.Xml;

namespace Prinonia.Common.IngestActions
{
    /// <summary>
    /// Base of the actions that read one index file with its schema. The logger hears every event
    /// the reader reports while it reads.
    /// </summary>
    public abstract class PrinoniaXmlIngestAction : IPrinoniaAction
    {
        protected PrinoniaXmlIngestAction(IArchivalXmlReader reader, IXmlEventLogger logger, BufferedProgressStream stream, BufferedProgressStream schemaStream)
        {
            ArchivalXmlReader = reader;
            XmlLogger = logger;
            XmlStream = stream;
            SchemaStream = schemaStream;
            reader.XmlEvent += logger.EventHandler;
        }

        public IArchivalXmlReader ArchivalXmlReader { get; private set; }
        public IXmlEventLogger XmlLogger { get; private set; }
        public BufferedProgressStream XmlStream { get; private set; }
        public BufferedProgressStream SchemaStream { get; private set; }

        public virtual void Run(Job job) { }
    }
}
