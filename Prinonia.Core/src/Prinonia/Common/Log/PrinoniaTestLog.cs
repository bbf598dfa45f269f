/*
 * Formats log events against a catalogue of event types, buffers them and writes them to the
 * archive's test database in batches. LogError fills in text, session, time and severity, raises
 * the static LogEvent event, and calls Flush once the buffer reaches its size limit. Flush stores
 * the whole buffer in one unit of work and empties it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Prinonia.Entities.Archive;
using Telvevio.Common.ExtensionMethods;
using Telvevio.Common.Repository;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.Common.Log
{
    public class PrinoniaTestLog : IPrinoniaTestLog
    {
        private Dictionary<string, LogEventType> _errorTypes;
        private Guid _sessionKey;
        private AViD _avid;
        private int _maxBufferSize;
        private IUnitOfWork uow;
        private readonly List<LogEvent> _logEventBuffer = new List<LogEvent>();
        private Type _source;

        public PrinoniaTestLog(Dictionary<string, LogEventType> errorTypes, AViD avid, Guid sessionKey, Type source, int maxBufferSize)
        {
            _errorTypes = errorTypes;
            _avid = avid;
            _sessionKey = sessionKey;
            _maxBufferSize = maxBufferSize;
            _source = source;
        }

        /// <summary>
        /// Static, so subscribers receive events from every PrinoniaTestLog instance.
        /// </summary>
        public static event PrinoniaTestLogEventHandler LogEvent;

        protected virtual void OnLogEvent(PrinoniaTestLogEventHandlerArgs e)
        {
            if (LogEvent != null) LogEvent(this, e);
        }

        public int LogError(LogEvent logEvent)
        {
            // An EventTypeId missing from the catalogue makes the indexer throw
            // KeyNotFoundException before anything is buffered.
            var type = _errorTypes[logEvent.EventTypeId];
            string formattedText = "[" + logEvent.EventTypeId + "] " + type.EventText;

            // Each placeholder {TagType} in the event text is replaced by the texts of all tags of
            // that type, joined with commas by SmartToString; two FileName tags both land in
            // {FileName}.
            foreach (var tag in logEvent.EventTags.GroupBy(x => x.TagType).ToDictionary(x => x.Key, x => x.ToList()))
            {
                string tagTypeFormatter = "{" + tag.Key + "}";
                string tagValuesFormatted = tag.Value.Select(x => x.TagText).ToList().SmartToString(",", false);
                formattedText = formattedText.Replace(tagTypeFormatter, tagValuesFormatted);
            }

            logEvent.FormattedText = formattedText;
            logEvent.SessionKey = _sessionKey;
            logEvent.TimeStamp = DateTime.Now.ToString();
            logEvent.Severity = type.Severity;

            _logEventBuffer.Add(logEvent);


            OnLogEvent(new PrinoniaTestLogEventHandlerArgs(logEvent, _source));

            // A limit of 0 turns off automatic flushing. Events below the limit stay in memory
            // until Flush is called.
            if (_maxBufferSize != 0 && _logEventBuffer.Count == _maxBufferSize)
            {
                Flush();
            }

            return type.Severity;
        }

       public void Flush()
        {
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(_avid))
            {
                uow.BeginTransaction();
                var repo = uow.GetRepository<LogEvent>();
                foreach (var logEvent in _logEventBuffer)
                {
                    repo.Add(logEvent);
                }
                uow.Commit();
            }

            // The buffer is cleared only after Commit returns, so an exception keeps the events
            // buffered.
            _logEventBuffer.Clear();
        }
    }
}
