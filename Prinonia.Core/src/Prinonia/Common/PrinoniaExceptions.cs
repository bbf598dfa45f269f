/*
 * Defines the program's exception hierarchy: one base type and two skip types derived from it.
 * Each type offers the four usual Exception constructors and adds no state of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Prinonia.Common
{
    /// <summary>
    /// Base of both skip exceptions, so catching PrinoniaException also catches them. Catch the skip
    /// types first when they need separate handling.
    /// </summary>
    public class PrinoniaException : Exception
    {
        public PrinoniaException() { }
        public PrinoniaException(String message) : base(message) { }
        public PrinoniaException(String message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Passes serialized data to the base Exception so derived types can be rebuilt after
        /// serialization.
        /// </summary>
        protected PrinoniaException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Has no members beyond the base type's, so handlers can tell it apart from the other skip
    /// exception only by its type in a catch clause.
    /// </summary>
    public class PrinoniaSkipActionException : PrinoniaException
    {
        public PrinoniaSkipActionException() { }
        public PrinoniaSkipActionException(String message) : base(message) { }
        public PrinoniaSkipActionException(String message, Exception inner) : base(message, inner) { }
        protected PrinoniaSkipActionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    /// <summary>
    /// Like its sibling, it differs only by type, so a handler catching one skip type will not
    /// catch the other.
    /// </summary>
    public class PrinoniaSkipAllActionException : PrinoniaException
    {
        public PrinoniaSkipAllActionException() { }
        public PrinoniaSkipAllActionException(String message) : base(message) { }
        public PrinoniaSkipAllActionException(String message, Exception inner) : base(message, inner) { }
        protected PrinoniaSkipAllActionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
