using System;
using System.IO;

namespace Telvevio.Common.Xml
{
    public delegate void XmlHandlerEventHandler(object sender, XmlHandlerEventArgs args);

    /// <summary>
    /// One event of an archival XML reader: where in which file, what kind, and the original
    /// message and exception.
    /// </summary>
    public class XmlHandlerEventArgs : EventArgs
    {
        public XmlHandlerEventArgs(XmlEventType eventType, FileInfo fileInfo, int line, int position, string originalMessage, Exception originalException)
        {
            EventType = eventType;
            this.fileInfo = fileInfo;
            Line = line;
            Position = position;
            OriginalMessage = originalMessage;
            OriginalException = originalException;
        }

        public XmlEventType EventType { get; private set; }
        public FileInfo fileInfo { get; private set; }
        public int Line { get; private set; }
        public int Position { get; private set; }
        public string OriginalMessage { get; private set; }
        public Exception OriginalException { get; private set; }
    }
}
