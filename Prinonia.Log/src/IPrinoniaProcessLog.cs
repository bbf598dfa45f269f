/*
 * Contract for recording processes as log entries: starting one returns an entry, completing it
 * finishes that entry, and a subordinate log nests new processes under an existing one.
 */
using Prinonia.Log.Entities;

namespace Prinonia.Log
{
    public interface IPrinoniaProcessLog
    {
        ProcessLogEntry ProcessStarted(string processType, string target);

        void ProcessCompleted(ProcessLogEntry process);

        IPrinoniaProcessLog GetSubOrdinateProcessLog(ProcessLogEntry process);

        ProcessLogEntry GetExistingProcessLog(string processType);
    }
}
