using FluentNHibernate.Mapping;
using Domain = Telvevio.DomainEntities.TableIndex;

namespace Ra.EntityMappings.NHibernate.TableIndex
{
    /// <summary>
    /// The ingested tableIndex.xml: one row in tableIndex; its tables and views are saved with it.
    /// </summary>
    public class TableIndexMap : ClassMap<Domain.TableIndex>
    {
        public TableIndexMap()
        {
            Table("tableIndex");
            Id(x => x.Id).Column("tableIndexKey").GeneratedBy.Native();
            Map(x => x.DbName).Column("dbName");
            Map(x => x.DbProduct).Column("dbProduct");
            Map(x => x.Version).Column("version");
            Map(x => x.SessionKey).Column("sessionKey");
            HasMany(x => x.Tables).KeyColumn("tableIndexKey").Inverse().Cascade.All();
            HasMany(x => x.Views).KeyColumn("tableIndexKey").Inverse().Cascade.All();
        }
    }
}
