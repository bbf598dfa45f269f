/*
 * Copies a command through its runtime type's constructor taking a context and the original;
 * without that constructor, Activator throws.
 */
using System;

namespace JALMENIA.Remoting
{
    public class CommandFactory
    {
        public Command CreateCommand(IBaseMessenger context, Command command)
        {
            return (Command)Activator.CreateInstance(command.GetType(), new Object[] { context, command });
        }
    }
}
