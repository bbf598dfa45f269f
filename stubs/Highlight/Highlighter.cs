// Stand-in for the Highlight library's Highlighter (the library is not served): written from
// 006's callers, new Highlighter(new RtfEngine()).Highlight("XML", text). It splits the text
// into coloured tokens for the named definition ("XML") and lets the engine render them.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Highlight.Engines;

namespace Highlight
{
    /// <summary>Kind of a piece of highlighted text; the engine picks a colour per kind.</summary>
    public enum TokenKind
    {
        Plain,
        Delimiter,
        Name,
        AttributeName,
        AttributeValue,
        Comment
    }

    public class Highlighter
    {
        private static readonly Regex XmlTokens = new Regex(
            @"(?<Comment><!--.*?-->)|(?<Delimiter><\?|\?>|</?|/?>)|(?<AttributeValue>""[^""]*""|'[^']*')|(?<Name>[\w:.\-]+)",
            RegexOptions.Singleline | RegexOptions.Compiled);

        private readonly IEngine engine;

        public Highlighter(IEngine engine)
        {
            this.engine = engine ?? throw new ArgumentNullException(nameof(engine));
        }

        /// <summary>Highlights input by the named definition; an unknown name renders it plain.</summary>
        public string Highlight(string definitionName, string input)
        {
            if (input == null)
                throw new ArgumentNullException(nameof(input));

            List<KeyValuePair<TokenKind, string>> tokens;
            switch ((definitionName ?? "").ToUpperInvariant())
            {
                case "XML":
                    tokens = TokenizeXml(input);
                    break;
                default:
                    tokens = new List<KeyValuePair<TokenKind, string>> { new KeyValuePair<TokenKind, string>(TokenKind.Plain, input) };
                    break;
            }

            return engine.Render(tokens);
        }

        private static List<KeyValuePair<TokenKind, string>> TokenizeXml(string input)
        {
            var tokens = new List<KeyValuePair<TokenKind, string>>();
            var pos = 0;
            // Markup is only coloured inside <...>; the text between tags stays plain.
            foreach (Match tag in Regex.Matches(input, @"<!--.*?-->|<[^>]*>", RegexOptions.Singleline))
            {
                Add(tokens, TokenKind.Plain, input.Substring(pos, tag.Index - pos));
                if (tag.Value.StartsWith("<!--"))
                {
                    Add(tokens, TokenKind.Comment, tag.Value);
                }
                else
                {
                    var afterName = false;
                    var inner = 0;
                    foreach (Match m in XmlTokens.Matches(tag.Value))
                    {
                        Add(tokens, TokenKind.Plain, tag.Value.Substring(inner, m.Index - inner));
                        var kind = m.Groups["Delimiter"].Success ? TokenKind.Delimiter
                            : m.Groups["AttributeValue"].Success ? TokenKind.AttributeValue
                            : m.Groups["Comment"].Success ? TokenKind.Comment
                            : afterName ? TokenKind.AttributeName : TokenKind.Name;
                        if (kind == TokenKind.Name)
                            afterName = true;
                        Add(tokens, kind, m.Value);
                        inner = m.Index + m.Length;
                    }
                    Add(tokens, TokenKind.Plain, tag.Value.Substring(inner));
                }
                pos = tag.Index + tag.Length;
            }
            Add(tokens, TokenKind.Plain, input.Substring(pos));
            return tokens;
        }

        private static void Add(List<KeyValuePair<TokenKind, string>> tokens, TokenKind kind, string text)
        {
            if (text.Length > 0)
                tokens.Add(new KeyValuePair<TokenKind, string>(kind, text));
        }
    }
}
