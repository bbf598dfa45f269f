/*
 * Routes incoming messages and keeps the commands this scheduler currently holds. A message whose
 * payload is a Command is checked against the held list under a static lock. If it is already
 * held, it is marked processed. If it is new and passes canProcess, the factory copies it with
 * this scheduler as context, and the copy is subscribed, stored and announced. When a held command
 * reports Expired, its change handler drops it from the list and unsubscribes. Changes flagged
 * Rebroadcast are sent on as new messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;

namespace JALMENIA.Remoting
{
    public class BaseCommandScheduler : MessageHub
    {
        /// <summary>
        /// Static, so one lock is shared by every scheduler instance; it serialises the
        /// check-then-add of incoming commands.
        /// </summary>
        private static readonly object _commandLock = new Object();
        private CommandFactory _commandFactory = new CommandFactory();

        /// <summary>
        /// Holds the factory-made copies, not the incoming commands, and is also locked on its own
        /// for each read and write.
        /// </summary>
        private List<Command> _commands = new List<Command>();

        public BaseCommandScheduler(String name) : base(name) { }

        /// <summary>
        /// Sealed, so subclasses shape behaviour through canProcess and addCommand instead. It
        /// returns true for every Command payload, even one that canProcess rejects, and false for
        /// a null message or a non-command payload passed to the base.
        /// </summary>
        protected override sealed bool processIncomingMessage(object sender, MessageEventArgs message)
        {
            if (message != null)
            {
                if (message.Payload is Command) 
                {
                    Command command = message.Payload as Command;
                    lock (_commandLock)
                    {
                        bool held;
                        lock (_commands)
                            held = _commands.Contains(command);
                        if (held)
                        {
                            base.MessageProcessed(message);
                            return true;
                        }
                        else if (!held)
                        {
                            // A rejected command is dropped silently and MessageProcessed is not
                            // called for it.
                            if (canProcess(command))
                                addCommand(command, message);
                        }
                        return true;
                    }
                }
                else
                    base.processIncomingMessage(sender, message);
            }
            return false;
        }

        /// <summary>
        /// Only an Expired command is removed and unsubscribed; any other status change is merely
        /// rebroadcast when asked.
        /// </summary>
        protected void CommandChangedHandler(object sender, CommandEventArgs e)
        {
            Command command = sender as Command;
            if (command != null)
            {
                if (command.deploymentStatus == CommandDeploymentStatus.Expired)
                {
                    // This runs under the command's own lock, which the scheduler takes while it
                    // holds _commandLock, so the removal locks only the list.
                    lock (_commands)
                        _commands.Remove(command);
                    command.CommandChanged -= CommandChangedHandler;
                    if (e.Rebroadcast)
                        commandRemoved(command);
                }
            }
            // The rebroadcast wraps the sender itself as payload and leaves Source unset.
            if (e.Rebroadcast )
            {
                MessageEventArgs args = new MessageEventArgs();
                args.Payload = sender;
                base.SendMessage(args, null);
            }
        }
        /// <summary>
        /// When no message is given, one is built with a proxy of this scheduler as Source and the
        /// new command as payload, so MessageProcessed always gets a message.
        /// </summary>
        protected virtual Command addCommand (Command command, MessageEventArgs message=null)
        {
            Command newCommand = _commandFactory.CreateCommand(this, command);
            newCommand.CommandChanged += new CommandEventHandler(CommandChangedHandler);
            lock (_commands)
                _commands.Add(newCommand);
            commandAdded(newCommand);

            if (message == null)
            {
                message = new MessageEventArgs();
                message.Source = _proxyFactory.CreateProxy(this);
                message.Payload = newCommand;
            }
            base.MessageProcessed(message);
            return newCommand;
        }

        protected virtual bool canProcess (Command command)
        {
            if (command.deploymentStatus == CommandDeploymentStatus.Available)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Empty hooks called after a command is stored or, when Rebroadcast is set, removed.
        /// </summary>
        protected virtual void commandAdded(Command command) { }
        protected virtual void commandRemoved(Command command) { }
    }
}
