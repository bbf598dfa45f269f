/*
 * Steps through the Documents records in order. GetNext builds a folder path from the current row
 * and then advances the shared index, so the getters that read at index minus one describe the row
 * GetNext last returned.
 */
using System;
using System.IO;
using Prinonia.Core;

namespace Prinonia.Common {
    public class DocumentTestOldJob : OldJob {
        public DocumentTestOldJob(JobSettings jobSettings, CommandContext context) : base(jobSettings, context) { }
        public virtual string GetOriginalFileType() {
            object currentVal = context.DataProxy.GetValue("Documents", "originalExtension", _currentIndex - 1);
            return currentVal as string;
        }
        public string GetGmlXsd() {
            object currentVal = context.DataProxy.GetValue("Documents", "gmlXSD", _currentIndex - 1);
            return currentVal as string;
        }
        public int Count {
            get {
                return context.DataProxy.GetRecordCount("Documents");
            }
        }
        public int CurrentIndex {
            get {
                return _currentIndex;
            }
        }
        public virtual string GetNext() {
            object[] documentsRow = context.DataProxy.GetRow("Documents", _currentIndex);
            int localID = Convert.ToInt16(documentsRow[1].ToString());
            string basePath = context.LocalMapping.GetLocalPath(localID);
            // Column 1 is used twice: once to choose the local base path and once as the suffix
            // after the full ID. Columns 2 and 0 then become nested folders under Documents, and
            // the path always ends with a separator.
            string fullPath = Path.Combine(basePath + context.LocalMapping.AVID.FullID + "." + documentsRow[1], "Documents", documentsRow[2].ToString(), documentsRow[0].ToString()) + Path.DirectorySeparatorChar;
            _currentIndex++;
            return fullPath;
        }
        public bool ContainsGML {
            get {
                return Convert.ToBoolean(context.DataProxy.GetValue("hasGML", "GML", 0));
            }
        }
    }
}
