using System.Collections.Generic;
using System.IO;

namespace ManufakturzystaBeta.Data.Joskipi
{
    /// <summary>
    /// The tokens the matcher found, read from its tokens file: one token a line, blank lines
    /// skipped.
    /// </summary>
    public class TokensSequence
    {
        public List<string> Tokens = new List<string>();

        public TokensSequence(string tokensFile)
        {
            foreach (string line in File.ReadAllLines(tokensFile))
                if (line.Trim().Length > 0)
                    Tokens.Add(line.Trim());
        }
    }
}
