/*
 * Drives the archive-test pipeline end to end on throwaway copies of a sample AV, then checks what
 * each step leaves in the test database and in the Director's log. ChainHost wires the Director
 * and Provider to the Dispatcher once and hands out AV copies with unique ids under one temporary
 * work folder. AV runs each command synchronously by waiting for its end event, and reads the
 * SQLite databases created in that folder. CleanAvFixture runs all six steps once on an untouched
 * copy, while ChainFindingTests damages fresh copies to provoke findings, skips and errors; both
 * share one collection so chains never overlap.
 */
using System;
using System.Collections.Generic;
using SQLiteConnection = System.Data.SQLite.SQLiteConnection;
using SQLiteCommand = System.Data.SQLite.SQLiteCommand;
using System.IO;
using System.Linq;
using System.Threading;
using JALMENIA.Remoting;
using Prinonia.Common;
using Prinonia.Core;
using Xunit;

namespace Prinonia.Tests
{
    /// <summary>
    /// Runs the first six steps of an AV test the way the Controller does: each command goes to
    /// Director.Instance.AddCommand, and the step is over when the Director's log reports its end
    /// or skip. The AV is a copy of tests/data/chain (two media, a table, a document, index files
    /// and their schemas).
    /// </summary>
    public class ChainHost
    {
        /// <summary>
        /// Guards Start so that concurrent callers see a single initialization.
        /// </summary>
        private static readonly object Lock = new object();
        private static bool _started;
        /// <summary>
        /// One random folder per test process; the copied AVs and, through DBCreationFolder, the
        /// databases the program creates both land here, which is where QueryFile opens them.
        /// </summary>
        public static readonly string WorkFolder = Path.Combine(Path.GetTempPath(), "prinonia-chain-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Counter behind the AV ids; it is incremented atomically, so parallel CopyAv calls never
        /// share an id.
        /// </summary>
        private static int _avCount;

        /// <summary>Controller.Initialize's wiring: Director and Provider subscribe to the Dispatcher.</summary>
        public static void Start()
        {
            lock (Lock)
            {
                // Later calls return at once, so the Director and Provider subscribe to the
                // Dispatcher only on the first successful call.
                if (_started) return;
                Directory.CreateDirectory(WorkFolder);
                // The program's host registers what a new test database gets (its static constructor).
                Assert.NotNull(Prinonia.UI.Winforms.MainForm.settings);
                // New databases are created in WorkFolder, so QueryFile finds them as
                // WorkFolder/FullID.test or FullID.av.
                Prinonia.Properties.Settings.Default.DBCreationFolder = WorkFolder;
                Director.Instance.Subscribe(Dispatcher.Instance);
                Provider.Instance.Subscribe(Dispatcher.Instance);
                // Set only after every step above has succeeded, so a start that threw is
                // attempted again on the next call.
                _started = true;
            }
        }

        /// <summary>A fresh copy of the test AV under its own id ("AVID.TST.n") and root folder.</summary>
        public static AV CopyAv()
        {
            // Ensures the wiring exists before any command for this AV can be added.
            Start();
            // The first call moves _avCount from 0 to 1 and gives n = 2, so ids start at
            // AVID.TST.2 and never equal the AVID.TST.1 that the sample's fileIndex.xml contains.
            int n = Interlocked.Increment(ref _avCount) + 1;
            var avid = new AViD("AVID.TST." + n);
            string root = Path.Combine(WorkFolder, "root" + n);
            // The sample AV is found relative to the test binaries; each of its subfolders is one
            // medium.
            string source = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "data", "chain");
            foreach (string media in Directory.GetDirectories(source))
            {
                // Each medium becomes root/FullID.mediaNumber, for example root2/AVID.TST.2.1 for
                // the first copy, the same layout that Media(n) rebuilds.
                string target = Path.Combine(root, avid.FullID + "." + AViD.ExtractMediaNumber(media));
                foreach (string file in Directory.GetFiles(media, "*", SearchOption.AllDirectories))
                {
                    // The path inside the medium is kept by cutting the medium folder and its
                    // separator off the front of the source path.
                    string copy = Path.Combine(target, file.Substring(media.Length + 1));
                    Directory.CreateDirectory(Path.GetDirectoryName(copy));
                    // fileIndex.xml contains the sample's id, so its AVID.TST.1. prefix is
                    // rewritten to the copy's id; every other file is copied unchanged.
                    if (Path.GetFileName(file) == "fileIndex.xml")
                        File.WriteAllText(copy, File.ReadAllText(file).Replace("AVID.TST.1.", avid.FullID + "."));
                    else
                        File.Copy(file, copy);
                }
            }
            return new AV(avid, root, Settings(root));
        }

        /// <summary>Test settings whose one drive is the folder that holds the AV's media.</summary>
        public static JobSettings Settings(string root)
        {
            var settings = new TestSettings();
            // The AV root, the folder that holds every medium folder, is the only drive in the
            // list.
            settings.Drives.DriveList.Add(new DriveStatus(root, true));
            return new JobSettings(settings, 1000);
        }
    }

    /// <summary>
    /// One copied AV: its id, the root folder holding its media, and the job settings that every
    /// command for it is built with.
    /// </summary>
    public class AV
    {
        public AV(AViD avid, string root, JobSettings settings)
        {
            Id = avid;
            Root = root;
            Settings = settings;
        }

        public AViD Id { get; }
        public string Root { get; }
        public JobSettings Settings { get; }
        /// <summary>
        /// Folder of medium n; for the first copy, Media(2) is root2/AVID.TST.2.2.
        /// </summary>
        public string Media(int n) => Path.Combine(Root, Id.FullID + "." + n);

        /// <summary>
        /// Adds the command to the Director and waits for its step to end or be skipped. Returns the
        /// Director's log events of that step and the copy AddCommand returned.
        /// </summary>
        public (List<LogEventArgs> Log, Command Copy) Run(PrinoniaCommand cmd)
        {
            var log = new List<LogEventArgs>();
            var done = new ManualResetEventSlim();
            // Keeps only events whose Source is the command's type. The log carries no AV id,
            // which is why chain tests must not overlap.
            LogEventHandler handler = (s, e) =>
            {
                if (e == null || e.Source != cmd.GetType()) return;
                // Additions are locked against concurrent handler calls.
                lock (log) log.Add(e);
                // TestEnd and both kinds of skip end the step; every other event, errors included,
                // is only recorded.
                if (e.EventType == LogEventType.TestEnd || e.EventType == LogEventType.TestSkipped
                    || e.EventType == LogEventType.TestSkippedPreConditionsNotMet)
                    done.Set();
            };
            // Subscribed before AddCommand so that no event of a fast step is lost.
            Director.Instance.LogEvent += handler;
            try
            {
                // The copy that AddCommand returns is handed back so tests can read its
                // deploymentStatus after the step.
                var copy = Director.Instance.AddCommand(cmd);
                // A step that never reports an end fails the test after 90 seconds instead of
                // hanging the run.
                Assert.True(done.Wait(TimeSpan.FromSeconds(90)), cmd.GetType().Name + " did not end");
                return (log, copy);
            }
            finally
            {
                // Unsubscribed in every case, so the handlers of finished runs do not collect
                // events of later steps.
                Director.Instance.LogEvent -= handler;
            }
        }

        /// <summary>
        /// Runs the first count steps in chain order, each with a newly built command, and returns
        /// the log and copy of the last one. A count of 0 returns (null, null), and a count above
        /// six throws IndexOutOfRangeException.
        /// </summary>
        public (List<LogEventArgs> Log, Command Copy) RunSteps(int count)
        {
            var steps = new Func<PrinoniaCommand>[]
            {
                () => new AddAVCommand(Id, Settings),
                () => new StructureTestReadFileCommand(Id, Settings),
                () => new StructureTestFileCheckCommand(Id, Settings),
                () => new StructureTestMD5Command(Id, Settings),
                () => new ReadFileIndexTestCommand(Id, Settings),
                () => new StructureTestMD5CheckCommand(Id, Settings)
            };
            (List<LogEventArgs>, Command) last = (null, null);
            for (int i = 0; i < count; i++)
            {
                last = Run(steps[i]());
                // Right after index 1, the read-file step, the sample's own schema is approved,
                // just as CleanAvFixture does.
                if (i == 1)
                    ApproveOwnFileIndexSchema();
            }
            return last;
        }

        /// <summary>
        /// Works on the .test database; statements without result rows, such as UPDATE or DELETE,
        /// return an empty list.
        /// </summary>
        public List<object[]> Query(string sql, params object[] values) => QueryFile(".test", sql, values);

        /// <summary>The rows of sql on the AV's database with this extension (".test" or ".av").</summary>
        public List<object[]> QueryFile(string extension, string sql, params object[] values)
        {
            var rows = new List<object[]>();
            // FailIfMissing makes Open throw when the database has not been created yet, instead
            // of creating an empty one.
            using (var connection = new SQLiteConnection("FailIfMissing=True;Data Source=" + Path.Combine(ChainHost.WorkFolder, Id.FullID + extension)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(sql, connection))
                {
                    // Values bind by position as @p0, @p1 and so on, the names the SQL strings
                    // use.
                    for (int i = 0; i < values.Length; i++)
                        command.Parameters.AddWithValue("@p" + i, values[i]);
                    using (var reader = command.ExecuteReader())
                        while (reader.Read())
                        {
                            // Each row is copied out as an object array while the reader is open.
                            // SQLite integers come back as long, hence 14L and 0L in the
                            // assertions.
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            rows.Add(row);
                        }
                }
            }
            return rows;
        }

        /// <summary>
        /// The test AV brings its own fileIndex.xsd; it stands in indexSchemas as the approved one
        /// of its delivery format.
        /// </summary>
        public void ApproveOwnFileIndexSchema()
        {
            string xsd = Path.Combine(Media(1), "Schemas", "Standard", "fileIndex.xsd");
            // Uppercase hex MD5 of the schema file without dashes; the value is stored in this
            // form.
            string md5 = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(xsd))).Replace("-", "");
            // Only the MD5 of the fileIndex.xsd row changes; its name and version stay as the new
            // database got them.
            Query("UPDATE indexSchemas SET MD5 = @p0 WHERE name = 'fileIndex.xsd'", md5);
        }

        /// <summary>
        /// Event type ids in insertion order, or an empty list while the .test database does not
        /// yet exist.
        /// </summary>
        public List<string> EventIds() => !File.Exists(Path.Combine(ChainHost.WorkFolder, Id.FullID + ".test")) ? new List<string>() : Query("SELECT eventTypeId FROM logEvents ORDER BY eventID").Select(r => r[0].ToString()).ToList();
    }

    /// <summary>The six steps on an AV without faults, run once; one test per step.</summary>
    public class CleanAvFixture
    {
        /// <summary>
        /// Field initializers run before the constructor, so the copy exists when the steps start.
        /// </summary>
        public readonly AV Av = ChainHost.CopyAv();
        /// <summary>
        /// Keyed by command type: each step's log and copy, and the event ids stored right after
        /// it, so a test can ask what one step added.
        /// </summary>
        public readonly Dictionary<Type, (List<LogEventArgs> Log, Command Copy)> Steps = new Dictionary<Type, (List<LogEventArgs>, Command)>();
        public readonly Dictionary<Type, List<string>> EventsAfter = new Dictionary<Type, List<string>>();
        public readonly List<object[]> NewDatabaseSettings;

        public CleanAvFixture()
        {
            // Unlike RunSteps, this keeps every step's result, not only the last.
            foreach (var cmd in new PrinoniaCommand[]
            {
                new AddAVCommand(Av.Id, Av.Settings),
                new StructureTestReadFileCommand(Av.Id, Av.Settings),
                new StructureTestFileCheckCommand(Av.Id, Av.Settings),
                new StructureTestMD5Command(Av.Id, Av.Settings),
                new ReadFileIndexTestCommand(Av.Id, Av.Settings),
                new StructureTestMD5CheckCommand(Av.Id, Av.Settings)
            })
            {
                Steps[cmd.GetType()] = Av.Run(cmd);
                EventsAfter[cmd.GetType()] = Av.EventIds();
                if (cmd is StructureTestReadFileCommand)
                {
                    // Read before the approval below, so it shows what a new test database starts
                    // with: the delivery format, the number of stored schemas, and the MD5 of
                    // fileIndex.xsd.
                    NewDatabaseSettings = Av.Query("SELECT (SELECT deliveryFormat FROM otherSettings), (SELECT COUNT(*) FROM indexSchemas), (SELECT MD5 FROM indexSchemas WHERE name = 'fileIndex.xsd')");
                    Av.ApproveOwnFileIndexSchema();
                }
            }
        }
    }

    /// <summary>The Director's log does not say which AV an event is about, so these run one at a time.</summary>
    [CollectionDefinition("Chain")]
    public class ChainCollection { }

    /// <summary>
    /// Shares the Chain collection with ChainFindingTests, so no two of their chains run at the
    /// same time.
    /// </summary>
    [Collection("Chain")]
    public class ChainStepTests : IClassFixture<CleanAvFixture>
    {
        private readonly CleanAvFixture _f;

        public ChainStepTests(CleanAvFixture fixture)
        {
            _f = fixture;
        }

        /// <summary>
        /// Event types of one step's log, in arrival order.
        /// </summary>
        private List<LogEventType> Types<T>() => _f.Steps[typeof(T)].Log.Select(e => e.EventType).ToList();

        [Fact]
        public void AddAvMapsBothMediaOnTheProviderAndTheCommandExpires()
        {
            Assert.Equal(new List<LogEventType> { LogEventType.TestStart, LogEventType.TestEnd }, Types<AddAVCommand>());
            var mapping = Provider.Instance.GetMappings(_f.Av.Id);
            // Both media are mapped from the single configured drive, because that drive is the
            // root holding both medium folders.
            Assert.Equal(new[] { _f.Av.Media(1), _f.Av.Media(2) }, mapping.ActiveDrives);
            // GetLocalPath returns the drive root with a trailing separator, not the medium
            // folder.
            Assert.Equal(_f.Av.Root + Path.DirectorySeparatorChar, mapping.GetLocalPath(2));
            Assert.Equal(CommandDeploymentStatus.Expired, _f.Steps[typeof(AddAVCommand)].Copy.deploymentStatus);
        }

        [Fact]
        public void ReadFileStoresFilesFoldersAndMedia()
        {
            Assert.Equal(LogEventType.TestEnd, Types<StructureTestReadFileCommand>().Last());
            // 14 files across both media; table1.xml's relativePath is stored with backslashes and
            // without the file name, which is split into fileName and extension.
            Assert.Equal(14L, _f.Av.Query("SELECT COUNT(*) FROM filesOnDisk")[0][0]);
            Assert.Single(_f.Av.Query("SELECT 1 FROM filesOnDisk WHERE mediaNumber = 1 AND relativePath = @p0 AND fileName = 'table1' AND extension = '.xml'", "\\Tables\\table1"));
            var media = _f.Av.Query("SELECT mediaNumber, rootFolder, hasDocuments, hasTables FROM media ORDER BY mediaNumber");
            // The flags come back as the text True or False; medium 1 holds only tables and medium
            // 2 only documents.
            Assert.Equal(new object[] { 1L, _f.Av.Id.FullID + ".1", "False", "True" }, media[0]);
            Assert.Equal(new object[] { 2L, _f.Av.Id.FullID + ".2", "True", "False" }, media[1]);
            Assert.Single(_f.Av.Query("SELECT 1 FROM foldersOnDisk WHERE mediaNumber = 2 AND folderName = 'docCollection1'"));
        }

        [Fact]
        public void ANewTestDatabaseGetsTheApprovedSchemasOfTheDeliveryFormat()
        {
            // Taken before ApproveOwnFileIndexSchema ran, so the MD5 is the one a new database is
            // given, not the sample's.
            Assert.Equal(new object[] { 128L, 7L, "5144948ca96c138bdb32ea6737cbf620" }, _f.NewDatabaseSettings[0]);
        }

        [Fact]
        public void FileCheckFindsNothingInAWholeAv()
        {
            Assert.Equal(LogEventType.TestEnd, Types<StructureTestFileCheckCommand>().Last());
            // No event row at all is in the database after this step, so the check logged nothing
            // for a whole AV.
            Assert.Empty(_f.EventsAfter[typeof(StructureTestFileCheckCommand)]);
        }

        [Fact]
        public void Md5StoresTheChecksumOfEveryFile()
        {
            Assert.Equal(LogEventType.TestEnd, Types<StructureTestMD5Command>().Last());
            // No file row is left with a missing or empty checksum.
            Assert.Equal(0L, _f.Av.Query("SELECT COUNT(*) FROM filesOnDisk WHERE md5 IS NULL OR md5 = ''")[0][0]);
            string table1 = Path.Combine(_f.Av.Media(1), "Tables", "table1", "table1.xml");
            // The stored MD5 is upper-cased before comparing, since this builds uppercase hex.
            string expected = BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(table1))).Replace("-", "");
            Assert.Equal(expected, _f.Av.Query("SELECT upper(md5) FROM filesOnDisk WHERE fileName = 'table1' AND extension = '.xml'")[0][0]);
        }

        [Fact]
        public void ReadFileIndexStoresTheIndexedFiles()
        {
            Assert.Equal(LogEventType.TestEnd, Types<ReadFileIndexTestCommand>().Last());
            // 13 indexed files, one fewer than the 14 found on disk.
            Assert.Equal(13L, _f.Av.Query("SELECT COUNT(*) FROM files")[0][0]);
            Assert.Single(_f.Av.Query("SELECT 1 FROM files WHERE mediaNumber = 2 AND relativePath = @p0 AND fileName = '1' AND extension = '.tif'", "\\Documents\\docCollection1\\1"));
        }

        [Fact]
        public void Md5CheckFindsNothingInAWholeAv()
        {
            Assert.Equal(LogEventType.TestEnd, Types<StructureTestMD5CheckCommand>().Last());
            Assert.Empty(_f.EventsAfter[typeof(StructureTestMD5CheckCommand)]);
        }
    }

    [Collection("Chain")]
    public class ChainFindingTests
    {
        [Fact]
        public void WrongMissingAndExtraFilesAreEachTheirOwnFinding()
        {
            // Three faults: an appended newline changes table1.xml's MD5, a deleted tif goes
            // missing, and a new xml is extra.
            var av = ChainHost.CopyAv();
            File.AppendAllText(Path.Combine(av.Media(1), "Tables", "table1", "table1.xml"), "\n");
            File.Delete(Path.Combine(av.Media(2), "Documents", "docCollection1", "1", "1.tif"));
            File.WriteAllText(Path.Combine(av.Media(1), "Tables", "table1", "extra.xml"), "<x/>");

            av.RunSteps(6);

            // Only events whose id starts with 4.C.2, each joined to its file tag; ordering by id
            // gives missing, extra, then wrong MD5.
            var events = av.Query("SELECT e.eventTypeId, e.formattedText, t.tagText FROM logEvents e JOIN eventTags t ON t.eventId = e.eventID AND t.tagType = 'Fil' WHERE e.eventTypeId LIKE '4.C.2%' ORDER BY e.eventTypeId");
            Assert.Equal(new[] { "4.C.2_1", "4.C.2_2", "4.C.2_3" }, events.Select(e => e[0].ToString()));
            Assert.Equal("\\Documents\\docCollection1\\1\\1.tif", events[0][2]);
            Assert.Equal("\\Tables\\table1\\extra.xml", events[1][2]);
            Assert.Equal("\\Tables\\table1\\table1.xml", events[2][2]);
            Assert.StartsWith("[4.C.2_3] Filen \\Tables\\table1\\table1.xml på medie 1 har MD5 ", events[2][1].ToString());
        }

        [Fact]
        public void AFileGoneBeforeItsMd5IsLoggedInTheTestLog()
        {
            var av = ChainHost.CopyAv();
            // After three steps the files are read and checked but have no MD5 yet, so the MD5
            // step meets a file it has recorded that is now gone.
            av.RunSteps(3);
            string gone = Path.Combine(av.Media(1), "Tables", "table1", "table1.xsd");
            File.Delete(gone);

            var md5 = av.Run(new StructureTestMD5Command(av.Id, av.Settings)).Log;

            var error = Assert.Single(md5, e => e.EventType == LogEventType.Error);
            Assert.Equal("Kan ikke finde " + gone, error.EventMessage);
            var row = Assert.Single(av.Query("SELECT testCode, errorCode, fileName FROM TestLog"));
            // The same fault goes to TestLog as a system error with the file-not-found code and
            // the full path.
            Assert.Equal(new object[] { (long)ErrorGroup.SystemError, (long)Error.SystemError.FileNotFound, gone }, row);
            // The other 13 of the 14 files still get their checksum.
            Assert.Equal(13L, av.Query("SELECT COUNT(*) FROM filesOnDisk WHERE md5 IS NOT NULL")[0][0]);
        }

        [Fact]
        public void AddingAnAvAgainKeepsTheOtherAvsMapped()
        {
            var a = ChainHost.CopyAv();
            var b = ChainHost.CopyAv();
            // Adding a again after b must not drop b's mapping, which b's read-file step below
            // depends on.
            a.RunSteps(1);
            b.RunSteps(1);
            a.RunSteps(1);

            var read = b.Run(new StructureTestReadFileCommand(b.Id, b.Settings)).Log;

            Assert.Equal(LogEventType.TestEnd, read.Last().EventType);
            Assert.Equal(14L, b.Query("SELECT COUNT(*) FROM filesOnDisk")[0][0]);
        }

        [Fact]
        public void AnUndeclaredAttributeInTheFileIndexStopsItsIngestAndTheMd5Check()
        {
            var av = ChainHost.CopyAv();
            string index = Path.Combine(av.Media(1), "Indices", "fileIndex.xml");
            File.WriteAllText(index, File.ReadAllText(index).Replace("<f><foN>", "<f a=\"1\"><foN>"));

            var check = av.RunSteps(6).Log;

            var finding = Assert.Single(av.Query("SELECT formattedText FROM logEvents WHERE eventTypeId = '4.C.1_1'"));
            Assert.StartsWith("[4.C.1_1] Ukendt attribut i " + index + " linje 3, position ", finding[0].ToString());
            // No file is stored from the rejected index, and step six, which needs it, is skipped
            // for unmet preconditions.
            Assert.Equal(0L, av.Query("SELECT COUNT(*) FROM files")[0][0]);
            Assert.Equal(LogEventType.TestSkippedPreConditionsNotMet, check.Last().EventType);
        }

        [Fact]
        public void AStepWhoseCanRunQueryCountsFindingsIsLoggedAsSkipped()
        {
            var av = ChainHost.CopyAv();
            // Without fileIndex.xml the earlier steps raise 4.C_1, and the MD5 step then reports
            // its preconditions as unmet.
            File.Delete(Path.Combine(av.Media(1), "Indices", "fileIndex.xml"));

            var md5 = av.RunSteps(4).Log;

            Assert.Contains("4.C_1", av.EventIds());
            Assert.Equal(LogEventType.TestSkippedPreConditionsNotMet, md5.Last().EventType);
            Assert.Contains("springes over: Startbetingelser ikke opfyldt", md5.Last().EventMessage);
            Assert.Equal(0L, av.Query("SELECT COUNT(*) FROM filesOnDisk WHERE md5 IS NOT NULL")[0][0]);
        }

        [Fact]
        public void AStepThatShouldNotRunIsLoggedAsSkipped()
        {
            var av = ChainHost.CopyAv();
            // With MD5Test off in these settings, step four is reported as skipped instead of run.
            av.Settings.TestSettings.FileIndex.MD5Test = false;

            var md5 = av.RunSteps(4).Log;

            Assert.Equal(LogEventType.TestSkipped, md5.Last().EventType);
            Assert.Contains("springes over: Test ej nødvendig", md5.Last().EventMessage);
        }

        [Fact]
        public void ASchemaVersionMismatchSkipsTheRestOfTheFileIndexStep()
        {
            var av = ChainHost.CopyAv();
            av.RunSteps(4);
            // The fileIndex.xsd row is replaced by one with another version and another MD5.
            av.Query("DELETE FROM indexSchemas WHERE name = 'fileIndex.xsd'");
            av.Query("INSERT INTO indexSchemas (name, MD5, version) VALUES ('fileIndex.xsd', @p0, '0.9.6')", "00000000000000000000000000000000");

            var read = av.Run(new ReadFileIndexTestCommand(av.Id, av.Settings)).Log;

            // The step still ends normally; the mismatch is the only event in the database, and no
            // file row is stored.
            Assert.Equal(LogEventType.TestEnd, read.Last().EventType);
            Assert.Equal(new[] { "4.F_6" }, av.EventIds());
            Assert.StartsWith("[4.F_6] Skemaet fileIndex.xsd ", av.Query("SELECT formattedText FROM logEvents")[0][0].ToString());
            Assert.Equal(0L, av.Query("SELECT COUNT(*) FROM files")[0][0]);
        }

        [Fact]
        public void AnErrorAnswerToATableRequestReleasesTheTable()
        {
            // A request that fails in the DataSource is answered with Error set.
            var target = new DataTarget(10, "test");
            // After an error answer, table t must not stay blocked: GetRecordCount runs on a task
            // so that a hang fails after two seconds instead of stalling the test, and the count
            // it gives is 0.
            target.LoadTable("t", "SELECT 1");
            target.IncomingMessageHandler(null, new CommandMessageArgs("test", new DataResponse("t", RequestType.Fill) { Error = true }));

            var count = System.Threading.Tasks.Task.Run(() => target.GetRecordCount("t"));
            Assert.True(count.Wait(2000));
            Assert.Equal(0, count.Result);
        }
    }
}
