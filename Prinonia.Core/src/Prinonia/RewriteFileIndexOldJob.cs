/*
 * Gives index-rewriting code access to the proxy's Files table, by row and by count, and to the
 * XML index path.
 */
using Prinonia.Common;

namespace Prinonia
{
    public class RewriteFileIndexOldJob : OldJob
    {
        public RewriteFileIndexOldJob(JobSettings jobSettings, CommandContext context)
            : base(jobSettings, context)
        {
        }

        public object[] GetFile(int rowNumber)
        {
            return context.DataProxy.GetRow("Files", rowNumber);
        }

        public int Count
        {
            get
            {
                // Update runs on every read, so a loop should read Count once.
                context.DataProxy.Update("Files");
                return context.DataProxy.GetRecordCount("Files");
            }
        }
   
        public string XmlPath {
            get {
                // No separator is added before FullID: "root/" and "X" give
                // root/X.1/Indices/fileIndex.xml.
                return System.IO.Path.Combine(context.LocalMapping.GetLocalPath(1) + context.LocalMapping.AVID.FullID + ".1", "Indices", "fileIndex" + ".xml");
            }
        }
    }
}
