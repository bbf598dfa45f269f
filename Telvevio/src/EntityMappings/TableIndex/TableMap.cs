using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.TableIndex;

namespace Ra.EntityMappings.NHibernate.TableIndex
{
    /// <summary>
    /// A table of the table index, in tables (tableName, folder, rows, description), which the
    /// stored checks and the SQL tool read.
    /// </summary>
    public class TableMap : ClassMap<Table>
    {
        public TableMap()
        {
            Table("tables");
            Id(x => x.Id).Column("tableKey").GeneratedBy.Native();
            References(x => x.TableIndex).Column("tableIndexKey");
            Map(x => x.Name).Column("tableName");
            Map(x => x.Description).Column("description");
            Map(x => x.Folder).Column("folder");
            Map(x => x.Rows).Column("rows");
            HasMany(x => x.Columns).KeyColumn("tableKey").Inverse().Cascade.All();
            HasMany(x => x.ForeignKeys).KeyColumn("tableKey").Where("constraintType = 'FK'").Inverse().Cascade.All();
            // The primary key is the PK row of constraintNames whose tableKey is this table.
            HasOne(x => x.PrimaryKey).PropertyRef(pk => pk.ParentTable).Cascade.All();
        }
    }
}
