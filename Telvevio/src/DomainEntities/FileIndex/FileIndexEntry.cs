namespace Telvevio.DomainEntities.FileIndex
{
    /// <summary>
    /// One f element of fileIndex.xml: the folder (foN), file name (fiN) and MD5 (md5).
    /// </summary>
    public class FileIndexEntry
    {
        public virtual string FileName { get; set; }
        public virtual string FolderName { get; set; }
        public virtual string Md5 { get; set; }
    }
}
