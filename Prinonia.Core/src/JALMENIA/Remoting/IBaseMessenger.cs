/*
 * Contract for a messenger with a unique name and a URI. It subscribes to and unsubscribes from
 * publishers either by their URI or by the publisher object itself, raises NewMessage, and reports
 * property changes.
 */
using System;
using System.ComponentModel;

namespace JALMENIA.Remoting
{
    public interface IBaseMessenger : IEquatable<IBaseMessenger>, INotifyPropertyChanged
    {
        string UniqueName { get;}
        System.Uri Uri { get; }


        void Subscribe(System.Uri uri);
        void UnSubscribe(System.Uri uri);

        void Subscribe(IBaseMessenger publisher);
        void UnSubscribe(IBaseMessenger publisher);

        event MessageEventHandler NewMessage;
    }
}
