using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using JALMENIA.Remoting;
using Prinonia.Common;
using Prinonia.Core;
using Xunit;

namespace Prinonia.Tests
{
    /// <summary>
    /// The index steps of an AV test (issue 5) run through Director.AddCommand on a copy of the
    /// test AV whose index files and schemas come from tests/data/index.
    /// </summary>
    public class IndexStepsTests
    {
        private static readonly object Lock = new object();
        private static int _avCount;

        /// <summary>
        /// A fresh copy of the test AV under its own AViD, with the structure steps run, so that
        /// filesOnDisk holds every file with its MD5 and indexSchemas the delivered schemas' MD5s.
        /// </summary>
        internal sealed class IndexAv
        {
            public AViD Avid;
            public string Root;
            public JobSettings Settings;
            public string Media1 { get { return Path.Combine(Root, Avid.FullID + ".1"); } }
            public string TestDb { get { return Path.Combine(Prinonia.Properties.Settings.Default.DBCreationFolder, Avid.FullID + ".test"); } }

            public IndexAv(Action<IndexAv> prepare = null, bool registerSchemas = true)
            {
                int n = Interlocked.Increment(ref _avCount);
                Avid = new AViD("AVID.IDX." + Environment.TickCount % 100000 + n);
                Root = Path.Combine(Path.GetTempPath(), "prinonia-index-" + Guid.NewGuid().ToString("N"));
                string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "data");
                CopyDir(Path.Combine(data, "chain", "AVID.TST.1.1"), Media1);
                CopyDir(Path.Combine(data, "chain", "AVID.TST.1.2"), Path.Combine(Root, Avid.FullID + ".2"));
                CopyDir(Path.Combine(data, "index"), Media1);
                prepare?.Invoke(this);

                Prinonia.Properties.Settings.Default.DBCreationFolder = Path.Combine(Path.GetTempPath(), "prinonia-index-db");
                Directory.CreateDirectory(Prinonia.Properties.Settings.Default.DBCreationFolder);
                var testSettings = new TestSettings();
                testSettings.Drives.DriveList = new List<DriveStatus> { new DriveStatus(Root, true) };
                Settings = new JobSettings(testSettings, 1000);

                Run(new AddAVCommand(Avid, Settings));
                Run(new StructureTestReadFileCommand(Avid, Settings));
                Run(new StructureTestMD5Command(Avid, Settings));
                if (registerSchemas)
                {
                    foreach (var xsd in Directory.GetFiles(Path.Combine(Media1, "Schemas", "Standard")))
                        Execute("INSERT OR REPLACE INTO indexSchemas (name, MD5, version) VALUES (@p0, @p1, '1.0')", Path.GetFileName(xsd), Md5(xsd));
                }
            }

            public void Run(Command command)
            {
                RunThroughDirector(command);
            }

            public List<string> Events(string eventTypeId)
            {
                return Query("SELECT formattedText FROM logEvents WHERE eventTypeId = @p0", eventTypeId);
            }

            public List<string> Query(string sql, params object[] values)
            {
                var result = new List<string>();
                using (var con = new SQLiteConnection("Data Source=" + TestDb))
                {
                    con.Open();
                    using (var cmd = Command(con, sql, values))
                    using (var reader = cmd.ExecuteReader())
                        while (reader.Read())
                            result.Add(Convert.ToString(reader[0]));
                }
                return result;
            }

            public void Execute(string sql, params object[] values)
            {
                using (var con = new SQLiteConnection("Data Source=" + TestDb))
                {
                    con.Open();
                    using (var cmd = Command(con, sql, values))
                        cmd.ExecuteNonQuery();
                }
            }

            private static SQLiteCommand Command(SQLiteConnection con, string sql, object[] values)
            {
                var cmd = new SQLiteCommand(sql, con);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd;
            }
        }

        private static bool _subscribed;

        /// <summary>
        /// Adds the command as the Controller does and waits for the Dispatcher to report its end
        /// (or its skip).
        /// </summary>
        internal static void RunThroughDirector(Command command)
        {
            lock (Lock)
            {
                if (!_subscribed)
                {
                    Director.Instance.Subscribe(Dispatcher.Instance);
                    Provider.Instance.Subscribe(Dispatcher.Instance);
                    _subscribed = true;
                }
                var done = new ManualResetEventSlim();
                string type = command.GetType().FullName;
                LogEventHandler handler = (s, e) =>
                {
                    if (e.Source != null && e.Source.ToString() == type &&
                        (e.EventType == LogEventType.TestEnd || e.EventType == LogEventType.TestSkipped || e.EventType == LogEventType.TestSkippedPreConditionsNotMet))
                        done.Set();
                };
                Director.Instance.LogEvent += handler;
                try
                {
                    Director.Instance.AddCommand(command);
                    Assert.True(done.Wait(TimeSpan.FromSeconds(60)), type + " did not end");
                }
                finally
                {
                    Director.Instance.LogEvent -= handler;
                }
            }
        }

        internal static string Md5(string path)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
        }

        private static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, to));
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(from, to), true);
        }

        [Fact]
        public void ArchiveIndexStepFillsArchiveIndex()
        {
            var av = new IndexAv();
            av.Run(new ArchiveIndexTestCommand(av.Avid, av.Settings));

            Assert.Equal(new[] { "AVID.TST.1" }, av.Query("SELECT archiveInformationPackageID FROM archiveIndex"));
            Assert.Equal(new[] { "Testkommune" }, av.Query("SELECT creatorName FROM archiveCreators"));
            Assert.Equal(new[] { "Sager" }, av.Query("SELECT classText FROM formClasses"));
            // The checks of later steps read the flags as '1'.
            Assert.Equal(new[] { "1" }, av.Query("SELECT COUNT(*) FROM archiveIndex WHERE containsDigitalDocuments='1' AND systemFileConcept='1'"));
            Assert.Empty(av.Query("SELECT eventTypeId FROM logEvents WHERE eventTypeId LIKE '4.C.1%' OR eventTypeId = '0.1'"));
        }
    }
}
