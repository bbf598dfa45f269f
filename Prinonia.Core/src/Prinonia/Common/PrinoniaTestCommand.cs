/*
 * Drives one test command through three messenger roles, based on the type of the current context.
 * A Director only forwards it. A Dispatcher wires up a data source and a log producer, waits until
 * the command is ready, then uses shouldRun and canRun to decide whether to forward it for
 * execution or log a skip. A Provider loads the log tables into a DataTarget, calls the subclass's
 * execute, copies the OldJob error counters and flushes the target. onFinish undoes the Dispatcher
 * wiring, but only for commands that were forwarded.
 */
using System;
using System.ComponentModel;
using JALMENIA.Remoting;
using Prinonia.Core;
using System.Threading;
using System.Reflection;

using Prinonia.Test;

using log4net;
using log4net.Repository.Hierarchy;

using System.Data;
using System.Data.Common;


namespace Prinonia.Common {
	[Serializable]
	public abstract class PrinoniaTestCommand : PrinoniaCommand {
        /// <summary>
        /// Scalar query that canRun evaluates on the Dispatcher; a result greater than zero blocks
        /// the run. A null or empty query skips the check.
        /// </summary>
        protected string canRunQuery;
        /// <summary>
        /// Subclasses assign this during execute; if it is still null afterwards, ErrorCount and
        /// ErrorLimitExceeded keep their previous values.
        /// </summary>
        protected OldJob OldJob;
        private DispatchStatus _status;
        private DispatcherProxyObject _dispatcher;

        private log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        [global::JALMENIA.Remoting.BroadCastable]
        public int ErrorCount { get; private set; }

        [global::JALMENIA.Remoting.BroadCastable]
        public bool ErrorLimitExceeded { get; private set; }

        [global::JALMENIA.Remoting.BroadCastable]
        public JobSettings Settings { get; protected set; }

        [global::JALMENIA.Remoting.BroadCastable]
        public DispatchStatus Status {
            get { return _status; }
            // Raises the change notification on every assignment, even when the value is
            // unchanged.
            protected set {
                _status = value;
                this.OnPropertyChanged(() => this.Status);
            }
        }

        [global::JALMENIA.Remoting.BroadCastable]
        public DirectorProxyObject Director { get; protected set; }

        [global::JALMENIA.Remoting.BroadCastable]
        public DispatcherProxyObject Dispatcher {
            get {
                return _dispatcher;
            }
            protected set {
                _dispatcher = value;
                this.OnPropertyChanged(() => this.Dispatcher);
            }
        }

        [global::JALMENIA.Remoting.BroadCastable]
        public ProviderProxyObject Provider { get; protected set; }

        /// <summary>
        /// Not serialized, and only assigned in the Dispatcher branch, so onFinish touches these
        /// only under a Dispatcher context.
        /// </summary>
        [NonSerialized]
        private DataSource dataSource;
        [NonSerialized]
        private LogProducer dataLogger;

        /// <summary>
        /// Sealed: subclasses shape behaviour through execute, isReadyForDispatch, shouldRun and
        /// canRun.
        /// </summary>
        protected sealed override void backgroundWorkerDoWork(object sender, DoWorkEventArgs e) {
            MessengerProxy selfProxy = _context.GetProxy();
            if (_context is Director) {
                Director = (selfProxy as DirectorProxyObject);
                if (Log.IsDebugEnabled) { Log.Debug("Forwarding for dispatch " + this); }
                forwardingEnabled = true;
            } else if (_context is Dispatcher) {
                if (Log.IsDebugEnabled) { Log.Debug("Received for dispatch " + this); }
                Dispatcher = (selfProxy as DispatcherProxyObject);
                // The logger and the data source are registered before any decision is made, so
                // both the skip paths and the start path can log through them.
                dataLogger = new LogProducer("logChannel", GetType(), new LogArbiter());
                (_context as Dispatcher).AddMessageHandler(dataLogger);
                DB db = (_context as Dispatcher).GetDB(Target);
                dataSource = new DataSource(db, this.ID);
                (_context as Dispatcher).AddMessageHandler(dataSource);
                // Relays every row change in the data source to the log producer; onFinish removes
                // this subscription.
                dataSource.DataRowChanged += new DataRowChangeEventHandler(dataLogger.DataSourceRowChanged);
                Status = DispatchStatus.Enqueued;
                // Polls every 200 ms with no timeout, so an override that never returns true
                // blocks this worker indefinitely.
                while (!isReadyForDispatch()) {
                    Thread.Sleep(200);
                }
                // shouldRun is checked first, so the canRun query only runs for tests that are
                // needed.
                if (shouldRun()) {
                    if (canRun()) {
                        forwardingEnabled = true;
                        dataLogger.Start(Target);
                        if (Log.IsDebugEnabled) { Log.Debug("forwarding for execution " + this); }
                    } else {
                        // A failed start condition is logged with the flag true, unlike the two
                        // skips below, which pass false.
                        dataLogger.Skip("Startbetingelser ikke opfyldt", true, Target);
                        // With forwarding off, onFinish will not call Finish or remove the
                        // handlers for this command.
                        forwardingEnabled = false;
                        dataSource.Close();
                    }
                } else {
                    // Separates a test switched off in Settings from one that is simply not
                    // needed. Types are matched exactly, so a subclass of a listed type falls
                    // through to the second message. Example: a ForeignKeyTestCommand counts as
                    // switched off when TableTest is inactive or ForeignKeyTest is false.
                    if (GetType() == typeof(DocumentTestCommand) && !Settings.TestSettings.Documents.Active
                        || (GetType() == typeof(DocIndexTestCommand) && !Settings.TestSettings.Documents.Active)
                        || (GetType() == typeof(DocumentationTestCommand) && !Settings.TestSettings.Documentation.Active)
                        || (GetType() == typeof(DocumentationIndexTestCommand) && !Settings.TestSettings.Documentation.Active)
                        || (GetType() == typeof(TableIndexTestCommand) && !Settings.TestSettings.TableTest.Active)
                        || (GetType() == typeof(TableTestCommand) && !Settings.TestSettings.TableTest.Active)
                        || (GetType() == typeof(ViewTestCommand) && !Settings.TestSettings.TableTest.Active)
                        || (GetType() == typeof(ForeignKeyTestCommand) && (!Settings.TestSettings.TableTest.Active
                            || !Settings.TestSettings.TableTest.ForeignKeyTest))
                        || (GetType() == typeof(PrimaryKeyTestCommand) && (!Settings.TestSettings.TableTest.Active
                            || !Settings.TestSettings.TableTest.PrimaryKeyTest))
                        || (GetType() == typeof(FunctionalDescriptionTestCommand) && !Settings.TestSettings.TableTest.Active)
                        || (GetType() == typeof(DocumentSystemFileTestCommand) && (!Settings.TestSettings.TableTest.Active || !Settings.TestSettings.Documents.Active))
                        || (GetType() == typeof(DocumentRelationTestCommand) && (!Settings.TestSettings.TableTest.Active || !Settings.TestSettings.Documents.Active))
                        || (GetType() == typeof(RewriteFileIndexCommand) && !Settings.TestSettings.TableTest.Active)) {
                        dataLogger.Skip("Test slået fra", false, Target);
                    } else { dataLogger.Skip("Test ej nødvendig", false, Target); }
                    forwardingEnabled = false;
                    dataSource.Close();
                }
            } else if (_context is Provider) {
                Provider = (selfProxy as ProviderProxyObject);
                DataTarget targetDB = new DataTarget(Settings.CommitFrequency, ID);
                (_context as Provider).AddMessageHandler(targetDB);
                forwardingEnabled = false;
                Status = DispatchStatus.Executing;
                AVMapping mappings = (_context as Provider).GetMappings(Target);
                // TestLog is loaded with the columns that subclasses write into, and eventTypes is
                // loaded under the name errorTypes.
                targetDB.LoadTable("TestLog", "SELECT mediaNumber, relativePath, [fileName], testCode, errorCode, errorCodePosOrCount, errorText, accumulated, [timeStamp], sessionKey FROM TestLog", true, true);
                targetDB.LoadTable("errorTypes", "SELECT eventTypeId, eventText, severity FROM eventTypes", false, false);
                if (Log.IsDebugEnabled) { Log.Debug("Executing "+this); }
                CommandContext context = new CommandContext(sender as BackgroundWorker, e, targetDB, mappings);
                // The finally block runs even if execute throws: counters are copied and the
                // target is flushed and unregistered before the exception propagates. In that case
                // Status stays Executing, because the Finished assignment is skipped.
                try {
                    execute(context);
                } finally {
                    if (OldJob != null) {
                        ErrorCount = OldJob.ErrorCount;
                        ErrorLimitExceeded = OldJob.ErrorLimitExceeded;
                    }
                    if (Log.IsDebugEnabled) { Log.Debug("Finalizing db write for " + this); }
                    // The flag passed to UpdateAndClose is true only for StructureTestMD5Command.
                    targetDB.UpdateAndClose(this is StructureTestMD5Command);
                    (_context as Provider).RemoveMessageHandler(targetDB);
                }
                Status = DispatchStatus.Finished;
            }
        }

        protected override void onFinish() {
            // Only a forwarded command on the Dispatcher reaches Finish here; skipped commands
            // already closed their data source.
            if (_context is Dispatcher && forwardingEnabled) {
                dataLogger.Finish(Target, ErrorCount, ErrorLimitExceeded);
                (_context as Dispatcher).RemoveMessageHandler(dataLogger);
                (_context as Dispatcher).RemoveMessageHandler(dataSource);
                // Removal with a fresh delegate works because delegates compare equal when their
                // target and method match.
                dataSource.DataRowChanged -= new DataRowChangeEventHandler(dataLogger.DataSourceRowChanged);
                
            }
        }

        /// <summary>
        /// Default does nothing; concrete tests override it to do their work against the provided
        /// context.
        /// </summary>
        protected virtual void execute(CommandContext context) { }

        protected virtual bool isReadyForDispatch() { return true; }

        /// <summary>
        /// Only a Dispatcher context evaluates the query; in any other context the method returns
        /// true. Example: a result of 3 returns false, while 0 or a null result (converted to 0)
        /// returns true.
        /// </summary>
        protected virtual bool canRun() {
            if (_context is Dispatcher) {
                if (!string.IsNullOrEmpty(canRunQuery)) {
                    DB db = (_context as Dispatcher).GetDB(Target);
                    DbConnection connection = db.GetConnection();
                    // A connection is opened and closed on each call rather than being shared with
                    // the data source.
                    connection.Open();
                    if (Log.IsDebugEnabled) { Log.Debug("checking canrun for " + this); }
                    object result = db.ExecuteScalar(canRunQuery, connection, null);
                    connection.Close();
                    if (Convert.ToInt32(result) > 0) { return false; }
                }
            }
            return true;
        }

        protected virtual bool shouldRun() { return true; }

        public PrinoniaTestCommand(Messenger context, PrinoniaTestCommand template) : base(context, template) { }

        public PrinoniaTestCommand(AViD targetAV, JobSettings settings) : base(targetAV) { Settings = settings; }

        /// <summary>
        /// Once the type check passes, the decision goes to the Equals overload that takes a
        /// Command.
        /// </summary>
        public override bool Equals(object obj) {
            if (ReferenceEquals(this, obj))
                return true;
            if (ReferenceEquals(null, obj))
                return false;
            if (!(obj is PrinoniaTestCommand))
                return false;
            return Equals(obj as Command);
        }

        /// <summary>
        /// ReferenceEquals covers both-null, and the object casts keep the null checks from calling
        /// this operator again.
        /// </summary>
        public static bool operator ==(PrinoniaTestCommand a, PrinoniaTestCommand b) {
            if (ReferenceEquals(a, b))
                return true;
            if (((object)a == null) || ((object)b == null))
                return false;
            return a.Equals(b);
        }

        public static bool operator !=(PrinoniaTestCommand a, PrinoniaTestCommand b) {
            return !(a == b);
        }

        /// <summary>
        /// Uses the base hash so that it stays consistent with equality, which is also decided by
        /// the base Command.
        /// </summary>
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
