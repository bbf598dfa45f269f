/*
 * Proxy type for BaseCommandScheduler; both overrides only defer to MessengerProxy, leaving a
 * place for scheduler-specific handling.
 */
namespace JALMENIA.Remoting
{
    public class BaseCommandSchedulerProxy : MessengerProxy
    {
        public BaseCommandSchedulerProxy(BaseCommandScheduler realObject) : base(realObject) { }

        protected override void NewMessageHandler(object sender, MessageEventArgs message)
        {
            base.NewMessageHandler(sender, message);
        }

        protected override void Refresh(Messenger pxy)
        {
            base.Refresh(pxy);
        }
    }
}
