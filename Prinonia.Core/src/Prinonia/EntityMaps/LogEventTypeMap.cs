/*
 * Fluent NHibernate mapping of LogEventType onto the eventTypes table, using eventTypeId as
 * identifier and mapping text and severity columns.
 */
using FluentNHibernate.Mapping;
using Prinonia;
using Prinonia.Entities.Archive;

namespace Prinonia.EntityMaps {
    class LogEventTypeMap : ClassMap<LogEventType> 
    {
        public LogEventTypeMap() {
            Id(c => c.EventTypeId).Column("eventTypeId" );
            Map(c => c.EventText).Column( "eventText" );
            Map(c => c.Severity).Column( "severity" );
            Table("eventTypes");
        }
    }
}
