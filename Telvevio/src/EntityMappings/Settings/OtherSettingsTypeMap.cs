/*
 * Maps the otherSettings row that holds the delivery format; the key is assigned, so Id must be
 * set before saving.
 */
using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.Settings;

namespace Ra.EntityMappings.NHibernate.Settings
{
    public class OtherSettingsTypeMap : ClassMap<OtherSettingsType>
    {
        public OtherSettingsTypeMap()
        {
            Table("otherSettings");
            Id(x => x.Id).Column("settingsKey").GeneratedBy.Assigned();
            Map(x => x.DeliveryFormat).Column("deliveryFormat");
        }
    }
}
