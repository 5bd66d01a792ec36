/*
 * Parses a plain-text token listing into SimpleToken objects with their lexems. A line that starts
 * with a tab belongs to the most recent token, and any other non-blank line opens a new token.
 * Each call to LoadFromFile replaces the previous token list.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LibManufakturzysta.Struct
{
    public class AmorFile
    {
        public List<SimpleToken> tokens;

        public AmorFile()
        { 
            tokens = new List<SimpleToken>();
        }

        public void LoadFromFile(string fileName)
        {
            tokens = new List<SimpleToken>();
            
            StreamReader sr = new StreamReader(fileName);
            SimpleToken lastToken = null;
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                if (line.Trim().Length > 0)
                {
                    if (line[0] == '\t') // lex
                    {
                        line = line.Trim();
                        // Fields are separated by runs of three spaces. "dom      subst" (six
                        // spaces) gives ["dom", "subst"], while four spaces give ["dom", "
                        // subst"], which the Trim calls below clean up. A missing second field
                        // leaves ctag empty.
                        string[] splits = line.Split(new string[] { "   " }, StringSplitOptions.RemoveEmptyEntries);
                        string b = "";
                        string ctag = "";
                        if (splits.Length > 0) b = splits[0].Trim();
                        if (splits.Length > 1) ctag = splits[1].Trim();
                        // Lexem lines that come before the first token have no owner and are
                        // dropped.
                        if (lastToken != null) lastToken.Lexems.Add(new SimpleLexem(b, ctag));
                    }
                    else // tok
                    {
                        if (lastToken != null) tokens.Add(lastToken);
                        lastToken = new SimpleToken(line.Trim());
                    }
                }
            }
            if (lastToken != null) tokens.Add(lastToken);
            sr.Close();
        }


    }
}
