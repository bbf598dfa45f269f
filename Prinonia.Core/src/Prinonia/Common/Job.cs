/*
 * Runs a list of test actions in order, giving each one this Job so it can reach Mapping,
 * TestSettings, Log and ReportProgress. Exceptions decide what happens next.
 * PrinoniaSkipActionException flushes the log and goes on to the next action.
 * PrinoniaSkipAllActionException flushes the log and stops. Any other exception flushes the log.
 * It then continues only if its inner exception is one of the two skip types. Otherwise it logs an
 * event of type 0.1 and stops.
 */
using System;
using System.Collections.Generic;
using JALMENIA.Remoting;

namespace Prinonia.Common
{
    using TestActions;
    using Log;

    public class Job
    {
        private readonly IEnumerable<IPrinoniaAction> Actions;
        protected CommandContext context;
        protected JobSettings _settings;
        public AVMapping Mapping { get; private set; }
        public TestSettings TestSettings { get; private set; } // all relevant TestSettings
        public IPrinoniaTestLog Log { get; private set; }

        /// <summary>
        /// A null jobSettings or context leaves TestSettings or Mapping null. Actions must cope
        /// with that.
        /// </summary>
        public Job(JobSettings jobSettings, CommandContext context, IPrinoniaTestLog log, IEnumerable<IPrinoniaAction> actions)
        {
            this.context = context;
            _settings = jobSettings;
            if (_settings != null)
                TestSettings = _settings.TestSettings;
            if (context != null)
                Mapping = context.LocalMapping;
            Actions = actions;
            Log = log;
        }

        /// <summary>
        /// Does nothing without a context.
        /// </summary>
        public void ReportProgress(int percentageProgress, string message)
        {
            if (context != null)
                context.ReportProgress(percentageProgress, message);
        }

        public void Execute()
        {
            foreach (var action in Actions)
            {
                try
                {
                    action.Run(this);
                }
                catch (PrinoniaSkipActionException) // rare case of PrinoniaSkipAction using logFlush() for testing source. e.g. tables that require older version..
                {
                    Log.Flush();
                }
                catch (PrinoniaSkipAllActionException) // rare case of PrinoniaSkipAllAction using Break() for testing source. eg MissingVitalFile..
                {
                    Log.Flush();
                    break;
                }
                catch (Exception ex)
                {
                    Log.Flush();
                    // A wrapped skip exception, of either kind, lets the loop go on to the next
                    // action; only the direct skip-all catch stops it.
                    if (!(ex.InnerException is PrinoniaSkipActionException || ex.InnerException is PrinoniaSkipAllActionException))
                    {
                        string message = ex.Message;
                        if (ex.InnerException != null)
                        {
                            message += ": " + ex.InnerException.Message;
                        }
                        // The message joins outer and inner texts, for example "Load failed: file
                        // locked". The Module tag names the failing action.
                        var log = new Prinonia.Entities.Archive.LogEvent();
                        log.EventTypeId = "0.1";
                        log.AddTag(Prinonia.Entities.Archive.LogEventTagType.Exception, message);
                        log.AddTag(Prinonia.Entities.Archive.LogEventTagType.Module, action.ToString());
                        Log.LogError(log);
                        break;
                    }
                }
            }
        }

    }
}
