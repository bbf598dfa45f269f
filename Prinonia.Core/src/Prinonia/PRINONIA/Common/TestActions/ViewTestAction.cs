using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Prinonia.Common;
using Prinonia.Entities.Archive;
using Telvevio.DomainEntities.TableIndex;
using Telvevio.DomainEntities.TableIndex.Extensions;

namespace Prinonia.PRINONIA.Common.TestActions
{
    /// <summary>
    /// Tests the views of the table index. A view whose query holds DDL or DML, or whose
    /// description is lacking, is illegal ("4.20", Tables.IllegalViewError); any other view's
    /// query must compile against the tables in the .av ("4.12", Tables.ViewSyntaxError). When no
    /// view is named as an AV query (AV...), that is named as information ("4.13",
    /// Tables.MissingAVViews).
    /// </summary>
    public class ViewTestAction : IPrinoniaAction
    {
        public void Run(Job job)
        {
            var logEvents = new List<LogEvent>();
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            using (var av = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = Path.Combine(Properties.Settings.Default.DBCreationFolder, job.Mapping.AVID.FullID + ".av") }.ConnectionString))
            {
                av.Open();
                var views = uow.GetRepository<TableIndex>().All().ToList().SelectMany(ti => ti.Views).ToList();
                if (!views.Any(v => v.IsAvQuery()))
                {
                    logEvents.Add(Finding(Error.Tables.MissingAVViews, "", "tabelindekset har ingen forespørgsel, hvis navn begynder med AV"));
                }

                foreach (var view in views)
                {
                    if (view.HasLackingDescription())
                    {
                        logEvents.Add(Finding(Error.Tables.IllegalViewError, view.Name, "beskrivelsen mangler"));
                    }
                    if (view.HasUnwantedContent())
                    {
                        logEvents.Add(Finding(Error.Tables.IllegalViewError, view.Name, "forespørgslen indeholder DDL eller DML"));
                        continue;
                    }

                    // EXPLAIN compiles the query against the .av without running it.
                    try
                    {
                        using (var command = new SQLiteCommand("EXPLAIN " + view.QueryOriginal, av))
                        {
                            command.ExecuteNonQuery();
                        }
                    }
                    catch (SQLiteException e)
                    {
                        logEvents.Add(Finding(Error.Tables.ViewSyntaxError, view.Name, e.Message));
                    }
                }
            }

            foreach (var logEvent in logEvents)
            {
                job.Log.LogError(logEvent);
            }
        }

        private static LogEvent Finding(Error.Tables code, string view, string text)
        {
            var logEvent = new LogEvent { EventTypeId = (int)ErrorGroup.Tables + "." + (int)code };
            logEvent.AddTag("View", view);
            logEvent.AddTag("Fejl", text);
            return logEvent;
        }
    }
}
