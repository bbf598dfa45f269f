/*
 * Provides a publish/subscribe messaging layer over .NET Remoting and a negotiated command
 * lifecycle built on it. A Messenger can be exposed on one shared TCP or HTTP channel and can
 * subscribe to other messengers. Each publisher is wrapped in a serializable MessengerProxy, which
 * hooks the publisher's NewMessage event and re-raises it. Incoming messages pass
 * processIncomingMessage and then raise IncomingMessageProcessed. A Command listens to that event
 * on its context messenger; when a copy of itself arrives from another host, it advances a
 * deploymentStatus state machine under a lock shared by all commands, runs its work on a
 * BackgroundWorker, and raises CommandChanged so listeners can rebroadcast it, while a five-second
 * timer drives re-offers and expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using System.ComponentModel;
using SA.Command;
using Telvevio.Common.Async;
using System.Timers;
using System.Threading;

namespace JALMENIA.Remoting
{
    /// <summary>
    /// A command that several messengers negotiate over. One side offers it (Available), a peer
    /// asks for it (Requested), the offerer picks up to max_targets peers (Issued), and a picked
    /// peer starts the work (Initializing) while the offerer relays. Instances are matched by ID
    /// and runtime type, so a deserialized copy from another host counts as the same command.
    /// </summary>
    [Serializable]
    public abstract class Command : BroadCastUpdater, INotifyPropertyChanged, IEquatable<Command>
    {
        /// <summary>
        /// The template must not be null, because its ID and broadcast properties are copied so
        /// this instance equals the template. With a null context no message subscription is made,
        /// and SubscriptionStatus keeps its default value.
        /// </summary>
        public Command(Messenger context, Command template)
        {
            bw = new BackgroundWorker();
            bw.WorkerSupportsCancellation = true;
            bw.WorkerReportsProgress = true;
            bw.ProgressChanged += new ProgressChangedEventHandler(backgroundWorkerProgressChanged);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorkerCompleted);
            bw.DoWork += new DoWorkEventHandler(backgroundWorkerDoWork);
           
            _context = context;
            if (context != null)
            {
                // This subscription is the only path by which remote copies of the command reach
                // UpdateDeploymentStatus.
                _context.IncomingMessageProcessed += new MessageEventHandler(_context_IncomingMessageProcessed);
                SubscriptionStatus = CommandSubscriptionstatus.ObservableOnly;
            }
            targets = new Dictionary<IBaseMessenger, int>();
            max_targets = 1;
            // System.Timers.Timer repeats by default and raises Elapsed on a pool thread. Once
            // started, it ticks every 5 seconds until stopped, which is why an Available command
            // keeps rebroadcasting itself.
            _timer = new System.Timers.Timer(5000);
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed);
            forwardingEnabled = false;
            this.Paused = false;
            this.deploymentStatus = CommandDeploymentStatus.Unavailable;
            this.ID = template.ID;
            this.updateBroadCastProperties(template);
        }
        
        /// <summary>
        /// Sets only ID, as the argument joined with the runtime type's full name: "Scan" on class
        /// Foo.Bar gives "ScanFoo.Bar". The other fields keep their default values.
        /// </summary>
        protected Command(string ID)
        {
            this.ID = ID + this.GetType();        
        }

        public bool Error { get; private set; }
        
        [NonSerialized]
        private BackgroundWorker bw;
        [NonSerialized]
        private static readonly object lockObject = new object();
        public bool Paused
        {
            get;
            set;
        }

        /// <summary>
        /// Serialized with the command, so the receiving side switches on the sender's status in
        /// UpdateDeploymentStatus.
        /// </summary>
        public CommandDeploymentStatus deploymentStatus
        {
            get;
            private set;
        }
        public string ID
        {
            get;
            private set;
        }

        public CommandSubscriptionstatus SubscriptionStatus
        {
            get;
            private set;
        }
      
        [NonSerialized]
        private  System.Timers.Timer _timer;
            
        [NonSerialized]
        protected bool forwardingEnabled;

        [NonSerialized]
        protected Messenger _context;
        
        [NonSerialized]
        protected int max_targets = 1;

        /// <summary>
        /// Peers this command was issued to, mapped to the progress they reported when they
        /// requested it. The field is serialized, so in the Issued case a requester reads the
        /// offerer's copy to learn whether it was chosen.
        /// </summary>
        private Dictionary<IBaseMessenger, int> targets;

        private int _progress;
        /// <summary>
        /// The setter raises CommandChanged with rebroadcast true and PropertyChanged only when the
        /// value actually changes, so repeated equal reports produce no traffic.
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            protected set
            {
                if (value != _progress)
                {
                    _progress = value;
                    OnCommandChanged(true);
                    this.OnPropertyChanged(() => Progress);
                }
            }
        }
        
        /// <summary>
        /// Adding a handler twice is ignored. A handler whose target object is the context
        /// scheduler marks the command Active, and removing such a handler drops it back to
        /// ObservableOnly.
        /// </summary>
        public event CommandEventHandler CommandChanged
        {
            add
            {
                if (_commandChanged == null || !_commandChanged.GetInvocationList().Contains(value))
                {
                    _commandChanged += value;
                    
                    if(value.Target as BaseCommandScheduler == _context)
                        SubscriptionStatus = CommandSubscriptionstatus.Active;
                }
            }
            remove
            {
                _commandChanged -= value;
                if (value.Target as BaseCommandScheduler == _context)
                    SubscriptionStatus = CommandSubscriptionstatus.ObservableOnly;
            }
        }
        private CommandEventHandler _commandChanged;
         
        /// <summary>
        /// The Rebroadcast flag tells listeners whether to send the command on to peers. It is
        /// false only when a request expires on the timer.
        /// </summary>
        private void OnCommandChanged(bool rebroadcast)
        {
            if (_commandChanged != null)
            {
                var args = new CommandEventArgs();
                args.Rebroadcast = rebroadcast;
                _commandChanged(this, args);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            PropertyChangedHelper.RaisePropertyChanged(propertyExpression, this, PropertyChanged);
        }
        /// <summary>
        /// Progress is mirrored only from hosts already in targets, so a side that offered the
        /// command follows the peers it issued to and ignores the others.
        /// </summary>
        private bool UpdateProgress(MessengerProxy remoteHost, Command incomingCommand)
        {
            if (targets.ContainsKey(remoteHost))
            {
                Progress = incomingCommand.Progress;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The message is acted on only if its payload is a Command equal to this one (same ID and
        /// type) and carries a source. Progress changes raise their own event through the setter; a
        /// status transition raises CommandChanged a second time.
        /// </summary>
        void _context_IncomingMessageProcessed(object sender, MessageEventArgs message)
        {
            var remoteHost = message.Source;
            var incomingCommand = message.Payload as Command;

            if (incomingCommand != null && incomingCommand.Equals(this) && remoteHost != null)
            {
                updateBroadCastProperties(incomingCommand);
                UpdateProgress(remoteHost, incomingCommand);
                if (UpdateDeploymentStatus(remoteHost, incomingCommand))
                    OnCommandChanged(true);
            }
        }
        // The timeout timer is stopped only by a transition, so a message that changes nothing
        // leaves a Requested or Issued command's timeout running.
        private bool UpdateDeploymentStatus(MessengerProxy remoteHost, Command incomingCommand)
        {
            lock(lockObject)
            {
                switch (incomingCommand.deploymentStatus)
                {
                    // A peer reports it is activating: an Unavailable command starts its own work.
                    // The return is false, so no extra CommandChanged is raised here.
                    case CommandDeploymentStatus.Activating:
                        if (this.deploymentStatus == CommandDeploymentStatus.Unavailable)
                        {
                            this.deploymentStatus = CommandDeploymentStatus.Initializing;
                            this.initialize();
                        }
                        return false;

                    // This side holds the offer. It accepts a request when Available, or when
                    // already Issued to a new host with room left. With max_targets 1, a request
                    // from A moves it to Issued with targets {A}; a later request from B fails the
                    // Count < 1 check and is ignored. Restarting the timer gives the issue window
                    // a full 5 seconds from the latest accepted request.
                    case CommandDeploymentStatus.Requested:
                        if (this.deploymentStatus == CommandDeploymentStatus.Available || (this.deploymentStatus == CommandDeploymentStatus.Issued && !targets.ContainsKey(remoteHost) && targets.Count < max_targets))
                        {
                            this.deploymentStatus = CommandDeploymentStatus.Issued;
                            targets.Add(remoteHost, incomingCommand.Progress);
                            this._timer.Stop();
                            this._timer.Start();
                            return true;
                        }
                        return false;

                    // A chosen peer reports it has started, so the offerer stops waiting and moves
                    // to Relaying.
                    case CommandDeploymentStatus.Initializing:
                        if (this.deploymentStatus == CommandDeploymentStatus.Issued)
                        {
                            this._timer.Stop();
                            this.deploymentStatus = CommandDeploymentStatus.Relaying;
                            return true;
                        }
                        return false;

                    // A peer offers the command: an Unavailable one asks for it. Returning true
                    // triggers a rebroadcast carrying the Requested status, and the timer bounds
                    // how long it waits to be issued.
                    case CommandDeploymentStatus.Available:
                        if (this.deploymentStatus == CommandDeploymentStatus.Unavailable)
                        {
                            this.deploymentStatus = CommandDeploymentStatus.Requested;
                            this._timer.Start();
                            return true;
                        }
                        return false;

                    // The dictionary looks keys up through Equals, which for proxies matches on
                    // Uri or UniqueName. That lets this context messenger find the proxy that
                    // represents it in the offerer's targets. Only then does the requester start
                    // work.
                    case CommandDeploymentStatus.Issued:
                        if (this.deploymentStatus == CommandDeploymentStatus.Requested && incomingCommand.targets.ContainsKey(this._context))
                        {
                            this._timer.Stop();
                            this.deploymentStatus = CommandDeploymentStatus.Initializing;
                            this.initialize();
                            return true;
                        }
                        return false;

                    // The peer is dropped whatever this side's status is. finish runs at most once
                    // per expiry and raises CommandChanged itself, so false is returned here.
                    case CommandDeploymentStatus.Expired:
                        if (targets.ContainsKey(remoteHost))
                        {
                            targets.Remove(remoteHost);
                        }
                        if (this.deploymentStatus != CommandDeploymentStatus.Expired)
                        {
                            this._timer.Stop();
                            this.finish();
                        }
                        return false;

                    default:
                        return false;
                }
            }
        }
        /// <summary>
        /// Runs every 5 seconds while the timer is on. Available rebroadcasts the offer. Requested
        /// with no Issued reply gives up as Expired without rebroadcast. Issued with no
        /// Initializing reply returns to Available with targets cleared, so the next tick
        /// re-offers.
        /// </summary>
        void _timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (lockObject)
            {
                if (this.deploymentStatus == CommandDeploymentStatus.Available)
                {
                    OnCommandChanged(true);
                }
                else if (this.deploymentStatus == CommandDeploymentStatus.Requested)
                {
                    this.deploymentStatus = CommandDeploymentStatus.Expired;
                    OnCommandChanged(false);
                }
                else if (this.deploymentStatus == CommandDeploymentStatus.Issued)
                {
                    this.deploymentStatus = CommandDeploymentStatus.Available;
                    targets.Clear();
                    OnCommandChanged(true);
                }
            }
        }
        
        /// <summary>
        /// A paused command keeps its current status and sends nothing; otherwise it offers itself
        /// again.
        /// </summary>
        private void forward()
        {
            if (!Paused)
            {
                this.deploymentStatus = CommandDeploymentStatus.Available;
                this.OnCommandChanged(true);
            }
        }

        /// <summary>
        /// The subclass hook and listeners run before detaching. The command stops listening to its
        /// context and drops its CommandChanged handlers only when no targets remain.
        /// </summary>
        private void finish()
        {
            this.deploymentStatus = CommandDeploymentStatus.Expired;
            this.onFinish();
            this.OnCommandChanged(true);
            if (targets.Count == 0)
            {
                // Removing with a new delegate works because delegates compare equal when target
                // and method match.
                this._context.IncomingMessageProcessed -= new MessageEventHandler(_context_IncomingMessageProcessed);
                this._commandChanged = null;
                this.SubscriptionStatus = CommandSubscriptionstatus.Inactive;
            }
        }
        protected virtual void onFinish()
        {
            //Do noghing
        }

        /// <summary>
        /// Equality needs the same ID and the exact same runtime type; a subclass instance with the
        /// same ID is not equal.
        /// </summary>
        public virtual bool Equals(Command obj)
        {
            if (this.ID == obj.ID && this.GetType() == obj.GetType())
            {
                return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;

            if (this == null || obj == null)
            {
                return false;
            }
            else if (obj is Command){

                return Equals(obj as Command);
            }
            
            return false;
        }

        /// <summary>
        /// A constant hash code keeps hashing consistent with Equals. The cost is that every
        /// instance falls in one bucket and hashed lookups compare items one by one.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }
        /// <summary>
        /// Starts the work only if the worker is idle and reports whether it started. A second
        /// Activating or Issued message while work runs does nothing.
        /// </summary>
        private bool initialize()
        {
            if (!bw.IsBusy)
            {
                bw.RunWorkerAsync();
                return true;
            }
            return false;
        }
        /// <summary>
        /// BackgroundWorker reports an exception thrown in DoWork through e.Error. Completion then
        /// either re-offers the command to peers (forwarding) or ends it locally.
        /// </summary>
        void backgroundWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Error = e.Error != null;
            if (forwardingEnabled)
            {
                forward();
            }
            else
            {
                finish();
            }
        }
        /// <summary>
        /// Percentages passed to ReportProgress inside DoWork become Progress, which rebroadcasts
        /// the command on each change.
        /// </summary>
        private void backgroundWorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Progress = e.ProgressPercentage;
        }
        /// <summary>
        /// Subclasses do their work here on a pool thread. The worker supports ReportProgress and
        /// cancellation.
        /// </summary>
        protected virtual void backgroundWorkerDoWork(object sender, DoWorkEventArgs e)
        { 
            //Do Nothing
        }
    }

    [Serializable]
    public class MessengerProxy : IBaseMessenger, IEquatable<IBaseMessenger>,INotifyPropertyChanged
    {
        Messenger _realObject;

        bool _observableOnly = false;
       
        string _uniqueName = "";
        public string UniqueName
        {
            get { return _uniqueName; }
            private set { 
                _uniqueName = value;
               this.OnPropertyChanged(()=>this.UniqueName);
           }
        }

        Uri _uri;
        
        public Uri Uri
        {
            get { return _uri; }
            private set { 
                _uri = value;
                this.OnPropertyChanged(() => this.Uri);
            }
        }
        
        public bool ObservableOnly
        {
            get { return _observableOnly; }
        }
        
        public string Message
        {
            get { return _message; }
        }

        string _message = "";
        bool _active = true;
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                this.OnPropertyChanged(() => this.Active);
            }
        }
        bool _remoted = false;
        public bool Remoted
        {
            get { return _remoted; }
        }

        bool _error = false;
        public bool Error
        {
            get { return _error; }
        }

        bool _connected = false;
        public bool Connected
        {
            get { return _connected; }
        }

        /// <summary>
        /// For a transparent proxy the Uri comes from the remoting object URI; a local messenger
        /// supplies its own channel-derived Uri. A failure reading UniqueName sets Error and joins
        /// messages as "outer/inner".
        /// </summary>
        public MessengerProxy(Messenger realObject)
        {
            _realObject = realObject;
            _remoted = RemotingServices.IsTransparentProxy(_realObject);
            
            if (_remoted)
            {
                _uri = new Uri(RemotingServices.GetObjectUri(_realObject));
            }
            else
            {
                _uri = _realObject.Uri;
            }
            try
            {
                _uniqueName = _realObject.UniqueName;
            }
            catch (Exception ex)
            {
                _error = true;
                _message = ex.Message;
                if (ex.InnerException != null)
                {
                    _message = _message + "/" + ex.InnerException.Message;
                }
            }
        }

        /// <summary>
        /// Runs on AsyncHelper; a failure is recorded by ConnectionCallBack rather than thrown to
        /// the caller.
        /// </summary>
        public void Subscribe(Uri uri)
        {
            AsyncHelper.RunAsync((Action<Uri>)(_realObject.Subscribe),
               new AsyncHelperCallBack(this.ConnectionCallBack),
               uri);
        }
        public void UnSubscribe(Uri uri)
        {
            AsyncHelper.RunAsync((Action<Uri>)(_realObject.UnSubscribe),
               new AsyncHelperCallBack(this.ConnectionCallBack),
               uri);
        }
        /// <summary>
        /// Both branches call the real object directly and synchronously.
        /// </summary>
        public void Subscribe(IBaseMessenger publisher)
        {
            if (_remoted)
                _realObject.Subscribe(publisher);
            else
                _realObject.Subscribe(publisher);
        }
        /// <summary>
        /// A remoted target is unsubscribed by the publisher's Uri through the asynchronous
        /// overload; a local one by the publisher object itself.
        /// </summary>
        public void UnSubscribe(IBaseMessenger publisher)
        {
            if (_remoted)
                UnSubscribe(publisher.Uri);
            else
                _realObject.UnSubscribe(publisher);
        }
        
        /// <summary>
        /// Connecting and disconnecting run asynchronously, so Connected and UniqueName update some
        /// time after the call returns.
        /// </summary>
        public void Connect()
        {
            AsyncHelper.RunAsync((Action<Messenger>)this.connect,
                new AsyncHelperCallBack(this.ConnectionCallBack), _realObject);
        }

        public void Disconnect()
        {
            AsyncHelper.RunAsync((Action<Messenger>)this.disconnect,
                new AsyncHelperCallBack(this.ConnectionCallBack), _realObject);
        }
        public void Activate()
        { }

        /// <summary>
        /// Only persisted proxies are rebound: by Uri through Activator.GetObject, or else by name
        /// among this process's Instances. In other contexts the deserialized reference is used as
        /// it is.
        /// </summary>
        [System.Runtime.Serialization.OnDeserialized()]
        void OnDeserialized(System.Runtime.Serialization.StreamingContext context)
        {
            if (context.State == System.Runtime.Serialization.StreamingContextStates.Persistence)
            {
               if(Uri!=null)
                {
                    _realObject = (Messenger)Activator.GetObject(typeof(Messenger), Uri.ToString());
                }else if(UniqueName!= null)
                    _realObject = Messenger.Instances.Find((m) => { return m.UniqueName == UniqueName; });
            }
        }
         void update()
        {
            this._uniqueName = _realObject.UniqueName;
        }
        /// <summary>
        /// Hooks the real messenger's NewMessage, so its messages flow through NewMessageHandler to
        /// this proxy's own subscribers.
        /// </summary>
        private void connect(Messenger obj)
        {
            obj.NewMessage += new MessageEventHandler(NewMessageHandler);
            this._uniqueName = obj.UniqueName;
            _connected = true;
        }
        private void disconnect(Messenger obj)
        {
            obj.NewMessage -= new MessageEventHandler(NewMessageHandler);
            this._uniqueName = obj.UniqueName;
            _connected = false;
        }
        /// <summary>
        /// Only failures are recorded; a later success does not clear Error or Message.
        /// </summary>
        private void ConnectionCallBack(AsyncHelperCallBackArgs args)
        {
            if (args.Error != null)
            {
                _error = true;
                _message = args.Error.Message;
            }
        }
        protected virtual void Refresh(Messenger obj)
        { 
            //Do nothing
        }
        protected void SafeMethodInvoke(Delegate d, params object[] args)
        {
            AsyncHelperCallBack callback = new AsyncHelperCallBack(this.ConnectionCallBack);
            AsyncHelper.RunAsync(d, callback, args);
        }
        /// <summary>
        /// The subclass Refresh hook runs first, then subscribers receive the message with this
        /// proxy, not the real messenger, as sender.
        /// </summary>
        protected virtual void NewMessageHandler(object sender, MessageEventArgs message)
        {
            this.Refresh(sender as Messenger);
            if (_newMessage != null)
                this._newMessage(this, message);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            PropertyChangedHelper.RaisePropertyChanged(propertyExpression, this, PropertyChanged);
        }

        private MessageEventHandler _newMessage;
        static readonly object _eventlock = new object();
        /// <summary>
        /// Duplicate handlers are ignored. The lock is static, so event changes on all proxies are
        /// serialized together.
        /// </summary>
        public event MessageEventHandler NewMessage
        {
            add
            {
                lock (_eventlock)
                {
                    if (_newMessage == null || !_newMessage.GetInvocationList().Contains(value))
                        _newMessage += value;
                }
            }
            remove
            {
                lock (_eventlock)
                {
                    _newMessage -= value;
                }
            }
        }

        /// <summary>
        /// Two messengers count as equal when both have the same non-null Uri or the same
        /// UniqueName. This is what lets lists and dictionaries match a fresh proxy with a stored
        /// one.
        /// </summary>
        public virtual bool Equals(IBaseMessenger obj)
        {
            if (this.Uri != null && this.Uri == obj.Uri)
            {
                return true;
            }
            if (this.UniqueName == obj.UniqueName)
            {
                return true;
            }
            return false;
        }
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;

            if (this == null || obj == null)
            {
                return false;
            }
            else if (obj is IBaseMessenger)
            {
                return Equals(obj as IBaseMessenger);
            }

            return false;
        }

        public static bool operator ==(MessengerProxy a, MessengerProxy b)
        {
            if (object.ReferenceEquals(a, b))
                return true;
            if (((object)a == null) || ((object)b == null))
                return false;
            return a.GetType() == b.GetType();
        }
        public static bool operator !=(MessengerProxy a, MessengerProxy b)
        {
            return !(a == b);
        }
        /// <summary>
        /// A constant hash code keeps dictionary lookups consistent with the Uri-or-name Equals, at
        /// the cost of one shared bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }
    }

    /// <summary>
    /// A messenger that raises NewMessage to its subscribers and can be exposed remotely. It keeps
    /// one proxy per publisher it listens to and re-raises their messages as
    /// IncomingMessageProcessed after filtering.
    /// </summary>
    public abstract class Messenger : MarshalByRefObject, IBaseMessenger, IEquatable<IBaseMessenger> , INotifyPropertyChanged
    {
        private static readonly object _padlock = new object();
        private static readonly object _eventlock = new object();
        private bool _remoting;
        private string _uniqueName;

        private static System.Runtime.Remoting.Channels.IChannel _channel = null;
        private static int _remotedObjectCount = 0;

        /// <summary>
        /// Every Messenger created in this process; OnDeserialized in MessengerProxy searches it by
        /// name.
        /// </summary>
        public static List<Messenger> Instances = new List<Messenger>();

        private List<MessengerProxy> publishers = new List<MessengerProxy>();

        protected ProxyFactory _proxyFactory = new ProxyFactory();
       
        private static Dictionary<string, int> _allocatedNames = new Dictionary<string, int>();
        
        /// <summary>
        /// Names are made unique per process by a counter. The first "Node" keeps "Node", the
        /// second becomes "Node_1", and the third "Node_2".
        /// </summary>
        public Messenger(string name)
        {
            if (Messenger._allocatedNames.ContainsKey(name))
            {
                _allocatedNames[name]++;
                _uniqueName = name + "_" + _allocatedNames[name];
            }
            else
            {
                _allocatedNames.Add(name, 0);
                _uniqueName = name;
            }
            Messenger.Instances.Add(this);
        }
        
        ~Messenger()
        {
            Messenger.Instances.Remove(this);
        }
        
        /// <summary>
        /// Derived from the registered channel URLs, so it is null until the object has been
        /// marshalled on a channel.
        /// </summary>
        public Uri Uri
        {
            get { return _getUri(this); }
        }

        public string UniqueName
        {
            get { return _uniqueName; }
        }

        /// <summary>
        /// The channel is shared and created only on the first call in the process; later calls
        /// reuse it, and their port and tcp arguments have no effect. The counter decides when
        /// EndRemoting may close the channel.
        /// </summary>
        public void BeginRemoting(string name, int port, bool tcp)
        {
            CreateChannel(port, tcp);
            RemotingServices.Marshal(this, name);

            _remotedObjectCount++;
            _remoting = true;
        }

        /// <summary>
        /// The shared channel is unregistered only once no marshalled messenger remains.
        /// </summary>
        public void EndRemoting()
        {
            RemotingServices.Disconnect(this);
            _remotedObjectCount--;
            _remoting = false;

            CloseChannel();
        }

        /// <summary>
        /// Sends an empty message so subscribers run their refresh handling.
        /// </summary>
        public void Refresh()
        {
            this.SendMessage(new MessageEventArgs());
        }
        
        /// <summary>
        /// Nothing happens if a proxy with this Uri is already present; otherwise a remote
        /// reference for the Uri is obtained and subscribed through the object overload.
        /// </summary>
        public void Subscribe(Uri uri)
        {
           
            if (publishers.Find((e) => { return e.Uri == uri; }) == null)
            {
               Messenger publisher = (Messenger)Activator.GetObject(typeof(Messenger), uri.ToString());
               Subscribe(publisher as IBaseMessenger);
            }
        }
        /// <summary>
        /// A proxy is used as given, while a Messenger is wrapped by the factory. The Contains
        /// check uses the proxy's Uri-or-name equality, so the same publisher is never added twice.
        /// </summary>
        public void Subscribe(IBaseMessenger publisher)
        {
            MessengerProxy pxy = publisher as MessengerProxy;

            if (publisher is Messenger)
            {
                    pxy = this._proxyFactory.CreateProxy(publisher as Messenger);
            }
            if (!publishers.Contains(pxy))
            {
                this.addProxy(pxy);
            }
            
        }
        public void UnSubscribe(Uri uri)
        {
            MessengerProxy pxy = publishers.Find((e) => { return e.Uri == uri; });
            if (pxy != null)
                removeProxy(pxy);
        }

        public void UnSubscribe(IBaseMessenger publisher)
        {
            MessengerProxy pxy = publishers.Find((e) => { return e.UniqueName == publisher.UniqueName; });
            if (pxy != null)
                removeProxy(pxy);
        }
        /// <summary>
        /// The order matters. The proxy is added before asking the publisher to subscribe back to
        /// this messenger, which makes the link two-way. When the publisher in turn calls Subscribe
        /// here, Contains finds the entry and the mutual calls stop.
        /// </summary>
        private void addProxy(MessengerProxy pxy)
        {
            pxy.Connect();
            publishers.Add(pxy );
            this.processNewSubscription(pxy);
            pxy.NewMessage += new MessageEventHandler(incomingMessageHandler);
            pxy.Subscribe(this);
        }
        /// <summary>
        /// Mirrors addProxy. Removing the entry first means the publisher's reciprocal UnSubscribe
        /// finds nothing here and does not loop back.
        /// </summary>
        private void removeProxy(MessengerProxy pxy)
        {
            pxy.Disconnect();
            publishers.Remove(pxy);
            this.processEndOfSubscription(pxy);
            pxy.NewMessage -= new MessageEventHandler(incomingMessageHandler);
            pxy.UnSubscribe(this);
        }
        /// <summary>
        /// The first channel URL is reduced to its scheme, host and port, plus the last path
        /// segment without its extension. A URL ending in "/Node.rem" therefore yields the same
        /// host with path "/Node".
        /// </summary>
        private static Uri _getUri(MarshalByRefObject obj)
        {
            string[] urls = System.Runtime.Remoting.Channels.ChannelServices.GetUrlsForObject(obj);

            if (urls != null && urls.Length > 0)
            {
                Uri sample = new Uri(urls[0]);
                string objectName = System.IO.Path.GetFileNameWithoutExtension(sample.LocalPath);
                UriBuilder builder = new UriBuilder(sample.Scheme, sample.Host, sample.Port, objectName);
                return builder.Uri;
            }
            return null;
        }
        /// <summary>
        /// One TCP or HTTP channel per process, with binary formatters at full type filter level on
        /// both sides and a 5000 ms connection timeout. A second call leaves the existing channel
        /// unchanged.
        /// </summary>
        private static void CreateChannel(int port, bool tcp)
        {
            if (_channel == null)
            {
                System.Collections.IDictionary props = new System.Collections.Hashtable();
                props["port"] = port;
                props["secure"] = true;
                props["connectionTimeout"] = 5000;
                props["impersonate"] = true;
                props["tokenImpersonationLevel"] = "Impersonation";
                props["typeFilterLevel"] = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider csp = new System.Runtime.Remoting.Channels.BinaryClientFormatterSinkProvider();

                System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider ssp = new System.Runtime.Remoting.Channels.BinaryServerFormatterSinkProvider();
                ssp.TypeFilterLevel = System.Runtime.Serialization.Formatters.TypeFilterLevel.Full;
                if (tcp)
                {
                    System.Runtime.Remoting.Channels.Tcp.TcpChannel chnl =
                        new System.Runtime.Remoting.Channels.Tcp.TcpChannel(props, csp, ssp);
               
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(chnl, false);
                    _channel = chnl;
                }
                else
                {
                    System.Runtime.Remoting.Channels.Http.HttpChannel chnl =
                        new System.Runtime.Remoting.Channels.Http.HttpChannel(props, csp, ssp);
                    System.Runtime.Remoting.Channels.ChannelServices.RegisterChannel(chnl, false);
                    _channel = chnl;
                }
         
            }
        }
        /// <summary>
        /// Called after the counter is decremented, so the last EndRemoting closes the channel and
        /// the next BeginRemoting creates a fresh one.
        /// </summary>
        private static void CloseChannel()
        {    
             if (_remotedObjectCount < 1)
            {
                System.Runtime.Remoting.Channels.ChannelServices.UnregisterChannel(_channel);
                _channel = null;
            }
        }

        #region "Code Snippet for use with async events" 
        private void SubscriberCallBack(AsyncHelperCallBackArgs args)
        {
        }
       
        /// <summary>
        /// The sender here is the MessengerProxy that re-raised the message. Subclasses can drop a
        /// message by returning false from processIncomingMessage.
        /// </summary>
        private void incomingMessageHandler(object sender, MessageEventArgs message)
        {
            if (processIncomingMessage(sender, message) && _incomingMessageProcessed != null)
                _incomingMessageProcessed(sender, message);
        }

        protected virtual void processNewSubscription(MessengerProxy pxy){
           
        }

        protected virtual void processEndOfSubscription(MessengerProxy pxy)
        {

        }

        public  event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> propertyExpression)
        {
            PropertyChangedHelper.RaisePropertyChanged(propertyExpression, this, PropertyChanged);
        }
        
        /// <summary>
        /// The default accepts every message, so each one reaches IncomingMessageProcessed and,
        /// through it, every Command bound to this messenger.
        /// </summary>
        protected virtual bool processIncomingMessage(object sender, MessageEventArgs message)
        {
            return true;
        }
        private MessageEventHandler _newMessage;
        public event MessageEventHandler NewMessage
        {
            add
            {
                lock (_eventlock)
                {
                    if (_newMessage == null || !_newMessage.GetInvocationList().Contains(value))
                        _newMessage += value;
                }
            }
            remove
            {
                lock (_eventlock)
                {
                    _newMessage -= value;
                }
            }
        }

        private MessageEventHandler _incomingMessageProcessed;
        public event MessageEventHandler IncomingMessageProcessed
        {
            add
            {
                lock (_eventlock)
                {

                    if (_incomingMessageProcessed == null || !_incomingMessageProcessed.GetInvocationList().Contains(value))
                            _incomingMessageProcessed += value;
                }
            }
            remove
            {
                lock (_eventlock)
                {
                    _incomingMessageProcessed -= value;
                }
            }
        }
        /// <summary>
        /// Each outgoing message is stamped with a proxy of this messenger as Source. Commands use
        /// that Source as the key in their targets. Delivery runs asynchronously through
        /// AsyncHelper, and nothing is sent when there are no subscribers.
        /// </summary>
        protected void SendMessage(MessageEventArgs message, object target = null)
        {
            if (_newMessage != null)
            {
                message.Source = this._proxyFactory.CreateProxy(this);
                AsyncHelper.FireAsyncEvents(_newMessage, this, message, target, SubscriberCallBack);
            
             }
        }
        /// <summary>
        /// Raises the processed event synchronously with this messenger as sender, letting a
        /// subclass feed its own messages to local commands.
        /// </summary>
        protected void MessageProcessed(MessageEventArgs message, object target = null)
        {
            if (_incomingMessageProcessed != null)
                _incomingMessageProcessed(this, message);
        }
        #endregion

        public MessengerProxy GetProxy()
        {
            return this._proxyFactory.CreateProxy(this);
        }
        #region MarshalByrefObject Overrides
        /// <summary>
        /// Returning null gives the remoted object an unlimited lifetime lease, so the remoting
        /// runtime never disconnects it for an expired lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
        #endregion
        
        #region IEquatable<IBaseMessenger> Members

        /// <summary>
        /// Matches on a shared non-null Uri or on UniqueName, the same rule MessengerProxy uses, so
        /// a messenger and a proxy for it compare equal.
        /// </summary>
        public virtual bool Equals(IBaseMessenger obj)
        {
            if (this.Uri != null && this.Uri == obj.Uri)
            {
                return true;
            }
            if (this.UniqueName == obj.UniqueName)
            {
                return true;
            }
            return false;
        }
        #endregion

        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
                return true;

            if (this == null || obj == null)
            {
                return false;
            }
            else if (obj is IBaseMessenger)
            {
                return Equals(obj as IBaseMessenger);
            }

            return false;
        }


        /// <summary>
        /// Constant so that hashing stays consistent with the Uri-or-name equality above.
        /// </summary>
        public override int GetHashCode()
        {
            return 1;
        }
    }
}
