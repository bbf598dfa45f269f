/*
 * Passes a Messenger to the MessengerProxy base constructor and adds nothing else.
 */
using System.Runtime.Remoting;
using Prinonia.Core;
using JALMENIA.Remoting;

namespace Prinonia.Core
{
    public class DispatcherProxyObject : MessengerProxy
    {
        
        public DispatcherProxyObject(Messenger realObject)
            : base(realObject)
        {

        }

    }
}
