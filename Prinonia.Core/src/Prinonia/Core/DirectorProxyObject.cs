/*
 * Passes a Messenger to the MessengerProxy base constructor and adds no members of its own.
 */
using System.Runtime.Remoting;
using Prinonia.Core;
using JALMENIA.Remoting;

namespace Prinonia.Core
{
    public class DirectorProxyObject : MessengerProxy
    {
        
        public DirectorProxyObject(Messenger realObject)
            : base(realObject)
        {
            
        }
  
    }
}
