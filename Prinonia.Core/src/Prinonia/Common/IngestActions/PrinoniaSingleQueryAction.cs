/*
 * Runs one stored SQL test query against a job's test database and logs each returned row as an
 * error event. The constructor fixes the test code. Run opens a unit of work for the job's AVID,
 * finds the TestQuery whose TestId matches, and executes its SQL. It then turns the columns of
 * every row into tags, commits, and only after that sends the collected events to the job's log.
 */
using Prinonia.Entities.Archive;
using Prinonia.Entities;
using Prinonia.Common.Log;
using Telvevio.Common.Repository;
using Telvevio.Common.Repository.NHibernate;
using System.Collections.Generic;

namespace Prinonia.Common.IngestActions
{
    public class PrinoniaSingleQueryAction : IPrinoniaAction
    {
        private readonly string _testCode;
        private readonly IPrinoniaTestLog _log;

        public PrinoniaSingleQueryAction(string testCode)
        {
            _testCode = testCode;
        }

        public void Run(Job job)
        {
            using (var uow = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                uow.BeginTransaction();
                var c = uow.GetRepository<TestQuery>().FindBy(x=>x.TestId == _testCode);
                var results = uow.Session.CreateSQLQuery(c.Query).DynamicList();
                
                var logEvents = new List<LogEvent>();
                foreach (var r in results)
                {
                    var tmp = new LogEvent();
                    tmp.EventTypeId = _testCode;
                    // Each row is cast to a dictionary from column name to value; a row of any
                    // other shape throws InvalidCastException here.
                    foreach (var x in (IDictionary<string, object>)r)
                    {
                        // A column that comes back null is tagged with an empty string.
                        tmp.AddTag(x.Key,x.Value?.ToString() ?? string.Empty);
                    }
                    logEvents.Add(tmp);
                }
                uow.Commit();
                // Events are logged only after the commit succeeds, so a failing query or commit
                // writes nothing to the job log.
                foreach (var x in logEvents)
                {
                    // Each row is reported through LogError, with the test code as its event type
                    // id.
                    job.Log.LogError(x);
                }

            }
        }
    }
}
