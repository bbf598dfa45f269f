/*
 * Gives a command running on a BackgroundWorker access to its data target and local mapping, and
 * routes progress, messages and cancellation through that worker and its DoWorkEventArgs.
 */
using System.ComponentModel;
using Prinonia.Core;

namespace Prinonia.Common
{
    public class CommandContext
    {
        private BackgroundWorker bw;
        private DoWorkEventArgs e;

        public DataTarget DataProxy { get; private set; }

        public AVMapping LocalMapping { get; private set; }

        public CommandContext(BackgroundWorker bw, DoWorkEventArgs e, DataTarget dataProxy, AVMapping localMapping)
        {
            this.bw = bw;
            this.e = e;
            this.LocalMapping = localMapping;
            this.DataProxy = dataProxy;
        }

        public bool CancellationPending
        {
            get { return bw.CancellationPending; }
        }

        public void ReportProgress(int percentProgress, string progressMessage = null)
        {
            bw.ReportProgress(percentProgress, progressMessage);
        }

        /// <summary>
        /// Sends any object as the ProgressChanged user state with zero percent, so handlers must
        /// tell messages from progress by the state's type.
        /// </summary>
        public void PostMessage(object message)
        {
            bw.ReportProgress(0, message);
        }

        public bool Cancel
        {
            set { e.Cancel = value; }
        }
    }
}
