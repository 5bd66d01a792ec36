/*
 * Cuts a reader's token stream into sentences, fixed-size pieces or chunks marked by the reader.
 * All three methods share lastToken: the token that ended one unit is kept and becomes the first
 * token of the next call, so no token is lost between calls. Each method returns null once the
 * reader yields nothing and no token is pending.
 */
using System;
using System.Collections.Generic;
using TaggerLib.Readers;

namespace TaggerLib
{
    public class Sentencer
    {
        Reader reader; 
        public string BefTokStr {
            // Works only when the reader is a TaggedTextReader; otherwise the cast throws.
            get { return ((TaggedTextReader)reader).BefTokStr; }
        }
        Token lastToken = null;

        public Sentencer(Reader reader)
        {
            this.reader = reader;
        }

        private bool CzyZnakKońcaZdania(String orth)
        {
            if (orth == "." || orth == "!" || orth == "?") { return true; }
            else { return false; }
        }

        /// <summary>
        /// Decides from the token after the terminator (lastToken) and the text before the
        /// terminator. A following token that starts with a lowercase letter never ends the
        /// sentence, while one that starts with any other letter does. A following non-letter ends
        /// the sentence unless the text before the terminator is ".".
        /// </summary>
        public bool CzyKoniecZdania(String orthPrzedZnakiem) {
            String orth = lastToken.Orth;
            bool wielkaLitera = char.IsLower(orth[0]);
            bool znakAlfanum = char.IsLetter(orth[0]);
            if(!znakAlfanum)
                if(orthPrzedZnakiem != "." ) return true;
                else return false;
            else 
                if(wielkaLitera) return false;
                else return true;
        }

        public Sentence GetSentence(int length)
        {
            List<Token> tokeny = new List<Token>();
            if (lastToken != null) tokeny.Add(lastToken);
            do
            {
                lastToken = reader.GetToken();
                if (lastToken != null)
                {
                    // When the list is full, the token just read is held in lastToken. With length
                    // 3, the stream t1..t6 gives t1 to t3 and then t4 to t6.
                    if (tokeny.Count >= length) break;
                    tokeny.Add(lastToken);
                }
            } while (lastToken != null);
            if (tokeny.Count == 0) { return null; }
            else { return new Sentence(tokeny); }
        }

        public Sentence GetSentence()
        {
            List<Token> tokeny = new List<Token>();
            if (lastToken != null) tokeny.Add(lastToken);
            do
            {
                lastToken = reader.GetToken();
                if (lastToken != null)
                {
                    // The break is decided one token late: the terminator is already in the list,
                    // and the token just read is judged as the start of the next sentence. For
                    // example, "kot", ".", "Pies" ends the sentence after the dot.
                    if ((tokeny.Count > 1) && 
                        CzyZnakKońcaZdania(tokeny[tokeny.Count-1].Orth) &&
                        CzyKoniecZdania(tokeny[tokeny.Count - 2].Orth)) break;
                    tokeny.Add(lastToken);
                }
            } while (lastToken != null);
            if (tokeny.Count == 0) { return null; }
            else { return new Sentence(tokeny); }
        }

        public Sentence GetChunk()
        {
            List<Token> tokeny = new List<Token>();
            if (lastToken != null) tokeny.Add(lastToken);
            do
            {
                lastToken = reader.GetToken();
                // The token read together with isChunkEnd is not added here; it is held in
                // lastToken and opens the next chunk.
                if (lastToken != null && !reader.isChunkEnd)
                    tokeny.Add(lastToken);
            } while (lastToken != null && !reader.isChunkEnd);
            if (tokeny.Count == 0) { return null; }
            else { return new Sentence(tokeny); }
        }
    }
}
