/*
 * Streams the doc elements of the document index into the documents table without holding the
 * whole index in memory. EnumerateDocuments yields one entry per element, and Run hands each entry
 * to the repository and commits once at the end.
 */
namespace Prinonia.Common.IngestActions
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Prinonia.PRINONIA.Common.IngestActions;
    using Prinonia.PRINONIA.Repos;
    using Telvevio.Common;
    using Telvevio.Common.Xml;

    /// <summary>
    /// Reads the doc elements of docIndex.xml against its schema into the documents table, in
    /// batches through DocumentIndexRepo.
    /// </summary>
    public class DocumentIndexIngestAction : PrinoniaXmlIngestAction
    {
        public DocumentIndexIngestAction(IArchivalXmlReader reader, IXmlEventLogger logger, BufferedProgressStream stream, BufferedProgressStream schemaStream)
            : base(reader, logger, stream, schemaStream)
        {
        }

        public override void Run(Job job)
        {
            // A failure while reading or adding leaves Commit unreached, since the using block
            // then disposes the repository.
            using (var repo = new DocumentIndexRepo(job.Mapping.AVID, 1000))
            {
                foreach (var doc in EnumerateDocuments())
                {
                    repo.AddDocument(doc);
                }

                repo.Commit();
            }

            (XmlLogger as XmlEventLogger).FlushLog();
        }

        public IEnumerable<DocIndexEntry> EnumerateDocuments()
        {
            // Being an iterator, the method opens the reader only on the first MoveNext, and Close
            // runs only after the last element has been yielded.
            ArchivalXmlReader.Open(XmlStream, SchemaStream);
            // Child elements are looked up in this namespace only; a child that is absent or in
            // another namespace leaves its field null.
            XNamespace ns = "http://www.sa.dk/xmlns/diark/1.0";

            foreach (var element in (ArchivalXmlReader as Telvevio.Common.Xml.ArchivalXmlReader).ElementStream("doc"))
            {
                yield return new DocIndexEntry
                {
                    DocumentId = element.Element(ns + "dID")?.Value,
                    ParentId = element.Element(ns + "pID")?.Value,
                    MediaId = element.Element(ns + "mID")?.Value,
                    DocumentFolder = element.Element(ns + "dCf")?.Value,
                    OriginalFileName = element.Element(ns + "oFn")?.Value,
                    SubmissionFileType = element.Element(ns + "aFt")?.Value,
                    GmlXsd = element.Element(ns + "gmlXsd")?.Value
                };
            }

            ArchivalXmlReader.Close();
        }
    }
}
