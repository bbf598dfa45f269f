/*
 * Plain data holder for one document index record: its document, parent and media ids, its folder,
 * the original file name, the submission file type and a GmlXsd value.
 */
namespace Prinonia.PRINONIA.Common.IngestActions
{
    public class DocIndexEntry
    {
        public string DocumentId { get; set; }
        public string ParentId { get; set; }
        public string MediaId { get; set; }
        public string DocumentFolder { get; set; }
        public string OriginalFileName { get; set; }
        public string SubmissionFileType { get; set; }
        public string GmlXsd { get; set; }
    }
}
