/*
 * Persists ProcessLogEntry rows through units of work from the injected factory. ProcessStarted
 * stores a new entry stamped with the start time and the log's parent process. ProcessCompleted
 * later sets stop time and duration on that entry and merges it back, so the object returned by
 * the first call must be passed to the second. GetSubOrdinateProcessLog returns a log that shares
 * the factory and whose new entries point at the given process, which builds a process tree. Every
 * instance operation runs under one static lock with a fresh unit of work, so database work from
 * all instances is serialized.
 */
using System;
using System.Linq;
using Prinonia.Log.Entities;
using Prinonia.Repositories;
using Telvevio.Common.Repository;

namespace Prinonia.Log
{
    public class PrinoniaProcessLog : IPrinoniaProcessLog
    {
        private readonly IPrinoniaUowFactory uowFactory;
        /// <summary>
        /// Static, so the lock is shared by every instance, including subordinate logs.
        /// </summary>
        private static readonly object Locker = new object();
        /// <summary>
        /// Null for logs built by the public constructor, so their processes have no parent; set
        /// only by the private constructor.
        /// </summary>
        private readonly ProcessLogEntry parentProcess;

        public PrinoniaProcessLog(IPrinoniaUowFactory uowFactory)
        {
            if (uowFactory == null) {
                throw new ArgumentNullException("uowFactory");
            }
            this.uowFactory = uowFactory;
        }

        /// <summary>
        /// Chains to the public constructor so the factory null check also applies to subordinate
        /// logs.
        /// </summary>
        private PrinoniaProcessLog(ProcessLogEntry parentProcess, IPrinoniaUowFactory uowFactory)
            : this(uowFactory)
        {
            this.parentProcess = parentProcess;
        }

        public ProcessLogEntry ProcessStarted(string processType, string target)
        {
            ProcessLogEntry processLogEntry = new ProcessLogEntry {
                                                                       StartTime = DateTime.Now,
                                                                       Type = processType,
                                                                       InternalName = target,
                                                                       Parent = parentProcess
                                                                   };
            // The entry is added inside its own transaction and committed before returning, so
            // callers get an already stored entry.
            this.WithStaticLock(delegate(IUnitOfWork uow) {
                uow.BeginTransaction();
                uow.GetRepository<ProcessLogEntry>().Add(processLogEntry);
                uow.Commit();
            });
            return processLogEntry;
        }

        public void ProcessCompleted(ProcessLogEntry processLogEntry)
        {
            processLogEntry.StopTime = DateTime.Now;
            // Example: start 10:00:00.000 and stop 10:00:01.250 give 1250. Convert.ToInt32 rounds
            // to the nearest whole millisecond and throws OverflowException if the span exceeds
            // the int range, about 24.8 days.
            processLogEntry.Duration = Convert.ToInt32(processLogEntry.StopTime.Value.Subtract(processLogEntry.StartTime).TotalMilliseconds);

            this.WithStaticLock(delegate(IUnitOfWork uow) {
                uow.BeginTransaction();
                // Merge is used because the entry was stored through an earlier, already disposed
                // unit of work.
                uow.GetRepository<ProcessLogEntry>().Merge(processLogEntry);
                uow.Commit();
            });
        }

        public IPrinoniaProcessLog GetSubOrdinateProcessLog(ProcessLogEntry process)
        {
            return new PrinoniaProcessLog(process, this.uowFactory);
        }

        public static bool IsCurrentVersion(IPrinoniaUowFactory factory)
        {
            using (var uow = factory.GetUnitOfWork()) {
                // Loads every LogDbInfo row and takes the first, with no ordering applied.
                LogDbInfo info = (LogDbInfo)uow.GetRepository<LogDbInfo>().All().ToList().FirstOrDefault();

                // An empty table counts as not current; only the exact string "1.0" matches.
                return info == null ? false : info.Version == "1.0";
            }
        }

        public static void UpdateVersion(IPrinoniaUowFactory factory)
        {
            using (var uow = factory.GetUnitOfWork()) {
                uow.BeginTransaction();
                // Writes a fresh LogDbInfo carrying "1.0" through Merge and commits; no
                // transaction is used by IsCurrentVersion when reading.
                uow.GetRepository<LogDbInfo>().Merge(new LogDbInfo { Version = "1.0" });
                uow.Commit();
            }
        }

        public ProcessLogEntry GetExistingProcessLog(string processType)
        {
            return WithStaticLock(delegate(IUnitOfWork uow) {
                // Compares against InternalName, which ProcessStarted fills from its target
                // argument, not against Type; this read runs without a transaction.
                return uow.GetRepository<ProcessLogEntry>().FindBy(repo => repo.InternalName.Equals(processType.ToString()));
            });
        }

        public void DeleteExistingProcessLog(ProcessLogEntry process)
        {
            this.WithStaticLock(delegate(IUnitOfWork uow) {
                uow.BeginTransaction();
                uow.GetRepository<ProcessLogEntry>().Delete(process);
                uow.Commit();
            });
        }

        /// <summary>
        /// Opens a new unit of work for each call and disposes it after the function returns, all
        /// while holding the shared lock.
        /// </summary>
        private T WithStaticLock<T>(Func<IUnitOfWork, T> func)
        {
            lock (Locker) {
                using (IUnitOfWork uow = this.uowFactory.GetUnitOfWork()) {
                    return func(uow);
                }
            }
        }

        private void WithStaticLock(Action<IUnitOfWork> action)
        {
            lock (Locker) {
                using (IUnitOfWork uow = this.uowFactory.GetUnitOfWork()) {
                    action(uow);
                }
            }
        }
    }
}
