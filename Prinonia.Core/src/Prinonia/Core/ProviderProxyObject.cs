/*
 * Passes a Messenger to the MessengerProxy base and adds a public BindingList of AViD values,
 * which raises change notifications for bound views.
 */
using System.ComponentModel;
using System.Runtime.Remoting;
using Prinonia.Core;
using JALMENIA.Remoting;

namespace Prinonia.Core
{
    public class ProviderProxyObject : MessengerProxy
    {
        public BindingList<AViD> LocalAVList = new BindingList<AViD>();

        public ProviderProxyObject(Messenger realObject)
            : base(realObject)
        {

        }

    }
}
