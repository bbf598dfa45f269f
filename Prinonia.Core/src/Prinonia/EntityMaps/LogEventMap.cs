/*
 * Maps log events and their tags to the logEvents and eventTags tables with FluentNHibernate. An
 * event holds its tags, and each tag points back to its event through the eventId column.
 */
using System.Linq.Expressions;
using Prinonia.Entities.Archive;
using FluentNHibernate.Mapping;

namespace Prinonia.EntityMaps
{
    class LogEventMap : ClassMap<LogEvent>
    {
        public LogEventMap()
        {
            Id(c => c.EventId).Column("eventID").GeneratedBy.Native();

            Map(c => c.EventTypeId).Column("eventTypeId");
            Map(c => c.FormattedText).Column("formattedText");
            // Because of Inverse, the tag side (its ParentEvent reference) writes eventId.
            // AllDeleteOrphan saves and deletes tags with their event, and deletes any tag removed
            // from the collection.
            HasMany(c => c.EventTags).KeyColumn("eventId").Inverse().Cascade.AllDeleteOrphan();
            Map(c => c.TimeStamp).Column("timeStamp");
            Map(c => c.SessionKey).Column("sessionKey");
            Table("logEvents");
        }
    }

    class LogEventTagMap : ClassMap<LogEventTag>
    {
        public LogEventTagMap()
        {
            Id(c => c.TagId).Column("tagId").GeneratedBy.Native();
            Map(c => c.TagType).Column("tagType");
            Map(c => c.TagText).Column("tagText");
            References(c => c.ParentEvent).Column("eventId");
            Table("eventTags");
        }
    }
}
