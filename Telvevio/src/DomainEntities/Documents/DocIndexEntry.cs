using System.IO;

namespace Telvevio.DomainEntities.Documents
{
    /// <summary>
    /// The kinds of files the documents of an AV are: delivered documents (docIndex.xml).
    /// </summary>
    public enum FileTypeEnum
    {
        Document
    }

    /// <summary>
    /// One document of docIndex.xml as it stands in the documents table: Documents\&lt;relativePath&gt;\&lt;dID&gt;
    /// on medium medieNumber; DocName is the file found there.
    /// </summary>
    public class DocIndexEntry
    {
        public virtual int Key { get; set; }
        public virtual string DocumentId { get; set; }
        public virtual string ParentId { get; set; }
        public virtual string MediaId { get; set; }
        public virtual string RelativePath { get; set; }
        public virtual string OriginalFileName { get; set; }
        public virtual string OriginalExtension { get; set; }
        public virtual string ArchiveExtension { get; set; }
        public virtual string GmlXsd { get; set; }
        public virtual string DocName { get; set; }
    }

    public static class DocIndexEntryExtensions
    {
        /// <summary>
        /// basePath joined with the document's relative path and file name, as the viewers open it.
        /// </summary>
        public static string GetAFullPath(this DocIndexEntry doc, string basePath)
        {
            return Path.Combine(basePath ?? string.Empty, (doc.RelativePath ?? string.Empty).TrimStart('\\', '/'), doc.DocName ?? string.Empty);
        }
    }
}
