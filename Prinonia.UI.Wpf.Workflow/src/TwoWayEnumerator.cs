using System;
using System.Collections;
using System.Collections.Generic;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Two way enumerator over a forward-only source: items are buffered as they are first
    /// reached, so the enumerator can step back over them. It starts before the first element;
    /// past either end Current is the default value and CurrentIndex is -1 or the item count.
    /// </summary>
    public class TwoWayEnumerator<T> : ITwoWayEnumerator<T>
    {
        private readonly IEnumerator<T> source;
        private readonly List<T> buffer = new List<T>();
        private bool sourceEnded;
        private int index = -1;

        public TwoWayEnumerator(IEnumerator<T> source)
        {
            this.source = source ?? throw new ArgumentNullException(nameof(source));
        }

        public T Current => index >= 0 && index < buffer.Count ? buffer[index] : default(T);

        object IEnumerator.Current => Current;

        /// <summary>
        /// 0-based position of Current.
        /// </summary>
        public int CurrentIndex()
        {
            return index;
        }

        public bool MoveNext()
        {
            if (index + 1 < buffer.Count || ReadOne())
            {
                index++;
                return true;
            }

            index = buffer.Count;
            return false;
        }

        public bool MovePrevious()
        {
            if (index > 0)
            {
                index--;
                return true;
            }

            index = -1;
            return false;
        }

        public void MoveLast()
        {
            while (ReadOne())
            {
            }

            index = buffer.Count - 1;
        }

        public void Reset()
        {
            index = -1;
        }

        public void Dispose()
        {
            source.Dispose();
        }

        private bool ReadOne()
        {
            if (sourceEnded || !source.MoveNext())
            {
                sourceEnded = true;
                return false;
            }

            buffer.Add(source.Current);
            return true;
        }
    }
}
