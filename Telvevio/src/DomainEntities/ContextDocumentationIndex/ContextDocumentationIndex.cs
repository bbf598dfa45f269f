using System;
using System.Collections.Generic;
using System.IO;

namespace Telvevio.DomainEntities.ContextDocumentationIndex
{
    /// <summary>
    /// The ingested contextDocumentationIndex.xml of one AV.
    /// </summary>
    public class ContextDocumentationIndex
    {
        public virtual int Id { get; set; }
        public virtual Guid SessionKey { get; set; }
        public virtual IList<ContextDocumentationDocument> Documents { get; set; } = new List<ContextDocumentationDocument>();
    }

    /// <summary>
    /// One context document: its index data, and where it lies, ContextDocumentation\&lt;RelativePath&gt;\&lt;DocumentId&gt;
    /// on medium MediaId (DocName is the file found there).
    /// </summary>
    public class ContextDocumentationDocument
    {
        public virtual int Key { get; set; }
        public virtual ContextDocumentationIndex Index { get; set; }
        public virtual Guid SessionKey { get; set; }
        public virtual string DocumentId { get; set; }
        public virtual string DocumentTitle { get; set; }
        public virtual string DocumentDescription { get; set; }
        public virtual string DocumentDate { get; set; }
        public virtual string MediaId { get; set; }
        public virtual string RelativePath { get; set; }
        public virtual string OriginalFileName { get; set; }
        public virtual string ArchiveExtension { get; set; }
        public virtual string DocName { get; set; }
        public virtual DocumentCategory DocumentCategory { get; set; } = new DocumentCategory();

        /// <summary>
        /// The document's folder, as NavigationData brings it in: its medium's folder first.
        /// </summary>
        public virtual string MaterializedPath
        {
            get { return RelativePath; }
        }

        /// <summary>
        /// basePath joined with the document's relative path and file name, as the viewers open it.
        /// </summary>
        public virtual string GetAFullPath(string basePath)
        {
            return Path.Combine(basePath ?? string.Empty, (RelativePath ?? string.Empty).TrimStart('\\', '/'), DocName ?? string.Empty);
        }
    }

    /// <summary>
    /// documentCategory of a context document; a submission agreement is a document whose
    /// SubmissionInformation.ArchivalProvisions is set.
    /// </summary>
    public class DocumentCategory
    {
        public virtual SubmissionInformation SubmissionInformation { get; set; } = new SubmissionInformation();
    }

    public class SubmissionInformation
    {
        public virtual bool ArchivalProvisions { get; set; }
        public virtual bool ArchivalTransformationInformation { get; set; }
        public virtual bool ArchivalInformationOther { get; set; }
    }
}
