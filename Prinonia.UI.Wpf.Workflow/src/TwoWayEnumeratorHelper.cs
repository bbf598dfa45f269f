/*
 * Extension method that wraps any sequence's enumerator in a TwoWayEnumerator, rejecting a null
 * source before enumeration starts.
 */
using System;
using System.Collections.Generic;

namespace Prinonia.UI.Wpf.Workflow
{
    public static class TwoWayEnumeratorHelper
    {
        public static ITwoWayEnumerator<T> GetTwoWayEnumerator<T>(this IEnumerable<T> source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            return new TwoWayEnumerator<T>(source.GetEnumerator());
        }
    }
}
