using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

namespace Prinonia.Utilities.ODT
{
    /// <summary>
    /// Holds the paragraph texts of one template section and the {…} placeholders found in them at
    /// construction.
    /// </summary>
    public class Template
    {
        private IEnumerable<String> replacements { get; }
        public StringCollection Texts { get; }
        private readonly ILookup<String, String> ReplacementLookup;

        public Template(string[] texts)
        {
            Texts = new StringCollection();
            Texts.AddRange(texts);

            // Placeholders are found once, here, so later Replace calls check against the original
            // set even after the text has been replaced.
            replacements = FindPlaceholders();
            ReplacementLookup = replacements.ToLookup(item => item);
        }

        private IEnumerable<String> FindPlaceholders()
        {
            // The lazy .*? stops at the first closing brace, so "{a}{b}" yields "{a}" and "{b}"
            // rather than a single match.
            var _placeholderRegex = new Regex(@"\{.*?\}", RegexOptions.Compiled);

            foreach (var Text in Texts)
            {
                foreach (var match in _placeholderRegex.Matches(Text))
                {
                    yield return match.ToString();
                }
            }
        }

        /// <summary>
        /// Throws when the placeholder did not appear in the original texts; otherwise replaces
        /// every occurrence in every text.
        /// </summary>
        public void Replace(String placeholder, String desiredText)
        {
            if (!ReplacementLookup.Contains(placeholder))
            {
                throw new ReplacementHolderNotFoundException(placeholder);
            }

            for (var i = 0; i < Texts.Count; i++)
            {
                Texts[i] = Texts[i].Replace(placeholder, desiredText);
            }
        }

        /// <summary>
        /// The texts are joined with no separator, so any spacing between them must be part of the
        /// texts themselves.
        /// </summary>
        public override string ToString()
        {
            string[] items = new string[Texts.Count];
            Texts.CopyTo(items, 0);
            return String.Concat(items);
        }
    }
}
