/*
 * Buffers test log entries in memory, formats them from a table of entry types, raises them as
 * events and writes them in batches. LogError resolves an entry's type, fills placeholders with
 * tag texts, stamps session key and severity, queues the entry, raises the static LoggingEvent,
 * and flushes when the queue reaches the configured size. Flush then adds every queued entry in
 * one transaction. The type table is static and reloaded by every constructor, and can be seeded
 * from an XML file by LoadErrorTypesFromFile. A static handler routes each raised entry to
 * callbacks registered under its check name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Prinonia.Log.Entities;
using Prinonia.Repositories;
using log4net;
using Telvevio.Common;
using Telvevio.Common.ExtensionMethods;
using Telvevio.Common.Repository;
using Telvevio.Common.Repository.NHibernate;
using Telvevio.Common.Serialization;

namespace Prinonia.Log
{
    public delegate void PrinoniaTestLog_EventHandler(object sender, PrinoniaTestLog_EventHandlerArgs eventArgs);

    public class PrinoniaTestLog_EventHandlerArgs : EventArgs
    {
        public LogEntry Event { get; private set; }
        public Type Source { get; private set; }

        public PrinoniaTestLog_EventHandlerArgs(LogEntry logEntry, Type source)
        {
            Event = logEntry;
            Source = source;
        }
    }

    public class PrinoniaTestLog : IPrinoniaTestLog
    {
        /// <summary>
        /// Static, so entries logged by every instance reach every handler, including the
        /// check-name dispatcher added by the static constructor.
        /// </summary>
        public static event PrinoniaTestLog_EventHandler LoggingEvent;

        protected virtual void OnLoggingEvent(PrinoniaTestLog_EventHandlerArgs e)
        {
            // Copies the event into a local before the null check, so the delegate invoked is the
            // one that was checked.
            PrinoniaTestLog_EventHandler handler = LoggingEvent;
            if (handler != null) handler(this, e);
        }

        private static log4net.ILog _log;
        /// <summary>
        /// Shared by all instances and replaced whenever any instance is constructed, so the latest
        /// load wins.
        /// </summary>
        public static Dictionary<string, LogEntryType> _errorTypes;

        private Guid _sessionKey;
        private ConcurrentQueue<LogEntry> _logEntryBuffer = new ConcurrentQueue<LogEntry>();
        /// <summary>
        /// Zero disables automatic flushing; entries then stay queued until Flush is called.
        /// </summary>
        private int _maxBufferSize;
        private Type _source;

        private static log4net.ILog Log
        {
            get
            {
                // Created lazily on first use; the declaring type of the getter is this class, so
                // the logger is named after it.
                return _log ?? (_log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType));
            }
        }
        
        private IPrinoniaUowFactory uowFactory;

        public PrinoniaTestLog(IPrinoniaUowFactory uowFactory, Guid sessionKey, Type source, int maxBufferSize)
        {
            this._sessionKey = sessionKey;
            this.uowFactory = uowFactory;
            // Reads every entry type from the database at construction, so the type table must be
            // populated before any instance is built.
            _errorTypes = LoadErrorTypes();
            _maxBufferSize = maxBufferSize;
            _source = source;
        }

        public delegate void CheckNameSubscription(LogEntry callback);

        /// <summary>
        /// Maps a check name to a multicast delegate of callbacks; the dispatcher below reads it
        /// for every raised entry.
        /// </summary>
        private static readonly Dictionary<string, CheckNameSubscription> CheckNameSubscriptions = new Dictionary<string, CheckNameSubscription>();

        static PrinoniaTestLog()
        {
            // Entries without a check name, or whose name has no subscriber, are ignored;
            // otherwise all callbacks combined under that name run in order.
            LoggingEvent += delegate(object sender, PrinoniaTestLog_EventHandlerArgs args) {
                if (args.Event.CheckName == null) {
                    return;
                }
                CheckNameSubscription d;

                // Try to find if there is any subscriber for the checkname
                if (!CheckNameSubscriptions.TryGetValue(args.Event.CheckName, out d)) {
                    return;
                }
                
                // notify 
                if (d != null) d(args.Event);
            };
        }

        public static void SubscribeToCheckName(string checkName, CheckNameSubscription callback)
        {
            if (checkName == null) {
                return;
            }
            CheckNameSubscription d;
            CheckNameSubscriptions.TryGetValue(checkName, out d);
            // Delegate.Combine with a null existing delegate yields just the callback; adding the
            // same callback twice makes it run twice.
            CheckNameSubscriptions[checkName] = (CheckNameSubscription)Delegate.Combine(d, callback);
        }

        public static void UnsubscribeFromCheckName(string checkName, CheckNameSubscription callback)
        {
            if (checkName == null || !CheckNameSubscriptions.ContainsKey(checkName)) {
                return;
            }
            CheckNameSubscription d;
            CheckNameSubscriptions.TryGetValue(checkName, out d);
            // Delegate removal drops the last matching occurrence; once none remain the key is
            // removed so the dictionary holds no empty entries.
            d -= callback;
            if (d == null) {
                CheckNameSubscriptions.Remove(checkName);
            } else {
                CheckNameSubscriptions[checkName] = d;
            }
        }

        public int LogError(LogEntry logEntry)
        {
            // An unknown type id is replaced by a new entry of type "0.1" carrying the original id
            // in its Exception tag, so the original entry is not queued. Type "0.1" must exist in
            // the table, otherwise the lookup below throws KeyNotFoundException.
            if (!_errorTypes.ContainsKey(logEntry.EntryTypeId)) {
                LogEntry notFoundEntry = new LogEntry { EntryTypeId = "0.1" };
                notFoundEntry.AddTag("Exception", "[" + logEntry.EntryTypeId + "] not found in errortexts.xml");
                notFoundEntry.AddTag("Module", this.ToString());
                logEntry = notFoundEntry;
            }

            LogEntryType logEntryType = _errorTypes[logEntry.EntryTypeId];
            string text = "[" + logEntry.EntryTypeId + "] " + logEntryType.EntryText;

            // Groups tags by type so a placeholder receives every text of that type at once,
            // joined with commas by SmartToString; a type whose placeholder is absent from the
            // text leaves it unchanged.
            Dictionary<string, List<LogEntryTag>> tags = logEntry.EntryTags.GroupBy(x => x.TagType).ToDictionary(x => x.Key, x => x.ToList());
            foreach (var entryTag in tags)
            {
                string tagType = "{" + entryTag.Key + "}";

                var enumerable = entryTag.Value.Select(x => x.TagText).ToList<string>();
                string s = enumerable.SmartToString(",", false, "NULL");
                // Example: the text "[1.2] Failed in {Module}" with a Module tag "Parser" becomes
                // "[1.2] Failed in Parser".
                text = text.Replace(tagType, s);
            }

            logEntry.FormattedText = text;
            logEntry.SessionKey = this._sessionKey;
            logEntry.Severity = logEntryType.Severity;
            // The entry is queued before the event is raised, so handlers see it fully formatted.
            _logEntryBuffer.Enqueue(logEntry);
            
            OnLoggingEvent(new PrinoniaTestLog_EventHandlerArgs(logEntry, _source));

            // Equality rather than greater-or-equal: with size 3, the third queued entry triggers
            // a flush that empties the queue and restarts the count.
            if (_maxBufferSize != 0 && _logEntryBuffer.Count == _maxBufferSize) {
                Flush();
            }

            // Returns the severity of the type actually used, which is that of "0.1" when the
            // given id was unknown.
            return logEntryType.Severity;
        }

        public void Flush()
        {
            using (IUnitOfWork unitOfWork = this.uowFactory.GetUnitOfWork()) {
                unitOfWork.BeginTransaction();
                IReadWriteRepository<LogEntry> logEntryRepository = unitOfWork.GetRepository<LogEntry>();
                LogEntry logEntry;
                // Drains the queue until empty; entries enqueued concurrently during the drain may
                // be included in the same transaction.
                while (_logEntryBuffer.TryDequeue(out logEntry)) {
                    logEntryRepository.Add(logEntry);
                }
                unitOfWork.Commit();
            }
        }

        private Dictionary<string, LogEntryType> LoadErrorTypes()
        {
            Dictionary<string, LogEntryType> errorTypes = null;
            using (var uow = this.uowFactory.GetUnitOfWork()) {
                uow.BeginTransaction();
                // ToDictionary throws ArgumentException if two stored types share an id.
                errorTypes = uow.GetRepository<LogEntryType>().All().OrderBy(e => e.EntryTypeId).ToDictionary(e => e.EntryTypeId, e => e);
                uow.Commit();
            }
            return errorTypes;
        }

        public static void LoadErrorTypesFromFile(FileInfo xmlFile, IPrinoniaUowFactory factory)
        {

            using (FileStream xmlFileStream = xmlFile.Open(FileMode.Open, FileAccess.Read, FileShare.Read)) {
                using (XmlReader xmlReader = XmlReader.Create(xmlFileStream)) {
                    List<LogEntryType> logEntryTypes = (List<LogEntryType>)Serializer.XMLDeserialize(xmlReader, typeof(List<LogEntryType>));

                    foreach (var type in logEntryTypes) {
                        // The double marker is replaced first; otherwise "A¤¤B" would turn into
                        // two separate "\n\t" breaks instead of "A\n\t\tB".
                        type.EntryText = type.EntryText.Replace("¤¤", "\n\t\t");
                        type.EntryText = type.EntryText.Replace("¤", "\n\t");
                    }

                    using (var uow = factory.GetUnitOfWork()) {
                        uow.BeginTransaction();

                        var logEntryTypeRepository = uow.GetRepository<LogEntryType>();
                        foreach (LogEntryType logEntryType in logEntryTypes) {
                            // A failing Add is logged and skipped so the remaining types are still
                            // attempted, with a single commit at the end.
                            try {
                                logEntryTypeRepository.Add(logEntryType);
                            } catch (Exception e) {
                                Log.Error("Unable to add LogEntryType", e);
                            }
                        }

                        uow.Commit();
                    }
                }
            }
        }

        public void DeleteAlongWithAssociatedEntries(ProcessLogEntry ownerProcess)
        {
            // The cast to UnitOfWork exposes Session, used for direct deletes; everything below
            // commits in one transaction, so nothing is removed if any step throws.
            using (var unitOfWork = (UnitOfWork)this.uowFactory.GetUnitOfWork()) {
                unitOfWork.BeginTransaction();

                #region LogEntries
                IReadRepository<LogEntry> logEntryRepository = unitOfWork.GetRepository<LogEntry>();
                foreach (LogEntry logEntry in logEntryRepository.All()) {
                    // Matching by key, as the given process may come from another session.
                    if (logEntry.OwnerProcess != null && logEntry.OwnerProcess.Key == ownerProcess.Key) {
                        unitOfWork.Session.Delete(logEntry);
                    }
                }
                #endregion

                #region SubProcesses

                IReadRepository<ProcessLogEntry> processLogEntryRepository = unitOfWork.GetRepository<ProcessLogEntry>();
                // Only direct children of the process are visited here; each child's entries are
                // matched by reference identity rather than by key.
                foreach (ProcessLogEntry subProcess in processLogEntryRepository.FilterBy(x => x.Parent == ownerProcess)) {
                    unitOfWork.Session.Delete(subProcess);

                    //and their LogEntries
                    foreach (LogEntry logEntry in logEntryRepository.All()) {
                        if (ReferenceEquals(logEntry.OwnerProcess, subProcess)) {
                            unitOfWork.Session.Delete(logEntry);
                        }
                    }
                }

                #endregion
                // The owner row itself is deleted last, after its entries and child processes.
                unitOfWork.Session.Delete(ownerProcess);

                unitOfWork.Commit();
            }
        }

        public List<LogEntry> GetAssociatedEntries(ProcessLogEntry ownerProcess)
        {
            List<LogEntry> entries = new List<LogEntry>();
            // Loads every entry and filters in memory by the owner's Key.
            using (var unitOfWork = (UnitOfWork)this.uowFactory.GetUnitOfWork()) {
                IReadRepository<LogEntry> logEntryRepository = unitOfWork.GetRepository<LogEntry>();
                foreach (LogEntry logEntry in logEntryRepository.All()) {
                    if (logEntry.OwnerProcess.Key == ownerProcess.Key) {
                        entries.Add(logEntry);
                    }
                }
            }
            return entries;
        }

        public void ReplayAssociatedEntries(ProcessLogEntry ownerProcess)
        {
            using (var unitOfWork = (UnitOfWork)this.uowFactory.GetUnitOfWork()) {
                // Opens one unit of work and reuses it through the whole recursive walk of the
                // process tree.
                ReplayAssociatedEntries(ownerProcess, unitOfWork);
            }
        }
        private void ReplayAssociatedEntries(ProcessLogEntry ownerProcess, UnitOfWork unitOfWork)
        {
            #region LogEntries
            var logEntries =
                unitOfWork.Session.QueryOver<LogEntry>().Where(x => x.OwnerProcess == ownerProcess).List();
            foreach (LogEntry logEntry in logEntries) {
                LogEntryType logEntryType;

                // Refreshes severity from the current type table when the id is known; unknown ids
                // keep their stored severity.
                if (_errorTypes.TryGetValue(logEntry.EntryTypeId, out logEntryType)) {
                    logEntry.Severity = logEntryType.Severity;
                }
                
                // Prefixes every "[" in the text, so "[1.2] Failed" is raised as "--[1.2] Failed".
                logEntry.FormattedText = logEntry.FormattedText.Replace("[", "--[");

                this.OnLoggingEvent(new PrinoniaTestLog_EventHandlerArgs(logEntry, this._source));
            }
            #endregion

            #region SubProcesses

            // Entries of a process are raised before those of its children, giving a depth-first
            // walk over the whole subtree.
            var subOrdinateProcesses =
                unitOfWork.Session.QueryOver<ProcessLogEntry>().Where(p => p.Parent == ownerProcess).List();

            foreach (ProcessLogEntry subOrdinateProcess in subOrdinateProcesses) {
                ReplayAssociatedEntries(subOrdinateProcess, unitOfWork);
            }

            #endregion
        }
        /// <summary>
        /// Follows Parent links recursively and returns the first process that has no parent.
        /// </summary>
        private ProcessLogEntry GetTopParent(ProcessLogEntry processLogEntry)
        {
            if (null != processLogEntry.Parent) {
                return GetTopParent(processLogEntry.Parent);
            } else {
                return processLogEntry;
            }
        }

        public IEnumerable<LogEntry> GetEntries(string checkName)
        {
            // As an iterator, the unit of work opens only when enumeration starts and is disposed
            // when enumeration ends or the enumerator is disposed, so results must be consumed
            // inside that window.
            using (var unitOfWork = (UnitOfWork)this.uowFactory.GetUnitOfWork()) {
                foreach (var logEntry in unitOfWork.GetRepository<LogEntry>().All()) {
                    if (logEntry.CheckName != checkName) continue;
                    yield return logEntry;
                }
            }
        }

        /// <summary>
        /// The lookup maps check names to target process types; a null target accepts any entry
        /// with that check name. Max 0 means no limit.
        /// </summary>
        public IEnumerable<LogEntry> GetEntries(ILookup<string, string> checks, int max = 0)
        {
            if (max < 0) throw new ArgumentOutOfRangeException("max");
            using (var unitOfWork = (UnitOfWork)this.uowFactory.GetUnitOfWork()) {
                foreach (var logEntry in unitOfWork.GetRepository<LogEntry>().All()) {
                    if (!checks.Contains(logEntry.CheckName)) continue;
                    foreach (var target in checks[logEntry.CheckName]) {
                        if (null != target) {
                            // A non-null target matches only when the process FindTop reaches from
                            // the entry's owner via Parent has that Type.
                            ProcessLogEntry topParent = Algorithms.Algo.FindTop(logEntry.OwnerProcess, p => p.Parent);
                            if (topParent.Type != target) continue;
                        }
                        yield return logEntry;
                        --max;
                        // Breaks after the first matching target so each entry is yielded at most
                        // once.
                        break;
                    }
                    // With max 2 the loop stops after the second yield; starting at 0, max goes
                    // negative and never reaches 0 again, so nothing stops early.
                    if (max == 0) break;
                }
            }
        }
    }
}
