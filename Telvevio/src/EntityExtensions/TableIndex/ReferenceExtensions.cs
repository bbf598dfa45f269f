namespace Telvevio.EntityExtensions.TableIndex
    {
    using System.Linq;
    using DomainEntities.TableIndex;
    using DomainEntities.TableIndex.Extensions;

    /// <summary>
    /// Extensions for references.
    /// </summary>
    public static class ReferenceExtensions
        {
        /// <summary>
        /// Determines whether the referenced field exists.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns>True if the referenced field exists, false otherwise.</returns>
        public static bool ReferencedFieldExists(this Reference reference)
            {
            // A null table means the referenced table name matches no table in the index; that
            // counts as the field not existing.
            var table = reference.ParentConstraint.GetReferencedTable();
            if (table == null)
                {
                return false;
                }

            var colSet = table.Columns.ToList();
            // The name comparison is an ordinal, case-sensitive string equality.
            return colSet.Exists(x => x.Name.Equals(reference.Referenced));
            }

        /// <summary>
        /// Determines whether the constraint field exists.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns>True if the constraint field exists, false otherwise.</returns>
        public static bool ConstraintFieldExists(this Reference reference)
            {
            // The parent constraint is cast to Constraint to reach ParentTable; no null check is
            // made on the table here.
            var colSet = ((Constraint)reference.ParentConstraint).ParentTable.Columns.ToList();
            return colSet.Exists(x => x.Name.Equals(reference.Column));
            }

        /// <summary>
        /// Determines the type of the referenced field.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns>A string with the type of the referenced field.</returns>
        public static string ReferencedFieldType(this Reference reference)
            {
            // The existence check runs first so the Find below always finds a column and col is
            // never null when its type is read.
            if (ReferencedFieldExists(reference))
                {
                var table = reference.ParentConstraint.GetReferencedTable();
                var colSet = table.Columns.ToList();
                var col = colSet.Find(x => x.Name.Equals(reference.Referenced));

                // The type is returned as its XML-mapped name rather than the raw database type.
                return col.GetXmlMappedType();
                }

            // Null means the referenced table or column could not be found.
            return null;
            }

        /// <summary>
        /// Determines the type of the constraint fields.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns>A string with the type of the constraint field.</returns>
        public static string ConstraintFieldType(this Reference reference)
            {
            // The existence check runs first so Find never returns null here.
            if (ConstraintFieldExists(reference))
                {
                var colSet = ((Constraint)reference.ParentConstraint).ParentTable.Columns.ToList();
                var col = colSet.Find(x => x.Name.Equals(reference.Column));

                return col.GetXmlMappedType();
                }

            return null;
            }

        /// <summary>
        /// Determines whether the referenced field is a primary key field.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns>Return true if the field is part of the primary key.</returns>
        public static bool ReferencedFieldIsPrimaryKeyField(this Reference reference)
            {
            var table = reference.ParentConstraint.GetReferencedTable();
            // False when the referenced table cannot be found.
            return table != null && table.PrimaryKey.Columns.Contains(reference.Referenced);
            }

        /// <summary>
        /// Informs the user if the referenced column is of the same data type
        /// as the constraint column.
        /// </summary>
        /// <param name="reference">The reference.</param>
        /// <returns>True if both columns have the same data type, false otherwise.</returns>
        public static bool ReferencedFieldHasMatchingDataType(this Reference reference)
            {
            var table = reference.ParentConstraint.GetReferencedTable();
            if (table == null)
                {
                return false;
                }

            // First throws when the constraint column is missing from its own table, so
            // ConstraintFieldExists should be true before calling.
            var dataType = ((Constraint)reference.ParentConstraint).ParentTable.Columns
                .First(c => c.Name == reference.Column);

            var colSet = table.Columns.ToList();
            // True when the column named in Referenced has the same type.
            return colSet.Exists(x => x.Name.Equals(reference.Referenced) && x.Type.Equals(dataType.Type));
            }
        }
    }
