/*
 * Fluent NHibernate mapping of BaseAction to the actions table with a database-generated actionId
 * key; ErrorMappings and Execute are not part of this mapping.
 */
using Prinonia.PRINONIA.Common;
using Prinonia.PRINONIA.Entities.Indices;
using FluentNHibernate.Mapping;


namespace Prinonia.PRINONIA.EntityMaps.NHibernate
{
    public class ActionMap : ClassMap<BaseAction>
    {
        public ActionMap()
        {
            Id(c => c.Id).Column("actionId").GeneratedBy.Native();
            Map(c => c.Name).Column("Name");
            Map(c => c.Description).Column("Description");
            Table("actions");
        }
    }
}
