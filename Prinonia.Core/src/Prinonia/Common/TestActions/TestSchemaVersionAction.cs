/*
 * Checks that a schema file on disk matches the MD5 stored for it in indexSchemas. Run joins
 * indexSchemas with filesOnDisk in the test database and compares the hashes case-insensitively.
 * On a mismatch it logs the configured error code with the file name and version, then throws
 * PrinoniaSkipAllActionException.
 */
using System;
using Prinonia.Entities.Archive;
using Prinonia.Test.Structure;
using Telvevio.Common.Repository.NHibernate;

namespace Prinonia.Common.TestActions
{

    public class TestSchemaVersionAction : IPrinoniaAction 
    {
        private readonly string _schemaName;
        private readonly string _errorCode;

        public TestSchemaVersionAction(string schemaName, string errorCode)
        {
            _schemaName = schemaName;
            _errorCode = errorCode;
        }
        
        public void Run(Job job)
        {
            var expMd5 = string.Empty;
            var actMd5 = string.Empty;

            var name = string.Empty;
            var version = string.Empty;

            // Use sql for this as it was necessary to create and sql query that works on both oracle and sqllite
            using (var uow = (UnitOfWork)PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(job.Mapping.AVID))
            {
                var command = uow.Session.Connection.CreateCommand();
                // The schema row's name must equal the file's name plus extension, while
                // _schemaName, with quotes doubled, is matched against fileName alone.
                command.CommandText = string.Format("select name, indexSchemas.md5 as expected, filesOnDisk.MD5 as actual, version from indexSchemas INNER JOIN filesOnDisk ON (fileName || extension) = name WHERE fileName='{0}'",
                                                    (_schemaName ?? string.Empty).Replace("'", "''"));

                var reader = command.ExecuteReader();
                // With several matching rows the values of the last one win; with none, every
                // value stays empty.
                while (reader.Read())
                {
                    name = reader["name"].ToString();
                    version = reader["version"].ToString();
                    expMd5 = reader["expected"].ToString().ToUpper();
                    actMd5 = reader["actual"].ToString().ToUpper();
                }

                // An empty actual hash, as when no row matched, never logs.
                if (expMd5 != actMd5 && !string.IsNullOrEmpty(actMd5))
                {
                    var logevent = new LogEvent
                    {
                        EventTypeId = _errorCode,
                    };

                    logevent.AddTag(LogEventTagType.FileName, name);
                    logevent.AddTag(LogEventTagType.Version, version);

                    job.Log.LogError(logevent);
                    throw new PrinoniaSkipAllActionException();
                }
            }
        }
    }
}
