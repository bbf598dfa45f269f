using System;
using System.Data;
using System.IO;
using System.Reflection;

namespace Prinonia.Core
{
    /// <summary>
    /// Receives the Director's commands, opens the AV's ".test" database for them, decides whether
    /// each runs, and hands it on to a Provider.
    /// </summary>
    public class Dispatcher : PRINONIABaseScheduler
    {
        private static readonly object _padlock = new object();
        private static Dispatcher _instance;

        public static Dispatcher Instance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                        _instance = new Dispatcher();
                    return _instance;
                }
            }
        }

        private Dispatcher() : base("Dispatcher") { }

        /// <summary>
        /// Run on each new test database once its tables are made, with a command on it and the
        /// AV: the program fills indexSchemas and saves the delivery format here (MainForm).
        /// </summary>
        public static Action<AViD, IDbCommand> TestDbCreated { get; set; }

        /// <summary>
        /// The AV's "&lt;FullID&gt;.test" in the DB creation folder. A new file gets the test
        /// database's tables and rows (TestDatabase.sql).
        /// </summary>
        public DB GetDB(AViD avid)
        {
            lock (_padlock)
            {
                string path = Path.Combine(Prinonia.Properties.Settings.Default.DBCreationFolder, avid.FullID + ".test");
                bool isNew = !File.Exists(path);
                DB db = new SQLiteDB(path);
                if (isNew)
                    CreateSchema(db, avid);
                return db;
            }
        }

        private static void CreateSchema(DB db, AViD avid)
        {
            string script;
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Prinonia.Core.TestDatabase.sql"))
            using (var reader = new StreamReader(stream))
                script = reader.ReadToEnd();
            using (var connection = db.GetConnection())
            {
                connection.Open();
                var transaction = connection.BeginTransaction();
                db.ExecuteNonQuery(script, connection, transaction);
                transaction.Commit();
                if (TestDbCreated != null)
                    TestDbCreated(avid, connection.CreateCommand());
            }
        }
    }
}
