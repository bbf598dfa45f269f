using System;
using System.Collections;
using System.Collections.Generic;

namespace SQLtool.UC_SQLtool.UC_InfoDialog {

    /// <summary>
    /// Container class needed in order to create typed views
    /// </summary>
    public class InfoDialogList : IEnumerator, IEnumerable {

        /// <summary>
        /// Add an item
        /// </summary>
        /// <param name="label">attribute name</param>
        /// <param name="value">attribute value</param>
        public void Add(String label, String value) {
            KeyValuePair<String, String> pair = new KeyValuePair<String, String>(label, value);
            // Duplicate labels are kept, both in the order they were added.
            data.Add(pair);
            // Adding moves enumeration back before the first item. An Add inside a foreach
            // restarts that loop.
            position = -1;
        }

        /// <summary>
        /// Add an item
        /// </summary>
        /// <param name="row"> attribute pair </param> 
        public void Add(KeyValuePair<String, String> row) {
            data.Add(row);
            position = -1;
        }

        /// <summary>
        /// Defines a method to support a simple iteration over a collection
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator() {
            // The list is its own enumerator. Two loops over it at once share one position, and
            // each call moves that position back before the first item.
            position = -1;
            return this;
        }

        private List<KeyValuePair<String, String>> data = new List<KeyValuePair<String, String>>();
        private Int32 position = -1; //because we always need to call MoveNext() before accessing data

        /// <summary>
        /// Gets the current element in the collection
        /// </summary>
        public object Current {
            get {
                // Reading before MoveNext, or after it returns false, indexes at -1 or Count and
                // throws ArgumentOutOfRangeException.
                return data[position];
            }
        }

        /// <summary>
        /// Advances  the enumerator to the next element of the collection
        /// </summary>
        /// <returns></returns>
        public bool MoveNext() {
            position++;
            // The position keeps rising past Count on every call. Only Reset or Add brings it
            // back.
            return (position < data.Count);
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in collection
        /// </summary>
        public void Reset() {
            position = -1;
        }
    }
}
