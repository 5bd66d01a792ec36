/*
 * Holds a sentence as an ordered list of tokens plus a cursor position. PoczątekZdania and
 * NastępnyToken are getters that move the cursor, so iteration checks PoczątekZdania first and
 * then loops while NastępnyToken is true. AktualnyToken reads whatever token the cursor points at.
 */
using System;
using System.Collections.Generic;

namespace TaggerLib
{
	public class Sentence
	{
        public Pozycja Pozycja 
        {
            get { return pozycja;  }
            set { pozycja = value; }
        }

        /// <summary>
        /// Null when the cursor is outside the sentence. This includes the time before
        /// PoczątekZdania runs, because the cursor starts unset at Int32.MinValue.
        /// </summary>
        public Token AktualnyToken
        {
            get { return this[pozycja.Value]; }
        }

		private List<Token> słowa = null;
        private Pozycja pozycja = new Pozycja();

		public Sentence()
		{ słowa = new List<Token>(); }

		/// <summary>
		/// Copies the list, so later changes to the caller's list do not affect the sentence.
		/// </summary>
		public Sentence(List<Token> zdanie)
		{ słowa = new List<Token>(zdanie); }

		public Int32 Rozmiar
		{ get { return słowa.Count; } }

		public void DodajToken(Token t)
		{ słowa.Add(t); }

		public void UsuńToken(Int32 index)
		{ słowa.RemoveAt(index); }

		public Token this[Int32 index]
		{
			get
			{
				// An out-of-range index gives null instead of throwing.
				if (index >= słowa.Count || index < 0) return null;
				return słowa[index];
			}
		}

        public Sentence Clone(bool tylkoDisamb)
        {
            Sentence newSent = new Sentence();
            // The clone shares this sentence's Pozycja object, so moving either cursor moves both.
            // The tokens are new, built from Orth and NS. With tylkoDisamb set, only lexemes
            // marked IsDisamb are added.
            newSent.pozycja = this.pozycja;
            for (Int32 i = 0; i < słowa.Count; i++)
            {
                Token newToken = new Token(słowa[i].Orth, słowa[i].NS);
                for (int j = 0; j < słowa[i].IlośćLexemów; j++)
                    if (!tylkoDisamb || słowa[i][j].IsDisamb)
                        newToken.DodajLexem(słowa[i][j]);
                newSent.DodajToken(newToken);
            }
            return newSent;
        }

        public bool PoczątekZdania
        {
            get 
            {
                pozycja.Value = 0;
                return słowa.Count > 0;
            }
        }

        public bool NastępnyToken { 
            get 
            {
                pozycja.Value = pozycja.Value + 1; 
                return słowa.Count > pozycja.Value;
            } 
        }

        public override string ToString()
        {
            String ret = "";
            foreach (Token t in słowa)
            {
                // A space goes before a token that starts with a letter or digit, and other tokens
                // are attached directly. So "Ala", "ma", ",", "kota" gives "Ala ma, kota".
                if (char.IsLetterOrDigit(t.Orth[0]) && ret.Length != 0) ret += " ";
                ret += t.Orth;
            }
            return ret;
        }
        public Token[] ToArray()
        {
            return słowa.ToArray();
        }
        public string ToXml(bool addChunkTag)
        {
            String ret = ""; 
            for (int i = 0; i < this.Rozmiar; i++)
                ret += this.słowa[i].ToXmlString(true);
            return ret;
        }
	}
}
