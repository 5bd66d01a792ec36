using System.IO;
using System.Text.RegularExpressions;

namespace TaggerLib.Readers
{
    /// <summary>
    /// Reads tokens of the tagged text format (&lt;tok&gt;, &lt;orth&gt;, &lt;lex disamb="1"&gt;&lt;base&gt;&lt;ctag&gt;)
    /// from a stream. The text between two tokens is kept as it is in the next token's BefTxt.
    /// </summary>
    public class TaggedTextReader : Reader
    {
        public StreamReader stream;
        private string befTokStr = "";
        private string pending = null;

        /// <summary>
        /// The text read before the last token returned, or after the last token once the input ends.
        /// </summary>
        public string BefTokStr
        {
            get { return befTokStr; }
        }

        public TaggedTextReader(StreamReader stream)
        {
            this.stream = stream;
        }

        private string ReadUntil(string end)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int c;
            while ((c = stream.Read()) != -1)
            {
                sb.Append((char)c);
                if (sb.Length >= end.Length && sb[sb.Length - 1] == end[end.Length - 1] &&
                    sb.ToString(sb.Length - end.Length, end.Length) == end) break;
            }
            return sb.ToString();
        }

        public override Token GetToken()
        {
            if (pending == null) pending = ReadUntil("<tok>");
            befTokStr = pending;
            if (!pending.EndsWith("<tok>")) return null;
            befTokStr = pending.Substring(0, pending.Length - 5);
            isChunkEnd = befTokStr.Contains("</chunk>");

            string tok = ReadUntil("</tok>");
            Token token = new Token(Regex.Match(tok, "<orth>(.*?)</orth>", RegexOptions.Singleline).Groups[1].Value);
            token.BefTxt = befTokStr;
            token.Nr = nr++;
            foreach (Match lex in Regex.Matches(tok, "<lex([^>]*)>(.*?)</lex>", RegexOptions.Singleline))
            {
                string b = Regex.Match(lex.Groups[2].Value, "<base>(.*?)</base>", RegexOptions.Singleline).Groups[1].Value;
                string ctag = Regex.Match(lex.Groups[2].Value, "<ctag>(.*?)</ctag>", RegexOptions.Singleline).Groups[1].Value;
                token.DodajLexem(b, ctag, Regex.IsMatch(lex.Groups[1].Value, "disamb=\"1\""));
            }
            pending = ReadUntil("<tok>");
            token.NS = pending.Contains("<ns/>");
            return token;
        }
    }
}
