using System.Collections.Generic;
using System.Linq;

namespace Telvevio.Common.ExtensionMethods
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The items joined with separator, for example "a, b, c". With quoted each item is put in
        /// single quotes; a null item is written as nullText.
        /// </summary>
        public static string SmartToString<T>(this IEnumerable<T> list, string separator = ", ", bool quoted = false, string nullText = "")
        {
            return string.Join(separator, list.Select(item =>
            {
                string text = item == null ? nullText : item.ToString();
                return quoted ? "'" + text + "'" : text;
            }));
        }
    }
}
