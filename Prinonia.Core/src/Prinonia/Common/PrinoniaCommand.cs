/*
 * Abstract base for remoted commands aimed at one AViD. The AViD constructor keys the command by
 * the target's full ID and keeps the target broadcastable.
 */
using System;
using System.Windows;

using JALMENIA.Remoting;

namespace Prinonia.Common {
    [Serializable]
    public abstract class PrinoniaCommand : Command {
        [BroadCastable]
        public AViD Target { get; protected set; }

        public PrinoniaCommand(Messenger context, PrinoniaCommand template) : base(context, template) { }

        public PrinoniaCommand(AViD targetAV) : base(targetAV.FullID) { 
            Target = targetAV; 
        }
    }
}
