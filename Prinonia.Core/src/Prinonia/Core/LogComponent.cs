/*
 * Carries test log events between components over message channels. LogProducer raises NewMessage
 * with LogEventArgs, built from rows added to a data table and from explicit Start, Finish and
 * Skip calls. Added rows get their event type from a LogArbiter, which maps testCode and errorCode
 * pairs to Info or Error. Messages for any source start with a fixed text label chosen from the
 * source type's full name. LogConsumer passes each incoming message on to its LogEvent
 * subscribers.
 */
using JALMENIA.Remoting;
using System;
using System.Data;
using System.Linq;
using log4net;

namespace Prinonia.Core
{
    /// <summary>
    /// The channel is set once at construction and cannot change afterwards.
    /// </summary>
    public abstract class PrinoniaLogComponent : ICommandMessageBase
    {        
        public PrinoniaLogComponent(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; private set; }
    }

    public class LogConsumer : PrinoniaLogComponent, ICommandMessageConsumer
    {
        private LogEventHandler _logEvent;
        public LogConsumer(string channel)
            : base(channel)
        {
        }

        /// <summary>
        /// There is no channel check; a message that is not LogEventArgs reaches subscribers as
        /// null through the as cast.
        /// </summary>
        public void IncomingMessageHandler(object sender, CommandMessageArgs args)
        {
            LogEventArgs eventArgs = args.Message as LogEventArgs;
            if (_logEvent != null)
            {
                _logEvent(this, eventArgs);
            }
        }


        public event LogEventHandler LogEvent
        {
            add
            {
                // A delegate already in the invocation list is not added again, so a handler
                // subscribed twice still runs once; Contains compares target and method.
                if (_logEvent == null || !_logEvent.GetInvocationList().Contains(value))
                    _logEvent += value;
            }

            remove
            {
                _logEvent -= value;
            }
        }

    }

    public class LogArbiter
    {
        /// <summary>
        /// Both columns go through Convert.ToInt16, so values outside the Int16 range throw
        /// OverflowException before any comparison.
        /// </summary>
        public LogEventType GetEventType(System.Data.DataRow row)
        {
            int testCode = Convert.ToInt16(row["testCode"]);
            int errorCode = Convert.ToInt16(row["errorCode"]);
            // Exactly these seven pairs give Info; for example testCode 4 with errorCode 19 is
            // Info, while testCode 4 with errorCode 6 falls through to Error.
            if ((testCode == 1 && errorCode == 6) ||
                (testCode == 4 && errorCode == 19) ||
                (testCode == 4 && errorCode == 13) ||
                (testCode == 1 && errorCode == 15) ||
                (testCode == 4 && errorCode == 22) ||
                (testCode == 4 && errorCode == 23) ||
                (testCode == 4 && errorCode == 26))
            {
                return LogEventType.Info;
            }
            return LogEventType.Error;
        }
    }

    public class LogProducer : PrinoniaLogComponent, ICommandMessageProducer
    {
        private ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Reported as Source in every event, and its full name selects the label in GetText.
        /// </summary>
        private Type source;
        private LogArbiter arbiter;

        public LogProducer(string channel, Type source, LogArbiter arbiter)
            : base(channel)
        {
            this.source = source;
            this.arbiter = arbiter;
        }

        /// <summary>
        /// Backing delegate for NewMessage; the same no-duplicate rule as LogConsumer applies.
        /// </summary>
        private CommandMessageHandler _newMessage;
        public event CommandMessageHandler NewMessage
        {
            add
            {
                // Skipping a delegate already present keeps one handler from receiving each
                // message twice.
                if (_newMessage == null || !_newMessage.GetInvocationList().Contains(value))
                    _newMessage += value;
            }

            remove
            {
                _newMessage -= value;
            }
        }

        /// <summary>
        /// Only Add actions produce a message; changed or deleted rows are ignored, and with no
        /// subscribers the arbiter is not called. The row needs testCode, errorCode and errorText
        /// columns.
        /// </summary>
        public void DataSourceRowChanged(object sender, System.Data.DataRowChangeEventArgs e)
        {
            if (_newMessage != null && e.Action == DataRowAction.Add)
            {
                LogEventType eventtype = arbiter.GetEventType(e.Row);

                if (Log.IsDebugEnabled)
                {
                    Log.Debug(e.Row["errorText"].ToString());
                }

                // The errorText column becomes the message text, typed by the arbiter's verdict.
                LogEventArgs eventargs = new LogEventArgs(source, eventtype, e.Row["errorText"].ToString());
                _newMessage(this, new CommandMessageArgs(Channel, eventargs));
            }
        }

        /// <summary>
        /// Sends TestStart with the label and current local time; nothing is sent when there are no
        /// subscribers.
        /// </summary>
        public void Start(AViD ID)
        {
            if (_newMessage != null)
            {
                DateTime dt = DateTime.Now;
                LogEventArgs eventargs = new LogEventArgs(source, LogEventType.TestStart, "Starter " + GetText(source, ID) + dt.ToString());
                _newMessage(this, new CommandMessageArgs(Channel, eventargs));
            }
        }

        /// <summary>
        /// Always sends TestEnd, whose text holds only the label and current local time.
        /// </summary>
        public void Finish(AViD ID, int errors, bool limitexceeded)
        {
            if (_newMessage != null)
            {
                DateTime dt = DateTime.Now;
                LogEventType eventType = LogEventType.TestEnd;

                LogEventArgs eventargs = new LogEventArgs(source, eventType, GetText(source, ID) + " færdig " + dt.ToString());
                _newMessage(this, new CommandMessageArgs(Channel, eventargs));
            }
        }

        /// <summary>
        /// A true error flag sends TestSkippedPreConditionsNotMet, otherwise TestSkipped; the text
        /// contains the given message followed by the time.
        /// </summary>
        public void Skip(string message, bool error, AViD ID)
        {
            if (_newMessage != null)
            {
                DateTime dt = DateTime.Now;
                LogEventType eventType;
                if (error)
                {
                    eventType = LogEventType.TestSkippedPreConditionsNotMet;
                }
                else
                {
                    eventType = LogEventType.TestSkipped;
                }
                LogEventArgs eventargs = new LogEventArgs(source, eventType, GetText(source, ID) + " springes over: " + message + " " + dt.ToString() );
                _newMessage(this, new CommandMessageArgs(Channel, eventargs));
            }
        }

        /// <summary>
        /// Matches on Type.ToString, which is the namespace-qualified name, so a type in another
        /// namespace misses its case. An unknown type leaves buf empty and the result is a single
        /// space.
        /// </summary>
        private string GetText(Type t,AViD ID)
        {
            string buf = "";
            switch (t.ToString())
            {
                case "Prinonia.Common.AddAVCommand":
                    buf = "Initialisering";
                    break;
                case "Prinonia.Common.DocumentTestCommand":
                    buf = "Dokumenttest";
                    break;
                case "Prinonia.TableIndexTestCommand":
                    buf = "TabelIndextest";
                    break;
                case "Prinonia.StructureTestXsdRewriteCommand":
                    buf = "Generering af tabelskemaer";
                    break;
                case "Prinonia.Common.StructureTestMD5Command":
                    buf = "Beregning af MD5-værdier";
                    break;
                case "Prinonia.Common.StructureTestMD5CheckCommand":
                    buf = "Check af filer mod filindex";
                    break;
                case "Prinonia.StructureTestFileCheckCommand":
                     buf = "Test af basal struktur";
                    break;
                case "Prinonia.StructureTestReadFileCommand":
                     buf = "Indlæsning af filer fra disk";
                    break;
                case "Prinonia.Common.ReadFileIndexTestCommand":
                    buf = "Indlæsning af filindex";
                    break;
                case "Prinonia.TableTestCommand":
                    buf = "Indlæsning af tabeller";
                    break;
                case "Prinonia.DocIndexTestCommand":
                    buf = "DokumentIndextest";
                    break;
                case "Prinonia.StructureTestCommand":
                    buf = "Strukturtest";
                    break;
                case "Prinonia.Test.DocumentationIndexTestCommand":
                    buf = "KontekstDokumentationsIndextest";
                    break;
                case "Prinonia.Common.DocumentationTestCommand":
                    buf = "KontekstDokumentationstest";
                    break;
                case "Prinonia.PrimaryKeyTestCommand":
                    buf = "Test af primærnøgler";
                    break;
                case "Prinonia.ForeignKeyTestCommand":
                    buf = "Test af fremmednøgler";
                    break;
                case "Prinonia.ViewTestCommand":
                    buf = "Test af forespørgsler";
                    break;
                case "Prinonia.ArchiveIndexTestCommand":
                    buf = "Test af ArkivIndex";
                    break;
                case "Prinonia.FunctionalDescriptionTestCommand":
                    buf = "Test af Funktionsbeskrivelser"; 
                    break;
                case "Prinonia.DocumentSystemFileTestCommand":
                    buf = "Test af Dokument/Sag relationer";
                    break;
                case "Prinonia.DocumentRelationTestCommand":
                     buf = "Test af Dokumentreferencer";
                    break;
             }

             // The trailing space separates the label from the text that Start, Finish and Skip
             // append.
             return buf + " "; 

        }
    }

    /// <summary>
    /// All three properties have private setters, so an instance cannot change after construction.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        public LogEventArgs(Type source, LogEventType eventType, string eventMessage)
        {
            EventType = eventType;
            EventMessage = eventMessage;
            Source = source;
        }

        public LogEventType EventType { get; private set; }
        public Type Source { get; private set; }
        public string EventMessage { get; private set; }
    }
}
