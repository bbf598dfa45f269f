using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;
using System.Security.Cryptography;
using Prinonia.Common.Resolving.Manager;
using static Prinonia.Common.Error;
using Prinonia.Core;
using Prinonia.Remoting;
using JALMENIA.Internal.Xml.Linq;

using SAXmlManager = Prinonia.Common.XmlManager.SAXmlManager;

namespace Prinonia.Common
{
    public class DocumentationTestOldJob : DocumentTestOldJob
    {

        public DocumentationTestOldJob(JobSettings jobSettings, CommandContext context) : base(jobSettings, context)
        {
           
        }

        public override string GetOriginalFileType()
        {
            // Reads the row GetNext returned last, because GetNext advances _currentIndex after
            // reading; calling this first uses index -1.
            return context.DataProxy.GetValue("Documents", "archiveExtension", _currentIndex - 1) as string;
        }
        public override string GetNext()
        {
           

            object[] values = context.DataProxy.GetRow("Documents", _currentIndex);
            // For example medieNumber 1, relativePath "docs" and dID 5 give local path + FullID +
            // ".1\contextDocumentation\docs\5\".
            string path = context.LocalMapping.GetLocalPath(RemoteCreationType.Negotiation) + context.LocalMapping.AVID.FullID +
                          "." + values[1] + "\\contextDocumentation\\" + values[2] + "\\" + values[0] + "\\";
            _currentIndex++;

            return path;
        }
    }
}
