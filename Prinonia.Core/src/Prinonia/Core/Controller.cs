/*
 * Runs a fixed chain of test commands for one AViD, queuing each command on the Director only
 * after the previous one reports that it has finished. Initialize must run first, because it fills
 * the static Director, Dispatcher and Provider fields and subscribes the Dispatcher. BeginfullTest
 * stores the run's AViD, status holder and JobSettings in static fields, hooks Director.LogEvent
 * and queues AddAVCommand. From then on, Director_LogEvent maps each finished command's type name
 * to the step that follows it. Every step helper builds its command from the same ID and
 * jobSettings and, when a status holder was given, sends the command's PropertyChanged to the
 * matching status entry.
 */
using System;

using JALMENIA.Remoting;

namespace Prinonia.Core
{
    public static class Controller
    {
        /// <summary>
        /// Set by the Setup methods and cleared by the DeActivate ones. The public properties below
        /// return these fields as they stand, so they are null until Initialize has run.
        /// </summary>
        private static Director _director;
        private static Dispatcher _dispatcher;
        private static Provider _provider;
        /// <summary>
        /// Run state set by BeginfullTest and read by every step helper. A later BeginfullTest call
        /// replaces it, and any step queued after that call uses the new values.
        /// </summary>
        private static Prinonia.Common.TestSettings settings;
        private static Prinonia.Common.JobSettings jobSettings;
        private static AViD ID;
        private static AVStatus avstatus;

        public static Director Director
        {
            get { return _director; }
        }
        public static Dispatcher Dispatcher
        {
            get { return _dispatcher; }
        }
        public static Provider Provider
        {
            get { return _provider; }
        }

        /// <summary>
        /// Fills the static fields from each singleton's Instance, then subscribes the Dispatcher
        /// to both the Director and the Provider.
        /// </summary>
        public static void Initialize()
        {

            Setup.ActivateLocalDirector();
            Setup.ActivateLocalDispatcher();
            Setup.ActivateLocalProvider();
            Director.Subscribe(_dispatcher);
            Provider.Subscribe(_dispatcher);

        }

        /// <summary>
        /// Queues only the first command. Each later step is queued from Director_LogEvent when the
        /// one before it ends. When status is null, no step attaches a progress handler.
        /// </summary>
        public static void BeginfullTest(AViD avid, Prinonia.Common.TestSettings testSettings, AVStatus status = null)
        {
            ID = avid;
            avstatus = status;
            settings = testSettings;
            // Every command in the run receives this one JobSettings object, so a change a later
            // step makes to it, such as the context flag, shows through it from then on.
            jobSettings = new Prinonia.Common.JobSettings(testSettings, 1000);
            // Removed first, so a later run keeps a single subscription and queues each step once.
            Director.LogEvent -= Director_LogEvent;
            Director.LogEvent += Director_LogEvent;
            AddAV();            
        }

        /// <summary>
        /// Moves the chain forward. An end, skip or preconditions-not-met event from a known
        /// command queues the next step, so a skipped step does not halt the run. The match is made
        /// on Source.ToString(), which for a command without its own override gives the full type
        /// name. Renaming a command class or moving it to another namespace sends its event to
        /// default, and the chain stops there.
        /// </summary>
        private static void Director_LogEvent(object sender, LogEventArgs logEvent)
        {            
            if (logEvent.EventType == LogEventType.TestEnd || logEvent.EventType == LogEventType.TestSkipped || logEvent.EventType == LogEventType.TestSkippedPreConditionsNotMet)
            {
                // This switch alone fixes the step order, which differs from the order of the
                // helper methods below. For example, when StructureTestReadFileCommand ends, the
                // case "Prinonia.StructureTestReadFileCommand" queues
                // StructureTestFileCheckCommand through StructureTestCheckFiles.
                switch (logEvent.Source.ToString())
	            {
                    case "Prinonia.Common.AddAVCommand":                        
                        // Each case waits 500 ms on the thread that raised the event before it
                        // queues the next step.
                        System.Threading.Thread.Sleep(500);
                        StructureTestReadFiles();
                        
                        break;
                    case "Prinonia.StructureTestReadFileCommand":
                        System.Threading.Thread.Sleep(500);
                        StructureTestCheckFiles();
                        break;
                    case "Prinonia.StructureTestFileCheckCommand":
                        System.Threading.Thread.Sleep(500);
                        CalculateMD5();
                        break;
                    case "Prinonia.Common.StructureTestMD5Command":
                        System.Threading.Thread.Sleep(500);
                        ReadFileIndexTest();                        
                        break;
                    case "Prinonia.Common.ReadFileIndexTestCommand":
                        System.Threading.Thread.Sleep(500);
                        CheckMD5();                        
                        break;
                    case "Prinonia.Common.StructureTestMD5CheckCommand":
                        System.Threading.Thread.Sleep(500);
                        ArchiveIndexTest();
                        break;
                        
                    
                    case "Prinonia.ArchiveIndexTestCommand":
                        System.Threading.Thread.Sleep(500);
                        TestContextDocumentationIndex();
                        break;

                    
                    case "Prinonia.Test.DocumentationIndexTestCommand":
                        System.Threading.Thread.Sleep(500);
                        TestContextDocumentation();
                        break;

                    case "Prinonia.Common.DocumentationTestCommand":
                        System.Threading.Thread.Sleep(500);
                        TestTableIndex();
                        break;

                    
                    case "Prinonia.TableIndexTestCommand":
                        System.Threading.Thread.Sleep(500);
                        RewriteXsd();
                        break;

                    case "Prinonia.StructureTestXsdRewriteCommand":
                        System.Threading.Thread.Sleep(500);
                        RewriteFileIndex();
                        break;

                    case "Prinonia.RewriteFileIndexCommand":
                        System.Threading.Thread.Sleep(500);
                        TableTest();
                        break;

                    case "Prinonia.TableTestCommand":
                        System.Threading.Thread.Sleep(500);
                        PrimaryKeyTest();
                        break;
                    case "Prinonia.PrimaryKeyTestCommand":
                        System.Threading.Thread.Sleep(500);
                        ForeignKeyTest();
                        break;
                    case "Prinonia.ForeignKeyTestCommand":
                        System.Threading.Thread.Sleep(500);
                        ViewTest();
                        break;
                    case "Prinonia.ViewTestCommand":
                        System.Threading.Thread.Sleep(500);
                        FunctionalDescriptionTest();
                        break;
                    case "Prinonia.FunctionalDescriptionTestCommand":
                        System.Threading.Thread.Sleep(500);
                        TestDocIndex();
                        break;
                    case "Prinonia.DocIndexTestCommand":
                        System.Threading.Thread.Sleep(500);
                        TestDocuments();
                        break;
                    case "Prinonia.Common.DocumentTestCommand":
                        System.Threading.Thread.Sleep(500);
                        DocumentRelationTest();
                        break;
                    // DocumentRelationTestCommand's end queues the final step.
                    // DocumentSystemFileTestCommand has no case, so its end reaches default and
                    // nothing further is queued.
                    case "Prinonia.DocumentRelationTestCommand":
                        System.Threading.Thread.Sleep(500);
                        DocumentSystemFileTest();
                        break;
                    default:
                        break;
                }
            }
                  
        }

        

        /// <summary>
        /// Sets or clears Controller's static fields. Each Activate method takes its class's
        /// Instance, and each DeActivate method sets the field to null, after which the matching
        /// property returns null.
        /// </summary>
        public class Setup
        {
            public static void ActivateLocalDirector()
            {
                _director = Director.Instance;
            }
            public static void ActivateLocalDispatcher()
            {
                _dispatcher = Dispatcher.Instance;
            }

            public static void ActivateLocalProvider()
            {
                _provider = Provider.Instance;
            }

            public static void DeActivateLocalDirector()
            {
                _director = null;
            }
            public static void DeActivateLocalDispatcher()
            {
                _dispatcher = null;
            }

            public static void DeActivateLocalProvider()
            {
                _provider = null;
            }
        }

        /// <summary>
        /// First step of the run. Unlike the other helpers, it attaches no status handler and
        /// ignores what AddCommand returns.
        /// </summary>
        private static void AddAV()
        {
            Prinonia.Common.AddAVCommand cmd = new Prinonia.Common.AddAVCommand(ID, jobSettings);
            Director.Instance.AddCommand(cmd);
        }
        private static void StructureTestCheckFiles()
        {
            StructureTestFileCheckCommand cmd = new StructureTestFileCheckCommand(ID, jobSettings);

            // Each helper keeps the object that AddCommand returns rather than the one it built,
            // since the two may differ. The as-cast gives null if AddCommand returns an object of
            // another type.
            cmd = Director.Instance.AddCommand(cmd) as StructureTestFileCheckCommand;
            // The returned command's PropertyChanged is routed to its status entry, here
            // StructureCheckFiles, only when a status holder was given.
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.StructureCheckFiles.CmdEvent;
            }
        }
        private static void StructureTestReadFiles()
        {
            StructureTestReadFileCommand cmd = new StructureTestReadFileCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as StructureTestReadFileCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.StructureReadFiles.CmdEvent;
            }
        }
        private static void ReadFileIndexTest()
        {
            Prinonia.Common.ReadFileIndexTestCommand cmd = new Prinonia.Common.ReadFileIndexTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as Prinonia.Common.ReadFileIndexTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.ReadFileIndex.CmdEvent;
            }
        }
        /// <summary>
        /// Queued once the file check step ends. The MD5 check runs two steps later, after
        /// ReadFileIndexTest.
        /// </summary>
        private static void CalculateMD5()
        {
            Prinonia.Common.StructureTestMD5Command cmd = new Prinonia.Common.StructureTestMD5Command(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as Prinonia.Common.StructureTestMD5Command;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.CalculateMD5.CmdEvent;
            }
        }
        private static void CheckMD5()
        {
            Prinonia.Common.StructureTestMD5CheckCommand cmd = new Prinonia.Common.StructureTestMD5CheckCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as Prinonia.Common.StructureTestMD5CheckCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.CheckMD5.CmdEvent;
            }
        }

        private static void RewriteXsd()
        {
             StructureTestXsdRewriteCommand cmd = new StructureTestXsdRewriteCommand(ID, jobSettings);

             cmd = Director.Instance.AddCommand(cmd) as StructureTestXsdRewriteCommand;
             if (avstatus != null)
             {
                cmd.PropertyChanged += avstatus.RewriteXsd.CmdEvent;
             }
        }

        private static void TestDocIndex()
        {
            DocIndexTestCommand indexTest = new DocIndexTestCommand(ID, jobSettings);

            indexTest = Director.Instance.AddCommand(indexTest) as DocIndexTestCommand;
            if (avstatus != null)
            {
                indexTest.PropertyChanged += avstatus.DocumentIndex.CmdEvent;
            }
            
        }

        private static void TestDocuments()
        {
            // The flag lives on the shared jobSettings, so it is set before the command is built.
            // This replaces the ContextDocumentation value that TestContextDocumentation set
            // earlier in the chain.
            jobSettings.TestSettings.DocumentsOrDocumentationContext = Prinonia.Test.Documents.ContextFlag.Documents;
            Prinonia.Common.DocumentTestCommand cmd = new Common.DocumentTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as Prinonia.Common.DocumentTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.Documents.CmdEvent;
            }
        }

        /// <summary>
        /// Queued after the XSD rewrite ends. Its own end starts TableTest, so the table, key and
        /// view checks run only after the file index has been rewritten.
        /// </summary>
        private static void RewriteFileIndex()
        {
            RewriteFileIndexCommand cmd = new RewriteFileIndexCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as RewriteFileIndexCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.WriteFileIndex.CmdEvent;
            }
        }

        private static void TestContextDocumentationIndex()
        {
            Prinonia.Test.DocumentationIndexTestCommand cmd = new Prinonia.Test.DocumentationIndexTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as Prinonia.Test.DocumentationIndexTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.ContextDocumentationIndex.CmdEvent;
            }
        }

        private static void TestContextDocumentation()
        {
            // Sets the shared flag to ContextDocumentation before DocumentationTestCommand is
            // built. The flag keeps that value until TestDocuments changes it to Documents.
            jobSettings.TestSettings.DocumentsOrDocumentationContext = Prinonia.Test.Documents.ContextFlag.ContextDocumentation;
            Prinonia.Common.DocumentationTestCommand cmd = new Common.DocumentationTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as Prinonia.Common.DocumentationTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.ContextDocumentation.CmdEvent;
            }
        }

        /// <summary>
        /// Queued when DocumentationTestCommand ends, and followed by RewriteXsd.
        /// </summary>
        private static void TestTableIndex()
        {
            TableIndexTestCommand cmd = new TableIndexTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as TableIndexTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.TableIndex.CmdEvent;
            }
        }

        private static void TableTest()
        {
            TableTestCommand cmd = new TableTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as TableTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.Tables.CmdEvent;
            }
        }
        private static void PrimaryKeyTest()
        {
            PrimaryKeyTestCommand cmd = new PrimaryKeyTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as PrimaryKeyTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.PrimaryKeys.CmdEvent;
            }
        }

        private static void ForeignKeyTest()
        {
            ForeignKeyTestCommand cmd = new ForeignKeyTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as ForeignKeyTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.ForeignKeys.CmdEvent;
            }
        }

        private static void ViewTest()
        {
            ViewTestCommand cmd = new ViewTestCommand(ID, jobSettings);
            
            cmd = Director.Instance.AddCommand(cmd) as ViewTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.Views.CmdEvent;
            }
        }

        /// <summary>
        /// Queued when StructureTestMD5CheckCommand ends, and followed by the documentation index
        /// test. Its progress is reported under ArchiveInformation.
        /// </summary>
        private static void ArchiveIndexTest()
        {
            ArchiveIndexTestCommand cmd = new ArchiveIndexTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as ArchiveIndexTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.ArchiveInformation.CmdEvent;
            }
        }

        private static void FunctionalDescriptionTest()
        {
            FunctionalDescriptionTestCommand cmd = new FunctionalDescriptionTestCommand(ID, jobSettings);
            
            cmd = Director.Instance.AddCommand(cmd) as FunctionalDescriptionTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.FunctionalDescriptions.CmdEvent;
            }
        }

        /// <summary>
        /// Queued when DocumentRelationTestCommand ends. It is the final step, and its progress
        /// goes to DocSysFileTest.
        /// </summary>
        private static void DocumentSystemFileTest()
        {
            DocumentSystemFileTestCommand cmd = new DocumentSystemFileTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as DocumentSystemFileTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.DocSysFileTest.CmdEvent;
            }
        }

        private static void DocumentRelationTest()
        {
            DocumentRelationTestCommand cmd = new DocumentRelationTestCommand(ID, jobSettings);

            cmd = Director.Instance.AddCommand(cmd) as DocumentRelationTestCommand;
            if (avstatus != null)
            {
                cmd.PropertyChanged += avstatus.DocRelationTest.CmdEvent;
            }
        }
    }
}
