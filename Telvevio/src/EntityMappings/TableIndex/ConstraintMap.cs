/*
 * Maps primary and foreign keys as one class hierarchy in a single table; the discriminator picks
 * the subclass when a row is loaded. A primary key's columns are plain names with no key of their
 * own. A foreign key's column pairs are Reference entities, saved with it by cascade.
 */
using FluentNHibernate.Mapping;
using Telvevio.DomainEntities.TableIndex;

namespace Ra.EntityMappings.NHibernate.TableIndex
{
    /// <summary>
    /// Keys in constraintNames, told apart by constraintType ('PK' or 'FK'). Primary key
    /// columns are rows of newConstraintColumns, foreign key column pairs rows of
    /// newReferenceColumns, both joined on constraintKey.
    /// </summary>
    public class ConstraintMap : ClassMap<Constraint>
    {
        public ConstraintMap()
        {
            Table("constraintNames");
            Id(x => x.Id).Column("constraintKey").GeneratedBy.Native();
            Map(x => x.Name).Column("constraintName");
            Map(x => x.ParentTableName).Column("tableName");
            References(x => x.ParentTable).Column("tableKey");
            DiscriminateSubClassesOnColumn("constraintType");
        }
    }

    public class PrimaryKeyMap : SubclassMap<PrimaryKey>
    {
        public PrimaryKeyMap()
        {
            DiscriminatorValue("PK");
            // A bag with no position column, so the order of the key's columns is not stored.
            HasMany(x => x.Columns)
                .Table("newConstraintColumns")
                .KeyColumn("constraintKey")
                .Element("columnName");
        }
    }

    public class ForeignKeyMap : SubclassMap<ForeignKey>
    {
        public ForeignKeyMap()
        {
            DiscriminatorValue("FK");
            Map(x => x.ReferencedTable).Column("referencedTable");
            // Inverse: constraintKey is written from each Reference's ParentConstraint, which must
            // point at this key.
            HasMany(x => x.References).KeyColumn("constraintKey").Inverse().Cascade.All();
        }
    }

    public class ReferenceMap : ClassMap<Reference>
    {
        public ReferenceMap()
        {
            Table("newReferenceColumns");
            Id(x => x.Id).Column("referenceKey").GeneratedBy.Native();
            Map(x => x.Column).Column("constraintColumn");
            Map(x => x.Referenced).Column("referencedColumn");
            // Fills constraintKey for the pair, since the foreign key's References list is
            // inverse.
            References(x => x.ParentConstraint).Column("constraintKey");
        }
    }
}
