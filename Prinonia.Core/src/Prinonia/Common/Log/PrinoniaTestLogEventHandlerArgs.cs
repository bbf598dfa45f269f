/*
 * Carries a logged event and the source type given to the log to subscribers of PrinoniaTestLog's
 * static LogEvent event.
 */
using System;
using System.Collections.Concurrent;
using Prinonia.Entities.Archive;
using Telvevio.Common.ExtensionMethods;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.Common.Log
{
    public class PrinoniaTestLogEventHandlerArgs : EventArgs
    {
        public LogEvent Event { get; private set; }
        public Type Source { get; private set; }

        public PrinoniaTestLogEventHandlerArgs(LogEvent logEvent, Type source)
        {
            Event = logEvent;
            Source = source;
        }
    }
}
