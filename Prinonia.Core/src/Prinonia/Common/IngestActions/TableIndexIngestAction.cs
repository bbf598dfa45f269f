using Prinonia.EntityLoaders;
using Telvevio.Common;
using Telvevio.Common.Xml;
using Telvevio.DomainEntities.TableIndex;

namespace Prinonia.Common.IngestActions
{
    /// <summary>
    /// Reads tableIndex.xml against its schema into the TableIndex entities of the .test (tables,
    /// columns, functionalDescription, constraintNames with their columns, views).
    /// </summary>
    public class TableIndexIngestAction : PrinoniaXmlIngestAction
    {
        public TableIndexIngestAction(IArchivalXmlReader reader, IXmlEventLogger logger, BufferedProgressStream stream, BufferedProgressStream schemaStream)
            : base(reader, logger, stream, schemaStream)
        {
        }

        public override void Run(Job job)
        {
            var index = TableIndexloader.Load(ArchivalXmlReader, XmlStream, SchemaStream);
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                uow.BeginTransaction();
                uow.GetRepository<TableIndex>().Add(index);
                uow.Commit();
            }

            (XmlLogger as XmlEventLogger).FlushLog();
        }
    }
}
