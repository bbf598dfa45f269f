/*
 * Reads a table index XML document and converts it into a domain TableIndex with its tables, keys,
 * columns and views. After the reader is opened, deserialized and closed, each XML table is copied
 * into a domain table. This includes its primary key, its foreign keys with their references, and
 * its columns with their functional descriptions; then each view is copied. Every child gets a
 * back-reference to its owner (TableIndex, ParentTable, ParentConstraint) and often the owner's
 * name too, so the graph can be walked both ways.
 */
using Telvevio.Common;
using Telvevio.Common.Xml;
using Telvevio.DomainEntities.TableIndex;
using System.Collections.Generic;
using DomainIndex = Telvevio.DomainEntities.TableIndex;
using XmlIndex = Ra.XmlEntities.TableIndex;
using FunctionalDescription = Ra.XmlEntities.TableIndex.FunctionalDescription;

namespace Prinonia.PRINONIA.EntityLoaders
{
    public static class TableIndexloader
    {
        /// <summary>
        /// Returns a new index with a fresh SessionKey. The XML Tables, Views, ForeignKeys,
        /// References, Columns and FunctionalDescriptions collections are enumerated directly, so
        /// each must be non-null.
        /// </summary>
        public static TableIndex Load(IArchivalXmlReader reader, BufferedProgressStream stream, BufferedProgressStream schema)
        {
            reader.Open(stream, schema);
            XmlIndex.TableIndex ti = (XmlIndex.TableIndex) reader.Deserialize(typeof(XmlIndex.TableIndex));
            reader.Close();

            DomainIndex.TableIndex index = new DomainIndex.TableIndex
            {
                DbName = ti.DbName,
                DbProduct = ti.DbProduct,
                Version = ti.Version,
                SessionKey = System.Guid.NewGuid(),
                Tables = new List<DomainIndex.Table>(),
                Views = new List<DomainIndex.View>()
            };
            foreach (XmlIndex.Table table in ti.Tables)
            {

                // Columns and ForeignKeys start empty and are filled below; the table is added to
                // the index only after it is complete.
                DomainIndex.Table docTable = new DomainIndex.Table
                {
                    TableIndex = index,
                    Name = table.Name,
                    Description = table.Description,
                    Folder = table.Folder,
                    Rows = table.Rows,
                    Columns = new List<DomainIndex.Column>(),
                    ForeignKeys = new List<DomainIndex.ForeignKey>()

                };

                // Every domain table gets one primary key object. Its Name is read from
                // table.PrimaryKey directly, so the XML table must carry a primary key element.
                // Its column list is assigned from the XML primary key rather than rebuilt.
                DomainIndex.PrimaryKey primaryKey = new DomainIndex.PrimaryKey
                {
                    Name = table.PrimaryKey.Name,
                    ParentTableName = table.Name,
                    ParentTable = docTable,
                    Columns = table.PrimaryKey?.Columns
                };
                docTable.PrimaryKey = primaryKey;

                foreach (XmlIndex.ForeignKey foreignKeyOld in table.ForeignKeys)
                {
                    // ParentTableName repeats docTable.Name so the key can be matched to its table
                    // by name as well as by reference; ReferencedTable stays a name string, not a
                    // link to another domain table.
                    DomainIndex.ForeignKey foreignKey = new DomainIndex.ForeignKey
                    {

                        Name = foreignKeyOld.Name,
                        ParentTableName = docTable.Name,
                        ParentTable = docTable,
                        ReferencedTable = foreignKeyOld.ReferencedTable,
                        References = new List<Reference>()

                    };
                    // Each reference pairs a local column with the column it refers to and points
                    // back to its foreign key through ParentConstraint.
                    foreach (XmlIndex.Reference referenceOld in foreignKeyOld.References)
                    {
                        Reference reference = new Reference
                        {
                            Column = referenceOld.Column,
                            Referenced = referenceOld.Referenced,
                            ParentConstraint = foreignKey
                        };
                        foreignKey.References.Add(reference);
                    }

                    docTable.ForeignKeys.Add(foreignKey);
                }

                foreach (XmlIndex.Column columnOld in table.Columns)
                {
                    DomainIndex.Column docColumn = new DomainIndex.Column
                    {
                        Type = columnOld.Type,
                        TypeOriginal = columnOld.TypeOriginal,
                        ColumnId = columnOld.ColumnId,
                        DefaultValue = columnOld.DefaultValue,
                        Description = columnOld.Description,
                        Name = columnOld.Name,
                        Nullable = columnOld.Nullable,
                        ParentTable = docTable,
                        TableName = docTable.Name,
                        FunctionalDescriptions = new List<DomainIndex.FunctionalDescription>()
                    };

                    // Each XML functional description is translated to the domain enum member of
                    // the same name. Order and duplicates are kept because every entry is
                    // appended, so [Identifikation, SortNøgle] becomes the same two values in that
                    // order.
                    foreach (var functionalDescription in columnOld.FunctionalDescriptions)
                    {
                        switch (functionalDescription)
                        {
                            case FunctionalDescription.NavnPå:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.NavnPå);
                                break;
                            case FunctionalDescription.NumeriskStatusKode:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.NumeriskStatusKode);
                                break;
                            case FunctionalDescription.RedigeretStatusKode:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.RedigeretStatusKode);
                                break;
                            case FunctionalDescription.MaskeretStatusKode:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.MaskeretStatusKode);
                                break;
                            case FunctionalDescription.SortNøgle:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.SortNøgle);
                                break;
                            case FunctionalDescription.Supplerende:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.Supplerende);
                                break;
                            case FunctionalDescription.Identifikation:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.Identifikation);
                                break;
                            case FunctionalDescription.NavnGiv:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.NavnGiv);
                                break;
                            case FunctionalDescription.NavnVedtagetForm:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.NavnVedtagetForm);
                                break;
                            case FunctionalDescription.StatusTekst:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.StatusTekst);
                                break;
                            case FunctionalDescription.Adresse:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.Adresse);
                                break;
                            case FunctionalDescription.Kategorisering:
                                docColumn.FunctionalDescriptions.Add(DomainIndex.FunctionalDescription.Kategorisering);
                                break;
                            // Any XML value not listed above stops the whole load with an
                            // ArgumentOutOfRangeException that carries no message.
                            default:
                                System.ArgumentOutOfRangeException e = new System.ArgumentOutOfRangeException();
                                throw e;
                        }
                    }
                    docTable.Columns.Add(docColumn);
                }
                index.Tables.Add(docTable);
            }

            // Views need no child collections; only the description, the name and the original
            // query text are copied, the last one into QueryOriginal.
            foreach (XmlIndex.View view in ti.Views)
            {
                DomainIndex.View docView = new DomainIndex.View
                {
                    TableIndex = index,
                    Description = view.Description,
                    Name = view.Name,
                    QueryOriginal = view.OriginalQuery
                };
                index.Views.Add(docView);
            }
            return index;
        }
    }
}
