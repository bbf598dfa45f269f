/*
 * Creates test logs for an archive and seeds their event type catalogue. One factory instance is
 * created lazily under a lock. Every log it hands out gets a fresh dictionary of LogEventType
 * records read from the archive's test database, and LoadFromFile fills that table from an XML
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Prinonia.Entities.Archive;
using Telvevio.Common.ExtensionMethods;
using Telvevio.Common.Serialization;

namespace Prinonia.Common.Log
{
    public class PrinoniaLogFactory
    {
        private static PrinoniaLogFactory _instance = null;
        private static readonly Object _padlock = new Object();

        public static PrinoniaLogFactory Instance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                    {
                        _instance = new PrinoniaLogFactory();
                    }

                    return _instance;
                }
            }
        }

        /// <summary>
        /// The error types are read again on every call, so types added by LoadFromFile afterwards
        /// are seen only by later logs. The default bufferSize of 1 makes each LogError write at
        /// once.
        /// </summary>
        public IPrinoniaTestLog GetTestLog(AViD avid, Guid sessionKey, Type source, int bufferSize = 1)
        {
            return new PrinoniaTestLog(LoadErrorTypes(avid), avid, sessionKey, source, bufferSize);
        }

        public static void LoadFromFile(AViD avid, FileInfo xmlFile)
        {
            var list = (List<LogEventType>)Serializer.XMLDeserialize(xmlFile.FullName, typeof(List<LogEventType>));
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(avid))
            {
                uow.BeginTransaction();
                var repository = uow.GetRepository<LogEventType>();
                foreach (var entry in list)
                {
                    repository.Add(entry);
                }

                uow.Commit();
            }

        }

        private static Dictionary<string, LogEventType> LoadErrorTypes(AViD avid)
        {
           
            Dictionary<string, LogEventType> result = null;
            using (var uow = PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(avid))
            {
                uow.BeginTransaction();
                // ToDictionary throws ArgumentException if two rows share an EventTypeId.
                result = uow.GetRepository<LogEventType>().All().OrderBy(e => e.EventTypeId).ToDictionary(e => e.EventTypeId);
                uow.Commit();
            }
            return result;
        }
    }
}
