/*
 * Maps a table-index column to a columns row tied to its table by tableKey. The row also keeps the
 * table name as text, and the column's functional descriptions are mapped as a value collection.
 */
using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.TableIndex;

namespace Ra.EntityMappings.NHibernate.TableIndex
{
    /// <summary>
    /// A column in columns (colName, colNumber, colType, ...); its functional descriptions are
    /// rows of functionalDescription, stored by name and joined on columnKey.
    /// </summary>
    public class ColumnMap : ClassMap<Column>
    {
        public ColumnMap()
        {
            Table("columns");
            Id(x => x.Id).Column("columnKey").GeneratedBy.Native();
            References(x => x.ParentTable).Column("tableKey");
            Map(x => x.TableName).Column("tableName");
            Map(x => x.Name).Column("colName");
            Map(x => x.ColumnId).Column("colNumber");
            Map(x => x.Type).Column("colType");
            Map(x => x.TypeOriginal).Column("colOriginalType");
            Map(x => x.DefaultValue).Column("defaultValue");
            Map(x => x.Description).Column("colDescription");
            Map(x => x.Nullable).Column("nullAble");
            // Each description has no entity or key of its own. Renaming a FunctionalDescription
            // member leaves stored rows with names that no longer match any member.
            HasMany(x => x.FunctionalDescriptions)
                .Table("functionalDescription")
                .KeyColumn("columnKey")
                .Element("functionalDescription", e => e.Type<global::NHibernate.Type.EnumStringType<FunctionalDescription>>());
        }
    }
}
