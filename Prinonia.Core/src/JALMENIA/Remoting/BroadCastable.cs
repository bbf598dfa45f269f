/*
 * Marker for properties that BroadCastUpdater copies; it can be applied once per property and is
 * inherited.
 */
using System;

namespace JALMENIA.Remoting
{
    [ AttributeUsageAttribute( AttributeTargets.Property , 
        AllowMultiple = false ,  Inherited = true )]
    public class BroadCastable :  Attribute 
    {
        public BroadCastable() { }
    }
}
