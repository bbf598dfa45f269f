/*
 * Extends the command scheduler to register proxy types for three remote types, keep a local AV
 * mapping list with one entry per full ID, and mirror added or removed test commands into a
 * bindable list. The mirroring happens in sealed overrides of the base add and remove hooks, under
 * a lock on that list. A proxy class wraps the scheduler. An abstract data component handles
 * incoming messages in subclasses and publishes outgoing ones through an event tagged with its
 * channel.
 */
using JALMENIA.Remoting;
using Prinonia;
using System;
using System.Collections.Generic;
using Prinonia.Common;
using System.ComponentModel;

namespace Prinonia.Core
{
    public class PRINONIABaseScheduler : BaseCommandScheduler
    {
        public BindingList<Prinonia.Common.PrinoniaTestCommand> TestCommands
            = new BindingList<PrinoniaTestCommand>();

        public DB TestDb { get; private set; }
        public DB AvDb { get; private set; }

        /// <summary>
        /// Represents the list of local mappings (requested by director)
        /// </summary>
        List<AVMapping> localMappings = new List<AVMapping>();

        public PRINONIABaseScheduler(string name)
            : base(name)
        {
            _proxyFactory.AddMapping(typeof(Director), typeof(DirectorProxyObject));
            _proxyFactory.AddMapping(typeof(Dispatcher), typeof(DispatcherProxyObject));
            _proxyFactory.AddMapping(typeof(Provider), typeof(ProviderProxyObject));
        }
         /// <summary>
         /// Will add the mapping locally.
         /// </summary>
         /// <param name="AVID">The AViD to map</param>
         /// <param name="whiteList">The url's to look for</param>
        public virtual void AddAv(AViD AVID, List<string> whiteList )
        {
            // When CreateMapping returns null nothing changes, so any existing mapping for this ID
            // stays.
            AVMapping mapping = AVMapping.CreateMapping(AVID, whiteList);
            if (mapping != null)
            {
                // Dropping every entry with the same FullID first means a repeat add replaces the
                // mapping instead of duplicating it.
                localMappings.RemoveAll(m => m.AVID.FullID == AVID.FullID);
                localMappings.Add(mapping);
            }
        }

        public bool IsMapped(AViD AVID)
        {
            // Matches on FullID, not reference, so a different AViD object with the same full ID
            // counts as mapped.
            return localMappings.Find(m => m.AVID.FullID == AVID.FullID)
                != null;
        }

        public AVMapping GetMappings(AViD AVID)
        {
            // Returns the first match, or null when the ID has no mapping.
            return localMappings.Find(m => m.AVID.FullID == AVID.FullID);
        }
        protected sealed override void commandAdded( Command command )
        {
            // Commands of any other type are ignored, and the `is` test is already false for null.
            if (command != null && command is PrinoniaTestCommand)
            {
                // BindingList raises its change events inside this lock.
                lock (TestCommands)
                    TestCommands.Add(command as PrinoniaTestCommand);
            }
        }

        protected sealed override void commandRemoved( Command command )
        {
            if (command != null && command is PrinoniaTestCommand)
            {
                // Remove returns without change when the command isn't in the list.
                lock (TestCommands)
                    TestCommands.Remove(command as PrinoniaTestCommand);
            }
        }
    }

    public class PrinoniaBaseSchedulerProxy : BaseCommandSchedulerProxy
    {
        public PrinoniaBaseSchedulerProxy(PRINONIABaseScheduler realObject)
            : base(realObject)
        { }
    }

    public abstract class PrinoniaDataComponent : ICommandMessageConsumer, ICommandMessageProducer
    {
        protected System.Data.DataSet _ds = new System.Data.DataSet();

        public PrinoniaDataComponent(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; private set; }

        #region ICommandMessageConsumer Members

        public abstract void IncomingMessageHandler(object sender, CommandMessageArgs args);

        #endregion

        #region ICommandMessageProducer Members

        public event CommandMessageHandler NewMessage;

        protected void sendNewMessage(object message)
        {
            // With no subscribers the message is dropped.
            if (NewMessage != null)
            {
                CommandMessageArgs cmArgs = new CommandMessageArgs(Channel, message);
                NewMessage(this, cmArgs);
            }
        }

        #endregion

    }
}
