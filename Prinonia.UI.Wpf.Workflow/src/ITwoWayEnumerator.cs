using System.Collections;
using System.Collections.Generic;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// A two way enumerator
    /// </summary>
    public interface ITwoWayEnumerator<out T> : IEnumerator<T>
    {
        /// <summary>
        /// Gets the current index.
        /// </summary>
        /// <returns></returns>
        int CurrentIndex();

        /// <summary>
        /// Moves the last.
        /// </summary>
        void MoveLast();
        /// <summary>
        /// Moves the previous.
        /// </summary>
        /// <returns></returns>
        bool MovePrevious();
    }
}
