/*
 * Compares a delivery's document index against the document references found in its table data,
 * using one SQLite connection to the .av database with the .test database attached. All the work
 * runs in the constructor. It counts the Documents rows and, if the job supplies a reference query
 * through GetSQl, counts the references, the documents nothing refers to and the references to
 * absent documents, then logs both shares as percentages. Without that query it logs that the
 * markup is missing. Progress is reported as 100 at the end in either case.
 */
namespace Prinonia
{
    using Devart.Data.SQLite;

    using System;
    using System.IO;

    using Common;

    public class DocumentRelationTest
    {
        public DocumentRelationTest(DocumentRelationTestOldJob oldJob)
        {
            // Pooling is off, so disposing the connection really closes it. The .test file is
            // attached so that queries can use its tables alongside those of the .av file.
            var connectionStringBuilder = new SQLiteConnectionStringBuilder
            {
                DataSource = Path.Combine(Properties.Settings.Default.DBCreationFolder, oldJob.Mapping.AVID.FullID + ".av"),
                Attach = Path.Combine(Properties.Settings.Default.DBCreationFolder, oldJob.Mapping.AVID.FullID + ".test"),
                Pooling = false
            };

            using (var connection = new SQLiteConnection(connectionStringBuilder.ConnectionString))
            {
                connection.Open();

                long documents;
                long allReferences;
                long notReferenced;
                long missingDocuments;

                using (SQLiteTransaction transaction = connection.BeginTransaction())
                {
                    using (var sel = new SQLiteCommand("SELECT COUNT(dID) FROM Documents", transaction))
                    {
                        // The scalar goes through ToString before Convert.ToInt64, so the count
                        // arrives as a long whatever numeric type the provider returns.
                        documents = Convert.ToInt64(sel.ExecuteScalar().ToString());
                    }

                    // The query from GetSQl must yield a column named A that holds document IDs.
                    // Its text is spliced into each of the three queries below.
                    if (!string.IsNullOrEmpty(oldJob.GetSQl()))
                    {
                        using (var sel = new SQLiteCommand("SELECT COUNT(A) FROM (" + oldJob.GetSQl() + ")", transaction))
                        {
                            allReferences = Convert.ToInt64(sel.ExecuteScalar().ToString());
                        }

                        using (
                            var sel =
                                new SQLiteCommand(
                                    "SELECT COUNT(A) FROM (SELECT dID AS A FROM Documents WHERE A NOT IN ("
                                    + oldJob.GetSQl() + "))",
                                    transaction))
                        {
                            notReferenced = Convert.ToInt64(sel.ExecuteScalar().ToString());
                        }

                        using (
                            var sel =
                                new SQLiteCommand(
                                    "SELECT COUNT(A) FROM (" + oldJob.GetSQl()
                                    + ")  WHERE A NOT IN (SELECT dID AS A FROM Documents)",
                                    transaction))
                        {
                            missingDocuments = Convert.ToInt64(sel.ExecuteScalar().ToString());
                        }

                        // Example: 200 documents with 5 unreferenced give 2.5, logged as 2.50%.
                        // With zero documents both counts are 0, and the float division yields NaN
                        // rather than throwing; NaN then fails the > 0 test below.
                        var noRefPercent = (float)notReferenced / (float)documents * 100;
                        var missingDocPercent = (float)missingDocuments / (float)allReferences * 100;

                        // Both ratios pick their code the same way: a share above zero selects
                        // DocNotReferenced, and exactly zero or NaN selects
                        // UnusualDocNotReferenced.
                        Error.Tables noRefError = noRefPercent > 0 ? Error.Tables.DocNotReferenced : Error.Tables.UnusualDocNotReferenced;
                        Error.Tables missingDocError = missingDocPercent > 0 ? Error.Tables.DocNotReferenced : Error.Tables.UnusualDocNotReferenced;


                        oldJob.Log(
                            noRefError,
                            "",
                            documents + " Dokumenter i dokumentindeks, heraf " + notReferenced + " ("
                            + noRefPercent.ToString("0.00")
                            + "%) der ikke refereres til i tabeldata",
                            0);
                        oldJob.Log(
                            missingDocError,
                            "",
                            allReferences + " Dokumentreferencer i tabeldata, heraf " + missingDocuments + " ("
                            + missingDocPercent.ToString("0.00") + "%) der ikke findes i dokumentindeks",
                            0);
                    }
                    else
                    {
                        oldJob.Log(
                            Error.Tables.FunctionalDescriptionMissingDocMarkupData,
                            "",
                            "Manglende opmærkning af sags- eller dokumentreferencer",
                            0);
                    }
                }

                // This is reached whether or not the reference query was present, so the job
                // always ends at 100.
                oldJob.ReportProgress(100, "");
            }
        }
    }
}
