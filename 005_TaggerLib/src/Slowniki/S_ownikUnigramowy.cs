/*
 * Builds a word-form dictionary from a tagged stream, keeping one token per orth and counting how
 * often each disambiguated lexeme was chosen. The dictionary can be saved to and loaded from a
 * file with BinaryFormatter.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;
using TaggerLib.Readers;
using TaggerLib.Amor;

namespace TaggerLib.Slowniki
{
    public class SłownikUnigramowy
    {
        public SortedDictionary<string, Token> uDict = new SortedDictionary<string,Token>();

        public SłownikUnigramowy()
        { }

        public Token this[string słowo]
        {
            get
            {
                // Unknown words give null.
                if (uDict.ContainsKey(słowo)) return uDict[słowo];
                return null;
            }
        }

        public void Wczytaj(Reader reader)
        {
            Token token;
            while ((token = reader.GetToken()) != null)
            {
                // The first occurrence stores the incoming token object itself and adds 1.0 for
                // each disambiguated lexeme; its other lexemes are kept as they came.
                if (!uDict.ContainsKey(token.Orth))
                {
                    for (int i = 0; i < token.IlośćLexemów; i++)
                        if(token[i].IsDisamb)
                            token[i].Prawdopodobieństwo += 1.0;
                    uDict[token.Orth] = token;
                }
                else
                    for (int i = 0; i < token.IlośćLexemów; i++)
                    {
                        // Later occurrences add only disambiguated lexemes. A lexeme equal by ==
                        // to a stored one adds 1.0 to the stored count; otherwise the new lexeme
                        // is appended with its own count raised by 1.0. An orth read three times
                        // with the same chosen lexeme ends 3.0 above that lexeme's starting value,
                        // a raw count rather than a normalised one.
                        if (!token[i].IsDisamb)
                            continue;
                        bool match = false;
                        for (int j = 0; j < uDict[token.Orth].IlośćLexemów; j++)
                            if (token[i] == uDict[token.Orth][j])
                            {
                                if(token[i].IsDisamb)
                                    uDict[token.Orth][j].Prawdopodobieństwo += 1.0;
                                match = true;
                                break;
                            }
                        if (!match)
                        {
                            if(token[i].IsDisamb)
                                token[i].Prawdopodobieństwo += 1.0;
                            uDict[token.Orth].DodajLexem(token[i]);
                        }
                    }
            }
        }

        public void Wczytaj(String fileName)
        {

        }

        #region serializacja/deserializacja

        public void Serializacja(string nazwaPliku)
        {
			System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            // FileMode.Create replaces any existing file.
            System.IO.Stream stream = new FileStream(nazwaPliku, FileMode.Create, FileAccess.Write, FileShare.None);
            formatter.Serialize(stream, uDict);
            stream.Close();
        }

        public void Deserializacja(string nazwaPliku)
        {
			System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            Stream stream = new FileStream(nazwaPliku, FileMode.Open, FileAccess.Read, FileShare.Read);
            // Replaces the whole dictionary with the file's contents; entries already loaded are
            // not merged.
            uDict = (SortedDictionary<string, Token>)formatter.Deserialize(stream);
            stream.Close();
        }
        #endregion serializacja/deserializacja
    }
}
