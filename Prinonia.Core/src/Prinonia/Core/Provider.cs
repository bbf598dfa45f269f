/*
 * Keeps a single Provider for the process, created on first use of Instance; every read takes the
 * lock, so concurrent first callers never build two schedulers.
 */
namespace Prinonia.Core
{
    /// <summary>
    /// Runs the commands that the Dispatcher hands on.
    /// </summary>
    public class Provider : PRINONIABaseScheduler
    {
        private static readonly object _padlock = new object();
        private static Provider _instance;

        public static Provider Instance
        {
            get
            {
                lock (_padlock)
                {
                    if (_instance == null)
                        _instance = new Provider();
                    return _instance;
                }
            }
        }

        private Provider() : base("Provider") { }
    }
}
