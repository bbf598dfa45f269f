// Stand-in for the Highlight library's RTF engine (the library is not served): written from
// 006's callers, which load its output into a WPF RichTextBox as DataFormats.Rtf. It writes an
// RTF document with one colour per token kind.
using System.Collections.Generic;
using System.Text;

namespace Highlight.Engines
{
    public interface IEngine
    {
        string Render(IList<KeyValuePair<TokenKind, string>> tokens);
    }

    public class RtfEngine : IEngine
    {
        // Colour table entries 1.. in TokenKind order (Plain uses the default colour 0).
        private static readonly string[] Colours =
        {
            @"\red0\green0\blue255",   // Delimiter
            @"\red163\green21\blue21", // Name
            @"\red255\green0\blue0",   // AttributeName
            @"\red0\green0\blue255",   // AttributeValue
            @"\red0\green128\blue0"    // Comment
        };

        public string Render(IList<KeyValuePair<TokenKind, string>> tokens)
        {
            var rtf = new StringBuilder();
            rtf.Append(@"{\rtf1\ansi\deff0{\fonttbl{\f0\fmodern Courier New;}}{\colortbl ;");
            foreach (var colour in Colours)
                rtf.Append(colour).Append(';');
            rtf.Append(@"}\f0\fs20 ");

            foreach (var token in tokens)
            {
                var colour = (int)token.Key;
                rtf.Append(@"{\cf").Append(colour).Append(' ');
                AppendEscaped(rtf, token.Value);
                rtf.Append('}');
            }

            rtf.Append('}');
            return rtf.ToString();
        }

        private static void AppendEscaped(StringBuilder rtf, string text)
        {
            foreach (var c in text)
            {
                switch (c)
                {
                    case '\\':
                    case '{':
                    case '}':
                        rtf.Append('\\').Append(c);
                        break;
                    case '\r':
                        break;
                    case '\n':
                        rtf.Append(@"\par ");
                        break;
                    case '\t':
                        rtf.Append(@"\tab ");
                        break;
                    default:
                        if (c > 127)
                            rtf.Append(@"\u").Append((int)(short)c).Append('?');
                        else
                            rtf.Append(c);
                        break;
                }
            }
        }
    }
}
