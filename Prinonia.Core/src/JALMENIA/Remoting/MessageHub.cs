using System;
using System.Linq;
using System.Runtime.Remoting;

namespace JALMENIA.Remoting
{
    public class MessageHub : Messenger
    {
        private CommandMessageHandler _incomingMessage = null;

        //Message hub is a specialized named messenger.
        // It has nothing to do with the public/private properties of a messenger
        public MessageHub(string name) : base(name)
        {
        }
        
        protected override bool processIncomingMessage(object sender, MessageEventArgs message)
        {
            if (message != null && message.Payload is CommandMessageArgs)
            {
                CommandMessageArgs msg = message.Payload as CommandMessageArgs;
                this.OnIncomingMessage(msg);
            }
            // Always false, whether or not a command message was found in the payload.
            return false;
        }

        public bool AddMessageHandler(ICommandMessageBase handler)
        {
            if (_incomingMessage!=null)
            {
                //loop through the registered delegates for incomingMessages for this channel.
                // If we already have a delegate with the same channel name, return false indicating
                // a duplicate.  Only one message handler can be registered per channel.
                foreach (var item in _incomingMessage.GetInvocationList())
                {
                    // Target is the object behind each delegate, so this check only sees handlers
                    // whose method belongs to the ICommandMessageBase itself. A producer-only
                    // handler never joins this list, so its channel is not counted as taken.
                    ICommandMessageBase msg = item.Target as ICommandMessageBase;
                    if (msg!=null && msg.Channel == handler.Channel)
                    {                        
                       return false;
                    }
                }
            }

            // if the handler is a consumer, we want it to know about incoming messages
            if (handler is ICommandMessageConsumer)
            {
                IncomingMessage += (handler as ICommandMessageConsumer).IncomingMessageHandler;
            }

            // if the handler is a producer, we will monitor the new messages it sends so we can 
            // send them along
            if (handler is ICommandMessageProducer)
            {
                (handler as ICommandMessageProducer).NewMessage += PostCommandMessage;
            }

            return true;
        }

        public bool RemoveMessageHandler(ICommandMessageBase handler)
        {
            // Returns false when no consumer is subscribed.
            // if the handler is a producer, we don't need to watch for new messages
            if (handler is ICommandMessageProducer)
            {
                (handler as ICommandMessageProducer).NewMessage -= PostCommandMessage;
            }

            if (_incomingMessage != null)
            {
                // if the handler is a consumer, we don't want incoming messages anymore
                if (handler is ICommandMessageConsumer)
                {
                    IncomingMessage -= (handler as ICommandMessageConsumer).IncomingMessageHandler;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when at least one subscribed consumer's Channel equals the message
        /// channel.
        /// </summary>
        private bool OnIncomingMessage(CommandMessageArgs message)
        {
            // A message whose Message is null is never delivered, even when its channel has a
            // receiver.
            if (_incomingMessage != null && message.Message != null)
            {
                foreach (var item in _incomingMessage.GetInvocationList())
                {
                    ICommandMessageConsumer msg = item.Target as ICommandMessageConsumer;
                    if (msg != null && msg.Channel == message.Channel)
                    {                        
                        // Invokes only the delegate of the consumer on the message's channel.
                        ((CommandMessageHandler)item)(this, message);
                        return true;
                    }

                }                
            }

            return false;
        }


        public event CommandMessageHandler IncomingMessage
        {
            // Skips adding a delegate that is already in the invocation list, so one consumer
            // added twice is still called only once per message.
            add { if (_incomingMessage == null || !_incomingMessage.GetInvocationList().Contains(value)) { _incomingMessage += value; } }
            remove { _incomingMessage -= value; }
        }

        private void PostCommandMessage(object Sender, CommandMessageArgs message)
        {
            MessageEventArgs msg = new MessageEventArgs();
            msg.Payload = message;
            // Wraps the producer's args as the payload, so a hub receiving it unwraps it in
            // processIncomingMessage.
            SendMessage(msg, null);
        }
    }

    public class CommandMessageArgs : EventArgs
    {
        public CommandMessageArgs(string channel, object message)
        {
            Channel = channel;
            Message = message;
        }

        public string Channel { get; private set; }
        public object Message { get; private set; }

    }
}
