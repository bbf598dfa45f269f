using JALMENIA.Remoting;

namespace Prinonia.Core
{
    /// <summary>
    /// Takes the commands of an AV test and hands them on to the Dispatcher, and passes the test
    /// log that comes back on "logChannel" to its LogEvent.
    /// </summary>
    public class Director : PRINONIABaseScheduler
    {
        private static readonly object _padlock = new object();
        private static Director _instance;
        private readonly LogConsumer _logConsumer = new LogConsumer("logChannel");

        public static Director Instance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                        _instance = new Director();
                    return _instance;
                }
            }
        }

        private Director() : base("Director")
        {
            AddMessageHandler(_logConsumer);
        }

        public event LogEventHandler LogEvent
        {
            add { _logConsumer.LogEvent += value; }
            remove { _logConsumer.LogEvent -= value; }
        }

        /// <summary>
        /// Starts the command here; the returned copy is the one that runs and reports progress.
        /// </summary>
        public Command AddCommand(Command command)
        {
            var message = new MessageEventArgs { Source = GetProxy(), Payload = command };
            return addCommand(command, message);
        }
    }
}
