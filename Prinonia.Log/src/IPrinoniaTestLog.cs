/*
 * Contract for queuing log entries, writing them out on Flush, and reading or deleting the entries
 * owned by a process.
 */
using System.Collections.Generic;
using Prinonia.Log.Entities;

namespace Prinonia.Log
{
    public interface IPrinoniaTestLog
    {
        int LogError(LogEntry logEntry);

        void Flush();

        void DeleteAlongWithAssociatedEntries(ProcessLogEntry ownerProcess);

        List<LogEntry> GetAssociatedEntries(ProcessLogEntry ownerProcess);
    }
}
