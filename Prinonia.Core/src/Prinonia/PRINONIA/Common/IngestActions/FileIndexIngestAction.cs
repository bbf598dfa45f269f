/*
 * Reads a file index XML stream and stores each file entry in a repository. Run pulls entries
 * lazily from EnumerateFileIndexEntries, which opens the reader over the XML and schema streams,
 * turns each "f" element into a FileIndexEntry and closes the reader after the last one; Run adds
 * each entry, commits once, then flushes the log.
 */
namespace Prinonia.PRINONIA.Common.IngestActions
{
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Prinonia.PRINONIA.Repos;
    using Prinonia.Common;
    using Prinonia.Common.IngestActions;
    using Telvevio.Common;
    using Telvevio.Common.Xml;
    using Telvevio.DomainEntities.FileIndex;

    public class FileIndexIngestAction : PrinoniaXmlIngestAction
    {
        public FileIndexIngestAction(IArchivalXmlReader reader, IXmlEventLogger logger, BufferedProgressStream stream, BufferedProgressStream schemaStream)
            : base(reader, logger, stream, schemaStream)
        {
        }

        public override void Run(Job job)
    {
        using (var filerepo = new PrinoniaFileIndexRepo(job.Mapping.AVID, 1000))
        {
            foreach (var fileIndexEntry in EnumerateFileIndexEntries())
            {
                filerepo.AddFile(fileIndexEntry);
            }

            // Commit is called once, only after the enumeration has finished and every entry has
            // been added.
            filerepo.Commit();
        }

        (XmlLogger as XmlEventLogger).FlushLog();
    }
        
        /// <summary>
        /// As an iterator, Open runs on the first MoveNext rather than at call time, and Close is
        /// reached only after the last element has been yielded.
        /// </summary>
        public IEnumerable<FileIndexEntry> EnumerateFileIndexEntries()
        {
            ArchivalXmlReader.Open(XmlStream, SchemaStream);

            foreach (var element in (ArchivalXmlReader as Telvevio.Common.Xml.ArchivalXmlReader).ElementStream("f"))
            {
                XNamespace ns = "http://www.sa.dk/xmlns/diark/1.0";

                // A missing child element leaves its property null through the ?. operator instead
                // of throwing.
                var fileIndexEntry = new FileIndexEntry()
                {
                    FileName = element.Element(ns + "fiN")?.Value,
                    FolderName = element.Element(ns + "foN")?.Value,
                    Md5 = element.Element(ns + "md5")?.Value
                };

                yield return fileIndexEntry;
            }

            ArchivalXmlReader.Close();
        }
    }
}
