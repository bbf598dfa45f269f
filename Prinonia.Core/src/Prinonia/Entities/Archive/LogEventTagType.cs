/*
 * Named tag kinds that can be attached to a log event, such as line, position and exception.
 */
namespace Prinonia.Entities.Archive
{
    public enum LogEventTagType
    {
        FileName,
        Exception,
        XmlError,
        Position,
        Line,
        Module,
        Version
    }
}
