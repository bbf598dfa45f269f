/*
 * Messenger contract that starts remoting under a name on a port, with a choice of TCP or not, and
 * ends it again. It subscribes by URI and type or by Messenger, and raises
 * IncomingMessageProcessed.
 */
using System;



namespace JALMENIA.Remoting
{
    public interface ITwoWayRemotableObject : IBaseMessenger
    {
        void BeginRemoting(string name,int port,bool tcp);
        void EndRemoting();


        void Subscribe(System.Uri uri,System.Type type);
        void Subscribe(Messenger obj);

        void UnSubscribe(System.Uri uri);
        void UnSubscribe(Messenger obj);

        event MessageEventHandler IncomingMessageProcessed;
    }
}
