using System;
using System.Collections.Generic;

namespace Prinonia.Entities.Archive
{
    /// <summary>
    /// One finding of a test, a row of logEvents. Its eventTypeId names the row of eventTypes whose
    /// text, with the tags filled in, becomes FormattedText.
    /// </summary>
    public class LogEvent
    {
        public LogEvent()
        {
            EventTags = new List<LogEventTag>();
        }

        public virtual int EventId { get; set; }
        public virtual string EventTypeId { get; set; }
        public virtual string FormattedText { get; set; }
        public virtual IList<LogEventTag> EventTags { get; set; }
        public virtual string TimeStamp { get; set; }
        public virtual Guid SessionKey { get; set; }
        public virtual int Severity { get; set; }

        public virtual void AddTag(LogEventTagType tagType, string tagText)
        {
            AddTag(tagType.ToString(), tagText);
        }

        /// <summary>
        /// The tag points back at this event, which gives it its eventId when it is saved.
        /// </summary>
        public virtual void AddTag(string tagType, string tagText)
        {
            EventTags.Add(new LogEventTag { ParentEvent = this, TagType = tagType, TagText = tagText });
        }
    }
}
