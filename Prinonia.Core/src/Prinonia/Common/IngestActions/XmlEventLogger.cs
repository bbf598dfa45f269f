/*
 * Turns XML parser events into error log entries and stops the current action on serious parse
 * failures. EventHandler builds a LogEvent tagged with the line, the position, the parser's
 * message and the file path. It maps the event type to an event type id through the supplied
 * lookup, logs the entry, and then throws PrinoniaSkipActionException for five event types.
 * FlushLog simply passes through to the log's Flush.
 */
using System.Collections.Generic;
using Prinonia.Common.Log;
using Prinonia.Entities.Archive;
using Telvevio.Common.Xml;

namespace Prinonia.Common.IngestActions
{
    public interface IXmlEventLogger
    {
        void EventHandler(object sender, XmlHandlerEventArgs args);
    }

    public class XmlEventLogger : IXmlEventLogger
    {
        private readonly IPrinoniaTestLog _log;
        private readonly Dictionary<XmlEventType,string> _errorLookup;

        public XmlEventLogger(IPrinoniaTestLog log,Dictionary<XmlEventType,string> errorLookup)
        {
            _log = log;
            _errorLookup = errorLookup;
        }

        public void FlushLog()
        {
            _log.Flush();
        }

        public void EventHandler(object sender, XmlHandlerEventArgs args)
        {
            var msg = new LogEvent();
            msg.AddTag(LogEventTagType.Line, args.Line.ToString());
            msg.AddTag(LogEventTagType.Position, args.Position.ToString());
            msg.AddTag(LogEventTagType.XmlError, args.OriginalMessage);
            msg.AddTag("Path", args.fileInfo.FullName);
            // Event types that are missing from the lookup are still logged, with EventTypeId left
            // unset.
            if(_errorLookup.ContainsKey(args.EventType))
            {
                msg.EventTypeId = _errorLookup[args.EventType];
            }
            _log.LogError(msg);
            // The entry is logged before this check, so an action that is skipped still leaves its
            // error in the log.
            if (args.EventType == XmlEventType.UnknownError
                || args.EventType == XmlEventType.UnknownElement
                || args.EventType == XmlEventType.UnknownAttribute
                || args.EventType == XmlEventType.InternalError
                || args.EventType == XmlEventType.InvalidXmlProlog)
            {
                throw new PrinoniaSkipActionException(args.OriginalMessage,args.OriginalException);
            }
        }

    }
}
