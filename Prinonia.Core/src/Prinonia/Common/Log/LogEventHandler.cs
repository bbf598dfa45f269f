/*
 * Declares the test log contract, whose LogError returns an int and whose Flush takes no
 * arguments, plus a log event delegate.
 */
using Prinonia.Entities.Archive;
using Telvevio.Common;

namespace Prinonia.Common.Log
{
    public interface IPrinoniaTestLog
    {
        int LogError(LogEvent logEvent);

        void Flush();
    }

    public delegate void PrinoniaTestLogEventHandler(object sender, PrinoniaTestLogEventHandlerArgs logEvent);
}
