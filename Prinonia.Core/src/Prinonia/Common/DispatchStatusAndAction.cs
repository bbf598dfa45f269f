/*
 * Defines a dispatch lifecycle that runs from unassigned to finished, and the action contract
 * whose Run receives the Job to act on.
 */
using System.Collections.Concurrent;
using Prinonia.Common.IngestActions;
using Prinonia.Common.Log;

namespace Prinonia.Common
{
    public enum DispatchStatus
    {
        Unassigned,
        Enqueued,
        Executing,
        Finished
    }
    public interface IPrinoniaAction
    {
        void Run(Job job);
    }

}
