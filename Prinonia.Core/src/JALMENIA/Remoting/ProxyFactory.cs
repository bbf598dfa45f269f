/*
 * Builds client proxies for messengers from a table mapping a remote type to a proxy type. The
 * lookup falls back to plain MessengerProxy when no mapping exists. One overload wraps a local
 * messenger by its own type. The other reconnects to the remote object at an existing proxy's URI
 * and finds the remote type by looking up that proxy's type in reverse.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALMENIA.Remoting
{
    public class ProxyFactory
    {
        /// <summary>
        /// Uses Dictionary.Add, so mapping the same remote type twice throws ArgumentException.
        /// </summary>
        Dictionary<Type, Type> dic = new Dictionary<Type, Type>();
        public void AddMapping(Type remoteType, Type proxyType)
        {
            dic.Add(remoteType, proxyType);
        }

        public MessengerProxy CreateProxy (MessengerProxy pxy)
        {
            // Activator.GetObject returns a remoting proxy for the object at that URI.
            Messenger rmt = (Messenger)Activator.GetObject(typeof(Messenger), pxy.Uri.ToString());
            // Reverse lookup: the first remote type mapped to this proxy's type, or Messenger when
            // none is mapped.
            return CreateProxy(rmt, dic.FirstOrDefault(m => m.Value == pxy.GetType()).Key ?? typeof(Messenger));
        }
        public MessengerProxy CreateProxy(Messenger realObject)
        {
            return CreateProxy(realObject, realObject.GetType());
        }
        private MessengerProxy CreateProxy(Messenger realObject, Type type = null)
        {
            Type proxyType = typeof(MessengerProxy);

            // An unmapped type yields a plain MessengerProxy around the real object.
            if (dic.ContainsKey(type))
                proxyType = dic[type];
            else
                type = typeof(MessengerProxy); 

            return (MessengerProxy)Activator.CreateInstance(proxyType, new Object[] { realObject });
        }
    }


}
