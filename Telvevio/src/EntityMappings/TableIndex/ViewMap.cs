using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.TableIndex;

namespace Ra.EntityMappings.NHibernate.TableIndex
{
    /// <summary>
    /// A view of the table index in views, with its original query.
    /// </summary>
    public class ViewMap : ClassMap<View>
    {
        public ViewMap()
        {
            Table("views");
            Id(x => x.Id).Column("viewKey").GeneratedBy.Native();
            References(x => x.TableIndex).Column("tableIndexKey");
            Map(x => x.Name).Column("viewName");
            Map(x => x.Description).Column("description");
            Map(x => x.QueryOriginal).Column("queryOriginal");
        }
    }
}
