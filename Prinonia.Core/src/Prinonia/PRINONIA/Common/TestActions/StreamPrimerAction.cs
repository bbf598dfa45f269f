using System.IO;
using Prinonia.Common;
using Prinonia.Entities.Archive;

namespace Prinonia.PRINONIA.Common.TestActions
{
    /// <summary>
    /// Checks that one expected file exists. Which file and which error id are set by the caller.
    /// </summary>
    public class StreamPrimerAction : IPrinoniaAction
    {
        private FileInfo File;
        private string notFoundErrorID;


        /**
         * Construct a new StreamPrimerAction based on some specific FileInfo
         */
        public StreamPrimerAction(FileInfo fileInfo, string notFoundErrorID)
        {
            File = fileInfo;
            this.notFoundErrorID = notFoundErrorID;
        }
        /**
         * Logs an error with the given error id if the file does not exist.
         */
        public void Run(Prinonia.Common.Job job)
        {
            // Exists reflects what the FileInfo last read from disk. This method never calls
            // Refresh.
            if (!File.Exists)
            {
                var eventLog = new LogEvent { EventTypeId = notFoundErrorID};
                eventLog.AddTag("Name", File.FullName);
                job.Log.LogError(eventLog);
            }            
        }
    }
}
