/*
 * Registers a target with the scheduler of whichever context runs this command, passing the active
 * drives from its job settings. What else happens depends on that context's type: a Director or
 * Dispatcher turns forwarding on, a Provider turns it off, and a Dispatcher also attaches a log
 * producer for the run, which onFinish later finishes and removes.
 */
using System.ComponentModel;

using JALMENIA.Remoting;

using Prinonia.Core;

namespace Prinonia.Common
{
    public class AddAVCommand : PrinoniaCommand
    {
        #region Members
        /// <summary>
        /// Only set in a Dispatcher context; onFinish uses this same instance, so it must be
        /// assigned before onFinish runs.
        /// </summary>
        private LogProducer dataLogger; 
        #endregion

        #region Constructor
        
        [BroadCastable]
        public JobSettings Settings
        {
            get;
            protected set;
        }

        public AddAVCommand(Messenger context, AddAVCommand template)
            : base(context, template)
        { }

        public AddAVCommand(AViD AVID, JobSettings settings)
            : base (AVID)
        {
            Settings = settings;
        }

        #endregion

        protected sealed override void backgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        {
            if (_context is Director || _context is Dispatcher)
            { 
                forwardingEnabled = true;
            }

            if (_context is Dispatcher)
            {
                dataLogger = new LogProducer("logChannel", GetType(), new LogArbiter());
                (_context as Dispatcher).AddMessageHandler(dataLogger);
                dataLogger.Start(Target);
            }
            else if (_context is Provider)
            {
                // Provider sets forwarding to false explicitly rather than leaving it as it was.
                forwardingEnabled = false; 
            }

            (_context as PRINONIABaseScheduler).AddAv(Target, Settings.TestSettings.Drives.getActiveDrives());
        }

        protected override void onFinish()
        {
            if (_context is Dispatcher)
            {
                // Relies on dataLogger having been created by backgroundWorkerDoWork in the same
                // Dispatcher context.
                dataLogger.Finish(Target, 0, false); 
                (_context as Dispatcher).RemoveMessageHandler(dataLogger);
            }
        }
    }

}
