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
    }
}
