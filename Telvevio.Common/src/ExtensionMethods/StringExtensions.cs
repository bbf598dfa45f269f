using System;
using System.Text.RegularExpressions;

namespace Telvevio.Common.ExtensionMethods
{
    public static class StringExtensions
    {
        /// <summary>
        /// Gibt den Namen ohne umschließende doppelte Anführungszeichen zurück
        /// </summary>
        /// <param name="value">
        /// Ein Name, wie er in SQL steht, z. B. "Feld" oder Feld
        /// </param>
        public static string GetUnquotedString(this string value)
        {
            // Only a name enclosed in double quotes is changed; inside it a doubled quote stands
            // for one, as in SQL, so "a""b" gives a"b.
            if (value != null && value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                return value.Substring(1, value.Length - 2).Replace("\"\"", "\"");
            return value;
        }

        /// <summary>
        /// Replaces each {Name} in format by the value of source's property Name, for example
        /// "LIMIT {Limit}".FormatWith(new { Limit = 10 }) gives "LIMIT 10".
        /// </summary>
        public static string FormatWith(this string format, object source)
        {
            return Regex.Replace(format, @"\{(\w+)\}", m =>
            {
                var property = source.GetType().GetProperty(m.Groups[1].Value);
                if (property == null)
                    return m.Value;
                return Convert.ToString(property.GetValue(source, null));
            });
        }

        /// <summary>
        /// The first folder of a relative path, for example "AVID.SA.18005.1" for
        /// "AVID.SA.18005.1\Tables\table1".
        /// </summary>
        public static string GetRootFolder(this string path)
        {
            return path.TrimStart('\\', '/').Split('\\', '/')[0];
        }
    }
}
