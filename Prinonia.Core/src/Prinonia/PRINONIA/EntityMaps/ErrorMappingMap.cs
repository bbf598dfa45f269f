/*
 * Fluent NHibernate mapping of ErrorMapping to the errorMappings table: a database-generated
 * mappingId key, a many-to-one link to the action through actionId, and the two text columns.
 */
using Prinonia.PRINONIA.Common;
using Prinonia.PRINONIA.Entities.Indices;
using FluentNHibernate.Mapping;


namespace Prinonia.PRINONIA.EntityMaps
{
    public class ErrorMappingMap : ClassMap<ErrorMapping>
    {
        public ErrorMappingMap()
        {
            Id(c => c.Id).Column("mappingId").GeneratedBy.Native();
            References(c => c.Action).Column("actionId");
            Map(c => c.Error).Column("Error");
            Map(c => c.EventTypeID).Column("EventTypeId");
            Table("errorMappings");
        }
    }
}
