/*
 * Builds one context documentation index from the validated XML and saves it to the job's test
 * database. Run deserializes the whole XML first and closes the reader before any database work.
 * It then opens a unit of work and reads every file under the ContextDocumentation folder of
 * filesOnDisk in one query. Each XML document becomes one domain document, and the first matching
 * file supplies its media, collection and name. Everything is added in a single transaction after
 * the loop, and the event log is flushed last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Telvevio.Common;
using Telvevio.Common.Repository.NHibernate;
using Telvevio.Common.Xml;
using XmlIndex = Prinonia.Entities.Archive;
using Domain = Telvevio.DomainEntities.ContextDocumentationIndex;

namespace Prinonia.Common.IngestActions
{
    /// <summary>
    /// Reads contextDocumentationIndex.xml against its schema into contextDocumentationDocuments.
    /// Where each document lies (ContextDocumentation\&lt;docCollection&gt;\&lt;documentID&gt; on a
    /// medium) and its file are taken from filesOnDisk, which the structure step filled.
    /// </summary>
    public class ContextDocumentationIngestAction : PrinoniaXmlIngestAction
    {
        public ContextDocumentationIngestAction(IArchivalXmlReader reader, IXmlEventLogger logger, BufferedProgressStream stream, BufferedProgressStream schemaStream)
            : base(reader, logger, stream, schemaStream)
        {
        }

        public override void Run(Job job)
        {
            ArchivalXmlReader.Open(XmlStream, SchemaStream);
            var xmlIndex = (XmlIndex.ContextDocumentationIndex)ArchivalXmlReader.Deserialize(typeof(XmlIndex.ContextDocumentationIndex));
            ArchivalXmlReader.Close();

            using (var uow = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                var files = ReadContextDocumentationFiles(uow.Session.Connection);
                // A fresh SessionKey per run, copied onto every document, so all rows written by
                // this run share one key.
                var index = new Domain.ContextDocumentationIndex { SessionKey = Guid.NewGuid() };
                // A missing or empty index still yields an index with no documents, and that index
                // is saved as well.
                foreach (var xmlDoc in xmlIndex?.Documents ?? new List<XmlIndex.ContextDocumentationDocument>())
                {
                    var doc = new Domain.ContextDocumentationDocument
                    {
                        Index = index,
                        SessionKey = index.SessionKey,
                        DocumentId = xmlDoc.DocumentId,
                        DocumentTitle = xmlDoc.DocumentTitle,
                        DocumentDescription = xmlDoc.DocumentDescription,
                        DocumentDate = xmlDoc.DocumentDate
                    };
                    var submission = xmlDoc.documentCategory?.submissionInformation;
                    if (submission != null)
                    {
                        doc.DocumentCategory.SubmissionInformation.ArchivalProvisions = submission.archivalProvisions;
                        doc.DocumentCategory.SubmissionInformation.ArchivalTransformationInformation = submission.archivalTransformationInformation;
                        doc.DocumentCategory.SubmissionInformation.ArchivalInformationOther = submission.archivalInformationOther;
                    }

                    // The first file found in the document's folder, in media and name order.
                    var file = files.FirstOrDefault(f => f.DocumentId == xmlDoc.DocumentId);
                    // Matching is on the document ID alone and the collection isn't compared, so
                    // when two collections hold the same ID, the one earliest in media and path
                    // order wins. Without a file, the location fields stay unset.
                    if (file != null)
                    {
                        doc.MediaId = file.MediaNumber;
                        doc.RelativePath = file.Collection;
                        doc.OriginalFileName = file.FileName + file.Extension;
                        // E.g. fileName "1" and extension ".TIF" give OriginalFileName "1.TIF" and
                        // ArchiveExtension "tif"; an extension with no dot is only lower-cased.
                        doc.ArchiveExtension = file.Extension.TrimStart('.').ToLowerInvariant();
                    }

                    index.Documents.Add(doc);
                }

                // Only the index is passed to the repository; the documents hang off
                // index.Documents and point back through Index.
                uow.BeginTransaction();
                uow.GetRepository<Domain.ContextDocumentationIndex>().Add(index);
                uow.Commit();
            }

            (XmlLogger as XmlEventLogger).FlushLog();
        }

        /// <summary>
        /// One filesOnDisk row whose path has exactly three folders; Collection and DocumentId are
        /// the second and third folder names, in their stored case.
        /// </summary>
        private class DocumentFile
        {
            public string MediaNumber;
            public string Collection;
            public string DocumentId;
            public string FileName;
            public string Extension;
        }

        /// <summary>
        /// The files whose folder is ContextDocumentation\&lt;collection&gt;\&lt;documentID&gt;.
        /// </summary>
        private static List<DocumentFile> ReadContextDocumentationFiles(IDbConnection connection)
        {
            var result = new List<DocumentFile>();
            using (var cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT mediaNumber, relativePath, fileName, extension FROM filesOnDisk " +
                                  "WHERE UPPER(relativePath) LIKE @prefix ORDER BY mediaNumber, relativePath, fileName";
                var prefix = cmd.CreateParameter();
                prefix.ParameterName = "@prefix";
                // UPPER on the column makes the prefix match regardless of case, and the % takes
                // any rest of the path.
                prefix.Value = "\\CONTEXTDOCUMENTATION\\%";
                cmd.Parameters.Add(prefix);
                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var folders = reader["relativePath"].ToString().Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                        // E.g. \ContextDocumentation\docCollection1\12 splits into three parts and
                        // is kept; the folder itself or any deeper subfolder gives another count
                        // and is skipped.
                        if (folders.Length != 3)
                        {
                            continue;
                        }

                        result.Add(new DocumentFile
                        {
                            MediaNumber = reader["mediaNumber"].ToString(),
                            Collection = folders[1],
                            DocumentId = folders[2],
                            FileName = reader["fileName"].ToString(),
                            Extension = reader["extension"].ToString()
                        });
                    }
                }
            }

            return result;
        }
    }
}
