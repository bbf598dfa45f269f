using Prinonia.PRINONIA.EntityLoaders;
using Telvevio.Common;
using Telvevio.Common.Xml;
using Telvevio.DomainEntities.ArchiveIndex;

namespace Prinonia.Common.IngestActions
{
    /// <summary>
    /// Reads archiveIndex.xml against its schema into the ArchiveIndex entities of the .test
    /// (archiveIndex, archiveCreators, forms, formClasses); the reader's events go to the log.
    /// </summary>
    public class ArchiveIndexIngestAction : PrinoniaXmlIngestAction
    {
        public ArchiveIndexIngestAction(IArchivalXmlReader reader, IXmlEventLogger logger, BufferedProgressStream stream, BufferedProgressStream schemaStream)
            : base(reader, logger, stream, schemaStream)
        {
        }

        public override void Run(Job job)
        {
            var index = ArchiveIndexLoader.Load(ArchivalXmlReader, XmlStream, SchemaStream);
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                uow.BeginTransaction();
                uow.GetRepository<ArchiveIndex>().Add(index);
                uow.Commit();
            }

            (XmlLogger as XmlEventLogger).FlushLog();
        }
    }
}
