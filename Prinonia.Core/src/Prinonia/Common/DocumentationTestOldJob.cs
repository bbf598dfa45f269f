/*
 * Adapts the document job to context documentation. Each GetNext call takes the next row of the
 * loaded Documents table and turns it into a folder path under ContextDocumentation. The file type
 * is reported from archiveExtension.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography;
using static Prinonia.Common.Error;
using Prinonia.Core;

namespace Prinonia.Common
{
    public class DocumentationTestOldJob : DocumentTestOldJob
    {

        public DocumentationTestOldJob(JobSettings jobSettings, CommandContext context) : base(jobSettings, context)
        {
           
        }

        public override string GetOriginalFileType()
        {
            // Uses the row one before _currentIndex. That is the row the latest GetNext call
            // returned, because GetNext advances the index only after it builds the path.
            return context.DataProxy.GetValue("Documents", "archiveExtension", _currentIndex - 1) as string;
        }
        public override string GetNext()
        {
           

            object[] values = context.DataProxy.GetRow("Documents", _currentIndex);
            // For example medieNumber 1, relativePath "docs" and dID 5 give local path + FullID +
            // ".1\ContextDocumentation\docs\5\".
            string path = Path.Combine(context.LocalMapping.GetLocalPath(Convert.ToInt32(values[1])) + context.LocalMapping.AVID.FullID +
                          "." + values[1], "ContextDocumentation", values[2].ToString(), values[0].ToString()) + Path.DirectorySeparatorChar;
            // The index advances after the row is read, so the next call returns the following row
            // and GetOriginalFileType can look one step back.
            _currentIndex++;

            return path;
        }
    }
}
