using System;



namespace Prinonia.ActionBase
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Base of both skip signals below; thrown directly, it is the general failure.
    /// </summary>
    public class PrinoniaException : Exception
    {
        public PrinoniaException()
        {
        }

        public PrinoniaException(string message)
            : base(message)
        {
        }

        public PrinoniaException(string message, Exception inner)
            : base(message, inner)
        {
        }

        // This constructor is needed for serialization.
        protected PrinoniaException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// Derives from PrinoniaException, so a catch for the base type also takes this signal; put
    /// catches for the skip types ahead of it.
    /// </summary>
    public class PrinoniaSkipActionException : PrinoniaException
    {
        public PrinoniaSkipActionException()
        {
        }

        public PrinoniaSkipActionException(string message)
            : base(message)
        {
        }

        public PrinoniaSkipActionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        // This constructor is needed for serialization.
        protected PrinoniaSkipActionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>
    /// A sibling of PrinoniaSkipActionException, not a subtype, so catching one skip type never
    /// catches the other.
    /// </summary>
    public class PrinoniaSkipAllActionException : PrinoniaException
    {
        public PrinoniaSkipAllActionException()
        {
        }

        public PrinoniaSkipAllActionException(string message)
            : base(message)
        {
        }

        public PrinoniaSkipAllActionException(string message, Exception inner)
            : base(message, inner)
        {
        }

        // This constructor is needed for serialization.
        protected PrinoniaSkipAllActionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
