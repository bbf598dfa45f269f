/*
 * Envelope passed between messengers: Source holds the sender's proxy and Payload the carried
 * object, such as a Command the scheduler inspects.
 */
using System;

namespace JALMENIA.Remoting
{
    public class MessageEventArgs : EventArgs
    {
        private MessengerProxy _source;
        private Object _payload;
        public MessengerProxy Source
        {
            get { return _source; }
            set { _source = value; }
        }
        public Object Payload
        {
            get { return _payload; }
            set { _payload = value; }
        }
    }
}
