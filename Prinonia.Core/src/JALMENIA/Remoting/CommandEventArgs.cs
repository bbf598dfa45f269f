/*
 * Change notice for a command; Rebroadcast tells the scheduler whether to resend it.
 */
using System;

namespace JALMENIA.Remoting
{
    public class CommandEventArgs : EventArgs
    {
        public bool Rebroadcast { get; set; }
    }
}
