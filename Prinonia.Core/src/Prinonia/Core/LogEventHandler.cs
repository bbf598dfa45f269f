/*
 * Declares the log event delegate, together with enums for the kinds of data request and the
 * categories of test log event.
 */
namespace Prinonia.Core
{
    public delegate void LogEventHandler(object sender, LogEventArgs logEvent);

    public enum RequestType
    {
        Fill,
        Update,
        Close,
        UpdateAndClose,
        UpdateCloseAndRenameHack
    }

    public enum LogEventType { TestStart, Error, Info, TestEnd, TestSkipped, TestSkippedPreConditionsNotMet }
}
