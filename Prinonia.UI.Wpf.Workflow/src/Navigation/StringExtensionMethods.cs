/*
 * Splits text into lines at CRLF, CR or LF, keeping empty lines unless removeEmptyLines is true;
 * CRLF is listed first so it counts as one break, not two.
 */
namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    using System.Collections.Generic;

    public static class StringExtensionMethods
    {
        public static IEnumerable<string> GetLines(this string str, bool removeEmptyLines = false)
        {
            return str.Split(new[] { "\r\n", "\r", "\n" }, removeEmptyLines ? System.StringSplitOptions.RemoveEmptyEntries : System.StringSplitOptions.None);
        }
    }
}
