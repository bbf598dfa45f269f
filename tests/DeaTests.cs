/*
 * Runs the DEA hand-over code against a fresh temporary folder and a connection string that cannot
 * reach a server. Each test sets up a screen or helper, calls one entry point, and checks the
 * message boxes, log text, files or return value that result. xUnit builds a new instance for each
 * test, so every test gets its own root folder, created in the constructor and deleted in Dispose.
 * WithMessageBoxes lets screen code run without a user by closing each dialog it opens and
 * recording the text. Screen<T> and UseSettings put a screen and the process-wide Settings into
 * the state the input checks expect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ObtaLin;
using Prinonia.Properties;
using Prinonia.Test.Structure;
using Xunit;

namespace Prinonia.Tests
{
    /// <summary>
    /// The DEA hand-over: the screens' input checks, the folder fingerprint, file MD5s, the zip
    /// packing's licence refusal and the MARY register without a server.
    /// </summary>
    public class DeaTests : IDisposable
    {
        // Nothing listens on port 1 of this machine, so a connection is refused at once.
        private const string NoServer = "Data Source=localhost,1;Initial Catalog=MARY;User ID=dea;Password=dea;Connect Timeout=2";

        /// <summary>
        /// The GUID gives each instance its own folder, so tests cannot see files left by another
        /// test.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "DeaTests_" + Guid.NewGuid().ToString("N"));

        public DeaTests()
        {
            Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            // The recursive delete also removes the packages, zip output, logs and the symbolic
            // link that the tests create under root.
            Directory.Delete(root, true);
        }

        /// <summary>
        /// Runs an action and closes every message box it opens, returning their texts.
        /// </summary>
        private static List<string> WithMessageBoxes(Action action)
        {
            var texts = new List<string>();
            // The Forms timer ticks only while a message loop runs. A modal box shown inside
            // action runs such a loop, so the tick fires while the code under test is blocked in
            // Show.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // Open forms are copied into an ArrayList first because Close removes a box
                    // from Application.OpenForms, which would break a loop over the live
                    // collection.
                    foreach (Form box in new ArrayList(Application.OpenForms))
                    {
                        // Only forms whose type is nested in MessageBox are closed; any other open
                        // form is left alone.
                        if (box.GetType().DeclaringType != typeof(MessageBox)) continue;
                        // Mono's message box keeps its text in a field of its own.
                        FieldInfo field = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        // The form caption is used when that field is absent.
                        texts.Add(field != null ? (string)field.GetValue(box) : box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                // Texts are added in the order the boxes appear. The timer is disposed when the
                // using block ends, so a box opened after action returns is not touched.
                action();
            }
            return texts;
        }

        private static T Find<T>(Control screen, string name) where T : Control
        {
            // The search covers nested controls too. Single throws if the name is missing or
            // occurs twice, so a renamed control fails the test at once.
            return (T)screen.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// A screen with the first drive checked as source and selected as destination.
        /// </summary>
        private static T Screen<T>() where T : UserControl, new()
        {
            var screen = new T();
            // Index 0 throws if the screen's constructor lists no drive, so these tests need at
            // least one drive on the machine.
            Find<CheckedListBox>(screen, "DEA_DriveCheckedListBox").SetItemChecked(0, true);
            Find<CheckedListBox>(screen, "Dest_DriveCheckedListBox").SelectedIndex = 0;
            return screen;
        }

        private void UseSettings(string jobPath)
        {
            // Settings.Default is shared by the whole process, so the screen tests set all three
            // values before building a screen instead of relying on earlier tests.
            Settings.Default.DEA_JobPath = jobPath;
            Settings.Default.DEA_MaryConnectionsString = NoServer;
            Settings.Default.AViD_Prefix = "AVID.SA.";
        }

        [Fact]
        public void DataPackageHandOverStartsWithAGoodAvidAndStopsAtTheShare()
        {
            UseSettings(root);
            UC_DEA3 screen = Screen<UC_DEA3>();

            // This AV passes every input check, so the run gets as far as setting up the share.
            // That fails here and shows exactly one box.
            List<string> boxes = WithMessageBoxes(() => screen.Send_Til_DEA_Start("AVID.SA.18005"));

            string log = Find<RichTextBox>(screen, "DEA_LOG_REdit").Text;
            Assert.Contains("Starter overførsel til DEA", log);
            Assert.Contains("Fejl i forbindelse med setup af share til DEA!", log);
            Assert.Equal(new[] { "Fejl i forbindelse med setup af share til DEA!" }, boxes);
            // The write test of the job folder leaves nothing behind.
            Assert.Empty(Directory.GetFiles(root));
        }

        [Theory]
        [InlineData("", "'' er ikke en valid AV jvf Bekendtgørelse 1007!")]
        [InlineData("AV.SA.18005", "'AV.SA.18005' er ikke en valid AV jvf Bekendtgørelse 1007!")]
        [InlineData("AVID.SA.18005|nojob", "Kunne ikke finde DEA Jobmappe: ")]
        [InlineData("AVID.SA.18005|nodrive", "Vælg et eller flere drev hvorpå de(n) ønskede AV mappe(r) ligger på!")]
        public void DataPackageHandOverRefusesBadInput(string input, string message)
        {
            // The input carries the AV and an optional flag after '|'. A string without '|' (even
            // "") splits into one part, so parts[0] is always the AV and the flags are simply
            // absent.
            string[] parts = input.Split('|');
            // With nojob the job path names a subfolder of root that is never created, so the job
            // folder check fails.
            string jobPath = parts.Contains("nojob") ? Path.Combine(root, "mangler") : root;
            UseSettings(jobPath);
            UC_DEA3 screen = Screen<UC_DEA3>();
            if (parts.Contains("nodrive"))
                Find<CheckedListBox>(screen, "DEA_DriveCheckedListBox").SetItemChecked(0, false);

            List<string> boxes = WithMessageBoxes(() => screen.Send_Til_DEA_Start(parts[0]));

            // For nojob the box ends with the missing path, so jobPath is added to the expected
            // text. Single also fails if a check let the run go on to a second box.
            Assert.Equal(message + (parts.Contains("nojob") ? jobPath : ""), Assert.Single(boxes));
            // Every refusal comes before anything is written to the log.
            Assert.Equal("", Find<RichTextBox>(screen, "DEA_LOG_REdit").Text);
        }

        [Theory]
        [InlineData("AVID.SA.", "Manglende angivelse af AV!")]
        [InlineData("AVID.THI.18005", "'AVID.THI.18005' er ikke en SyroVels AV!")]
        public void ZipHandOverRefusesBadInput(string av, string message)
        {
            UseSettings(root);
            UC_DEA4 screen = Screen<UC_DEA4>();

            // "AVID.SA." is the prefix with nothing after it; "AVID.THI.18005" has the prefix's
            // form but another middle part.
            List<string> boxes = WithMessageBoxes(() => screen.Send_Til_DEA_Start(av));

            Assert.Equal(message, Assert.Single(boxes));
            Assert.Equal("", Find<RichTextBox>(screen, "DEA_LOG_REdit").Text);
        }

        /// <summary>
        /// Makes a data package folder DP000001 under parent, with a file in it and one below.
        /// </summary>
        private string MakePackage(string parent, string content)
        {
            // Root comes first, so parent is a subfolder of the test folder. Two calls with
            // different parents give the same package in two places.
            string package = Path.Combine(root, parent, "DP000001");
            Directory.CreateDirectory(Path.Combine(package, "Tables", "table1"));
            File.WriteAllText(Path.Combine(package, "a.txt"), "a");
            File.WriteAllText(Path.Combine(package, "Tables", "table1", "table1.xml"), content);
            return package;
        }

        [Fact]
        public void FingerprintDependsOnContentNotOnWhereThePackageLies()
        {
            // The three packages differ only in where they lie (first and moved) or in the content
            // of one file (changed).
            string first = new SA_Fingeraftryk().HentFingeraftryk(MakePackage("one", "<row/>"));
            string moved = new SA_Fingeraftryk().HentFingeraftryk(MakePackage("two", "<row/>"));
            string changed = new SA_Fingeraftryk().HentFingeraftryk(MakePackage("three", "<row>1</row>"));

            // Uppercase hex of at least 32 characters.
            Assert.Matches("^[0-9A-F]{32,}$", first);
            Assert.Equal(first, moved);
            Assert.NotEqual(first, changed);
        }

        [Fact]
        public void FingerprintOfAPackageWithAnUnreadableFileDeepDownIsEmpty()
        {
            string package = MakePackage("one", "<row/>");
            Directory.CreateDirectory(Path.Combine(package, "Schemas", "standard"));
            File.WriteAllText(Path.Combine(package, "Schemas", "standard", "XMLSchema.xsd"), "<schema/>");
            // A link to nothing, deep in the folder listed first (so that others follow it), is
            // listed as a file but cannot be read.
            string first = Directory.GetDirectories(package)[0];
            string link = Path.Combine(Directory.GetDirectories(first)[0], "broken.xsd");
            // The system ln makes a symbolic link to a path under root that does not exist.
            // WaitForExit makes sure the link is there before the listing below.
            System.Diagnostics.Process.Start("ln", "-s " + Path.Combine(root, "missing") + " " + link).WaitForExit();
            // This guards the test itself: the dangling link must appear as a file, or the empty
            // result would not be about an unreadable file.
            Assert.Contains(link, Directory.GetFiles(Path.GetDirectoryName(link)));

            // One unreadable file gives "" instead of a fingerprint of the readable files.
            Assert.Equal("", new SA_Fingeraftryk().HentFingeraftryk(package));
        }

        [Fact]
        public void Md5OfAFileAndNullForAMissingOne()
        {
            string file = Path.Combine(root, "abc.txt");
            File.WriteAllText(file, "abc");
            var md5 = new CreateMd5();

            // The hash is uppercase hex without separators.
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", md5.md5(file));
            // A missing file gives null instead of an exception.
            Assert.Null(md5.md5(Path.Combine(root, "missing.txt")));
        }

        [Fact]
        public void ZipPackingEndsAtTheLicenceAndSaysSoThroughItsState()
        {
            string source = Path.Combine(root, "AVID.SA.18005.1");
            // The source holds only Indices/archiveIndex.xml.
            Directory.CreateDirectory(Path.Combine(source, "Indices"));
            File.WriteAllText(Path.Combine(source, "Indices", "archiveIndex.xml"), "<archiveIndex/>");
            string output = Path.Combine(root, "zip");
            Directory.CreateDirectory(output);
            string logFolder = Path.Combine(root, "ZIP_LOGS");
            Directory.CreateDirectory(logFolder);
            // As UC_DEA4.Skab_ZIPfiler builds it.
            var pack = new XCeedPack(new Inputdata(new List<string> { source }, output, "00018005A", Path.Combine(output, "ZIP_TEMP"), logFolder,
                1000, SplitningsMethod.LogiskOgKomponent, CompressionLevel.None, 0, 0, "", false, false, true, SplitNameformat.WinZip));

            // Zip reports failure through the returned StateObject instead of throwing, and stops
            // before any file lands in output.
            StateObject state = pack.Zip();

            Assert.False(state.State);
            Assert.Equal("Pakkeopsplitning afsluttet med fejl", state.StateText);
            Assert.Empty(Directory.GetFiles(output));
            // The log file is named after the package id passed to Inputdata.
            string log = File.ReadAllText(logFolder + "\\" + "Log_00018005A.txt");
            Assert.Contains("Pakning afbrudt med fejl: The licence key 'YOUR-LICENSE-KEY' is not valid", log);
        }

        [Fact]
        public void MaryLookupWithoutAServerAnswersMinusOne()
        {
            // With nothing listening, the lookup answers the string "-1" instead of throwing.
            Assert.Equal("-1", new MARYUpdateDB().MaryHentSenesteUdgave(NoServer, "00018005"));
        }
    }
}
