/*
 * Entity for a tag attached to a LogEvent, holding its id, type and text.
 */
namespace Prinonia.Entities.Archive {
    public class LogEventTag
    {
        public virtual LogEvent ParentEvent { get; set; }
        public virtual int TagId { get; set; }
        public virtual string TagType { get; set; }
        public virtual string TagText { get; set; }
    }
}
