/*
 * Turns a deserialized XML table index into the domain table index model. Load opens the reader on
 * the data and schema streams, deserializes one XML TableIndex and closes the reader. It then
 * builds the domain root and fills it through AddTables and AddViews. AddTables gives each table
 * its primary key, its foreign keys with their references, and its columns with their functional
 * descriptions. Every child object gets a link back to its owner, so the result can be walked down
 * from the index and up from any column, key, reference or view.
 */
using System;
using System.Collections.Generic;
using Telvevio.Common;
using Telvevio.Common.Xml;
using XmlTableIndex = Ra.XmlEntities.TableIndex;
using DomainTableIndex = Telvevio.DomainEntities.TableIndex;

namespace Prinonia.EntityLoaders
{
    public static class TableIndexloader
    {
        /// <summary>
        /// Appends one domain column per XML column, in source order. The table's Name must already
        /// be set, because it is copied into each column's TableName.
        /// </summary>
        private static void AddColumns(XmlTableIndex.Table tableFromXml, DomainTableIndex.Table table)
        {
            foreach (var columnFromXml in tableFromXml.Columns)
            {
                // Each column points back to its table both by object and by name. It starts with
                // an empty functional description list, which AddFunctionalDescriptions fills
                // next.
                var column = new DomainTableIndex.Column
                {
                    Type = columnFromXml.Type,
                    TypeOriginal = columnFromXml.TypeOriginal,
                    ColumnId = columnFromXml.ColumnId,
                    DefaultValue = columnFromXml.DefaultValue,
                    Description = columnFromXml.Description,
                    Name = columnFromXml.Name,
                    Nullable = columnFromXml.Nullable,
                    ParentTable = table,
                    TableName = table.Name,
                    FunctionalDescriptions = new List<DomainTableIndex.FunctionalDescription>()
                };

                // Runs before the column is added. If a description cannot be mapped and throws,
                // this column is never added, but columns added earlier stay on the table.
                AddFunctionalDescriptions(columnFromXml, column);

                table.Columns.Add(column);
            }
        }

        /// <summary>
        /// Copies each XML foreign key into the table in source order. ReferencedTable is taken
        /// straight from the XML key, whereas ParentTable links to the domain table being built.
        /// </summary>
        private static void AddForeignsKeys(XmlTableIndex.Table tableFromXml, DomainTableIndex.Table table)
        {
            foreach (var foreignkeyFromXml in tableFromXml.ForeignKeys)
            {
                var foreignKey = new DomainTableIndex.ForeignKey
                {
                    Name = foreignkeyFromXml.Name,
                    ParentTableName = table.Name,
                    ParentTable = table,
                    ReferencedTable = foreignkeyFromXml.ReferencedTable,
                    References = new List<DomainTableIndex.Reference>()
                };

                AddReferences(foreignkeyFromXml, foreignKey);

                table.ForeignKeys.Add(foreignKey);
            }
        }

        /// <summary>
        /// Maps each XML functional description to the domain member of the same name, one for one,
        /// keeping source order and any duplicates.
        /// </summary>
        private static void AddFunctionalDescriptions(XmlTableIndex.Column columnFromXml, DomainTableIndex.Column column)
        {
            foreach (var functionalDescriptionFromXml in columnFromXml.FunctionalDescriptions)
            {
                switch (functionalDescriptionFromXml)
                {
                    case XmlTableIndex.FunctionalDescription.Myndighedsidentifikation:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Myndighedsidentifikation);
                        break;
                    case XmlTableIndex.FunctionalDescription.Dokumentidentifikation:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Dokumentidentifikation);
                        break;
                    case XmlTableIndex.FunctionalDescription.Lagringsform:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Lagringsform);
                        break;
                    case XmlTableIndex.FunctionalDescription.Afleveret:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Afleveret);
                        break;
                    case XmlTableIndex.FunctionalDescription.Sagsidentifikation:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Sagsidentifikation);
                        break;
                    case XmlTableIndex.FunctionalDescription.Sagstitel:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Sagstitel);
                        break;
                    case XmlTableIndex.FunctionalDescription.Dokumenttitel:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Dokumenttitel);
                        break;
                    case XmlTableIndex.FunctionalDescription.Dokumentdato:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Dokumentdato);
                        break;
                    case XmlTableIndex.FunctionalDescription.Afsender_modtager:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Afsender_modtager);
                        break;
                    case XmlTableIndex.FunctionalDescription.Digital_signatur:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Digital_signatur);
                        break;
                    case XmlTableIndex.FunctionalDescription.FORM:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.FORM);
                        break;
                    case XmlTableIndex.FunctionalDescription.Kassation:
                        column.FunctionalDescriptions.Add(DomainTableIndex.FunctionalDescription.Kassation);
                        break;
                    // Any XML value not matched above, such as an undefined numeric enum value,
                    // throws ArgumentOutOfRangeException and aborts the whole Load.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Copies the column pairs of a foreign key in source order. Each reference links back to
        /// its owning key through ParentConstraint.
        /// </summary>
        private static void AddReferences(XmlTableIndex.ForeignKey foreignkeyFromXml,
            DomainTableIndex.ForeignKey foreignKey)
        {
            foreach (var referenceFromXml in foreignkeyFromXml.References)
            {
                var reference = new DomainTableIndex.Reference
                {
                    Column = referenceFromXml.Column,
                    Referenced = referenceFromXml.Referenced,
                    ParentConstraint = foreignKey
                };

                foreignKey.References.Add(reference);
            }
        }

        /// <summary>
        /// Builds one domain table per XML table, with empty Columns and ForeignKeys lists for the
        /// helpers below to fill.
        /// </summary>
        private static void AddTables(XmlTableIndex.TableIndex indexFromXml, DomainTableIndex.TableIndex index)
        {
            foreach (var tableFromXml in indexFromXml.Tables)
            {
                var table = new DomainTableIndex.Table
                {
                    TableIndex = index,
                    Name = tableFromXml.Name,
                    Description = tableFromXml.Description,
                    Folder = tableFromXml.Folder,
                    Rows = tableFromXml.Rows,
                    Columns = new List<DomainTableIndex.Column>(),
                    ForeignKeys = new List<DomainTableIndex.ForeignKey>()
                };

                // The three helpers write separate members and read only the XML table and the
                // already-set Name, so their order does not change the result. The table joins the
                // index only after all three succeed.
                MakePrimaryKey(tableFromXml, table);
                AddForeignsKeys(tableFromXml, table);
                AddColumns(tableFromXml, table);

                index.Tables.Add(table);
            }
        }

        /// <summary>
        /// Runs after tables. A view carries only its name, description and original query, plus a
        /// link back to the index; it is not tied to any table object.
        /// </summary>
        private static void AddViews(XmlTableIndex.TableIndex indexFromXml, DomainTableIndex.TableIndex index)
        {
            foreach (var view in indexFromXml.Views)
            {
                var viewDomain = new DomainTableIndex.View
                {
                    TableIndex = index,
                    Description = view.Description,
                    Name = view.Name,
                    QueryOriginal = view.OriginalQuery
                };

                index.Views.Add(viewDomain);
            }
        }

        /// <summary>
        /// Builds a new, fully linked domain index on every call; nothing is kept between calls.
        /// </summary>
        public static DomainTableIndex.TableIndex Load(IArchivalXmlReader reader, BufferedProgressStream stream,
            BufferedProgressStream schema)
        {
            // Open, Deserialize and Close must run in this order. The whole XML object is read
            // before the reader closes, so the mapping below works only on the in-memory result.
            reader.Open(stream, schema);
            var tableIndex = (XmlTableIndex.TableIndex)reader.Deserialize(typeof(XmlTableIndex.TableIndex));
            reader.Close();

            // SessionKey is a fresh GUID each call, so loading the same streams twice yields
            // different keys. Tables and Views must be created here, because AddTables and
            // AddViews call Add on them.
            var index = new DomainTableIndex.TableIndex()
            {
                DbName = tableIndex.DbName,
                DbProduct = tableIndex.DbProduct,
                Version = tableIndex.Version,
                SessionKey = Guid.NewGuid(),
                Tables = new List<DomainTableIndex.Table>(),
                Views = new List<DomainTableIndex.View>()
            };

            AddTables(tableIndex, index);
            AddViews(tableIndex, index);

            return index;
        }

        /// <summary>
        /// Builds the table's single primary key from the XML one. ParentTableName comes from the
        /// XML table's name, the same value already copied into table.Name.
        /// </summary>
        private static void MakePrimaryKey(XmlTableIndex.Table tableFromXml, DomainTableIndex.Table table)
        {
            var primaryKey = new DomainTableIndex.PrimaryKey
            {
                Name = tableFromXml.PrimaryKey.Name,
                ParentTableName = tableFromXml.Name,
                ParentTable = table,
                Columns = tableFromXml.PrimaryKey.Columns
            };

            table.PrimaryKey = primaryKey;
        }
    }
}
