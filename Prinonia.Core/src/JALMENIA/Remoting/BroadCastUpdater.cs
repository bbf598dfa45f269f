/*
 * Copies properties marked BroadCastable from a source object onto the derived instance and
 * reports whether at least one was updated.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using Telvevio.Common.Reflection;


namespace JALMENIA.Remoting
{
    public class BroadCastUpdater
    {
        /// <summary>
        /// Cached per derived type, but the shared property list is computed from whichever source
        /// type is seen first for that type.
        /// </summary>
        Dictionary<Type, PropertyInfo[]> properties = new Dictionary<Type, PropertyInfo[]>();

        protected bool updateBroadCastProperties (Object source)
        {
            Type thisType = this.GetType();
            Type sourceType = source.GetType();

            if (!this.properties.ContainsKey(thisType))
                properties.Add(thisType, ReflectionHelper.GetSharedProperties(sourceType, thisType));

            // The helper's count is reduced to a flag, so one updated property or ten both give
            // true.
            if (ReflectionHelper.UpdateSharedProperties(this, source, properties[thisType], typeof(BroadCastable)) >= 1)
                return true;
            else
                return false;
        }
    }
}
