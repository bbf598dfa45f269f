/*
 * Entity holding a log event type's id, text and severity.
 */
namespace Prinonia.Entities.Archive {
    public class LogEventType {
        public virtual string EventTypeId { get; set; }
        public virtual string EventText { get; set; }
        public virtual int Severity { get; set; }
    }
}
