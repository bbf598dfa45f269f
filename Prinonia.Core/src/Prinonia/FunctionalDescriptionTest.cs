/*
 * Compares two pairs of flags on the job: whether the data and the index have documents, and
 * whether each has the system-file concept. It logs an error event when one side has the feature
 * and the other does not, so at most two errors are logged.
 */
using Prinonia.Common;
using Prinonia.Entities.Archive;

namespace Prinonia
{
    public class FunctionalDescriptionTest
    {
        public FunctionalDescriptionTest(FunctionalDescriptionTestOldJob fdtj)
        {
            if (fdtj.DataHasDocuments && !fdtj.IndexHasDocuments)
            {
                fdtj.newLog.LogError(new LogEvent { EventTypeId = "6.C_14" });
            }

            if (!fdtj.DataHasDocuments && fdtj.IndexHasDocuments)
            {
                fdtj.newLog.LogError(new LogEvent { EventTypeId = "6.C_14_1" });
            }

            if (fdtj.dataHasSystemFileConcept && !fdtj.IndexHasSystemFileConcept)
            {
                fdtj.newLog.LogError(new LogEvent { EventTypeId = "6.C_13" });
            }

            if (!fdtj.dataHasSystemFileConcept && fdtj.IndexHasSystemFileConcept)
            {
                fdtj.newLog.LogError(new LogEvent { EventTypeId = "6.C_13_1" });
            }
        }
    }
}
