/*
 * Holds one job's test settings and commit frequency. Also provides a process-wide factory of
 * NHibernate units of work. The factory is a lazily created singleton. For each database kind
 * (test, log, av) it caches one session factory per archive FullID, so later calls for the same id
 * reuse it. Every call still returns a new UnitOfWork over the cached factory. Session factories
 * point at an SQLite file named after the id and kind in the configured creation folder. They are
 * mapped from the assemblies of Job and TableMap.
 */
using System;
using System.Collections.Generic;
using Telvevio.Common.Reflection;
using JALMENIA.Remoting;
using Telvevio.Common.Repository;
using Telvevio.Common.Repository.NHibernate;
using Telvevio.DomainEntities;
using Ra.EntityMappings.NHibernate.TableIndex;
using NHibernate;
using FluentNHibernate.Cfg;
using FluentNHibernate.Cfg.Db;
using System.Data.SQLite;
using System.IO;

namespace Prinonia.Common
{
    public class JobSettings
    {
        TestSettings _testSettings;
        int _commitFrequency;
        public TestSettings TestSettings { get { return _testSettings; } }
        public int CommitFrequency { get { return _commitFrequency; } }

        /// <summary>
        /// Values are set only here; the properties are read-only.
        /// </summary>
        public JobSettings( TestSettings testSettings, int commitFrequency)
        {
            _testSettings = testSettings;
            _commitFrequency = commitFrequency;
        }

        public JobSettings Clone()
        {
            // Shallow copy: the clone shares the same TestSettings instance, so changes to it show
            // in both.
            return this.MemberwiseClone() as JobSettings;
        }
    }

    public class PrinoniaUowFactory
    {
        private static PrinoniaUowFactory _instance = null;
        private static readonly Object _padlock = new Object();
       
        /// <summary>
        /// Takes the lock on every read, not just on first creation.
        /// </summary>
        public static PrinoniaUowFactory Instance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                        _instance = new PrinoniaUowFactory();

                    return _instance;
                }
            }
        }

        /// <summary>
        /// Three caches keyed by FullID, each with its own lock, so building a factory of one kind
        /// does not block the other kinds.
        /// </summary>
        private readonly Dictionary<string, ISessionFactory> _testDbSessionFactories;
        private readonly Dictionary<string, ISessionFactory> _avDbSessionFactories;
        private readonly Dictionary<string, ISessionFactory> _logDbSessionFactories;

        private PrinoniaUowFactory()
        {
            _testDbSessionFactories = new Dictionary<string, ISessionFactory>();
            _avDbSessionFactories = new Dictionary<string, ISessionFactory>();
            _logDbSessionFactories = new Dictionary<string, ISessionFactory>();
        }

        public IUnitOfWork GetTestDbUnitOfWork(AViD avid)
        {
            ISessionFactory fac;
            // The factory is built inside the lock. Concurrent callers for one id therefore share
            // one instance, and all callers of this kind wait while it is built.
            lock (_testDbSessionFactories)
            {
                if (_testDbSessionFactories.ContainsKey(avid.FullID))
                    fac = _testDbSessionFactories[avid.FullID];
                else
                {
                    fac = MakeSessionFactory(avid.FullID, "test");
                    _testDbSessionFactories.Add(avid.FullID, fac);
                }
            }

            // A new unit of work on each call, all sharing the cached session factory.
            return new UnitOfWork(fac);
        }
        public IUnitOfWork GetLogDbUnitOfWork(AViD avid)
        {
            ISessionFactory fac;
            lock (_logDbSessionFactories)
            {
                if (_logDbSessionFactories.ContainsKey(avid.FullID))
                    fac = _logDbSessionFactories[avid.FullID];
                else
                {
                    fac = MakeSessionFactory(avid.FullID, "log");
                    _logDbSessionFactories.Add(avid.FullID, fac);
                }
            }

            return new UnitOfWork(fac);
        }

        public IUnitOfWork GetAvDbUnitOfWork(AViD avid)
        {
            ISessionFactory fac;
            lock (_avDbSessionFactories)
            {
                if (_avDbSessionFactories.ContainsKey(avid.FullID))
                {
                    fac = _avDbSessionFactories[avid.FullID];
                }
                else
                {
                    fac = MakeSessionFactory(avid.FullID, "av");
                    _avDbSessionFactories.Add(avid.FullID, fac);
                }
            }

            return new UnitOfWork(fac);
        }

        private ISessionFactory MakeSessionFactory(string id, string type)
        {
            // For example, FullID X and type test give the file X.test in DBCreationFolder.
            string dbname = id + "." + type;
            string fn = Path.Combine(Prinonia.Properties.Settings.Default.DBCreationFolder, dbname);
            // Sync and journal off skip flushing to disk and the rollback journal; a crash
            // mid-write can leave the file damaged. BinaryGUID false stores GUIDs as text.
            SQLiteConnectionStringBuilder sqLiteBuilder = new SQLiteConnectionStringBuilder
            {
                DataSource = fn,
                SyncMode = SynchronizationModes.Off,
                JournalMode = SQLiteJournalModeEnum.Off,
                BinaryGUID = false
            };
            var sessionFactory = Fluently.Configure()
                .Database(SQLiteConfiguration.Standard
                .ConnectionString(sqLiteBuilder.ToString()))
                .Mappings(m => m.FluentMappings
                    .AddFromAssemblyOf<Job>()
                    .AddFromAssemblyOf<TableMap>())
                .BuildSessionFactory();
            return sessionFactory;
        }
    }
}
