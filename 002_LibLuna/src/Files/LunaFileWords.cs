/*
 * Reads a Luna words XML file into a list of tokens with zero-based ids, can rebuild that list
 * from sentences, and writes it back with one-based ids. The constructor scans the content of the
 * words element one node at a time, accepting w or word tags and skipping whitespace. Update
 * replaces the list with the tokens attached to each sentence token, creating placeholder tokens
 * where none is attached. InsertToken adds one token and shifts the ids of the tokens after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;

using Manufakturzysta;
using LibManufakturzysta.Struct;
using LibLuna.Struct;

namespace LibLuna.Files
{
    public class LunaFileWords
    {
        #region Properties

        public List<LunaToken> Tokens
        {
            get { return tokens; }
        }
        private List<LunaToken> tokens = null;
		
		private string filename = null;

        #endregion

        #region Constructors

        public LunaFileWords(string fileName)
        {
			// Kept as an absolute path so the parameterless Save writes back to the same file.
			fileName = Path.GetFullPath(fileName);

            //sprawdzamy czy plik istnieje
            if (!File.Exists(fileName))
            {
                throw new IOException(String.Format("Plik '{0}' nie istnieje", fileName));
            }

            tokens = new List<LunaToken>();

			
			XmlReader xmlr = null;
            try
            {
                xmlr = XmlReader.Create(fileName);

                //przechodzi do pierwszego znacznika <words>
                if (!xmlr.ReadToDescendant("words")) throw new XmlException(String.Format("Niepoprawny format pliku Luna words.\n\nZnacznik <words> nie został odnaleziony"));

                // Moves past the words start tag onto its first child node; each pass of the loop
                // then handles one node.
                xmlr.Read();
                do
                {
					// Whitespace has an empty local name, so it is skipped rather than rejected. The
					// closing words tag ends a list with no words.
					if( xmlr.LocalName == null || xmlr.LocalName.Equals("") ) continue;
					if( xmlr.LocalName.Equals("words") ) break;
				
                    // Any element other than w or word stops loading with an error.
                    if (!xmlr.LocalName.Equals("w") && !xmlr.LocalName.Equals("word"))
                    {
                        throw new XmlException(String.Format("Natrafiono na niepoprawny znacznik <{0}>.\n\nOczekiwano znacznika <word>.", xmlr.LocalName));
                    }

                    // A missing id makes int.Parse throw, while the other attributes simply come
                    // back as null when absent.
                    int id = int.Parse(xmlr.GetAttribute("id")) - 1; //w Luna id liczone są od 1 - a tu od 0
                    string text = xmlr.GetAttribute("word");
                    string lemma = xmlr.GetAttribute("lemma");
                    string pos = xmlr.GetAttribute("POS");
                    string morph = xmlr.GetAttribute("morph");

                    LunaToken token  = new LunaToken(id, text, lemma, pos, morph);

                    tokens.Add(token);

                } while (xmlr.Read() && !xmlr.LocalName.Equals("words"));

                xmlr.Close();
            }
            catch (Exception e)
            {
                if( xmlr != null ) xmlr.Close();
                throw e;
            }
			
			// The filename is stored only after a successful load.
			this.filename = fileName;
        }

        #endregion

        /// <summary>
        /// token.Object must be a LunaToken or null, or the cast throws. An existing token is
        /// reused and takes the sentence token's Id and Text, keeping its lemma, POS and morph. A
        /// token without one gets '-' for all three.
        /// </summary>
        public void Update(List<Sentence> sentences)
        {
            List<LunaToken> ltokens = new List<LunaToken>();
            foreach (Sentence sentence in sentences)
            {
                foreach (Token token in sentence.Tokens)
                {
                    LunaToken tk = (LunaToken)token.Object;

                    if (tk == null)
                    {
                        tk = new LunaToken(token.Id, token.Text, "-", "-", "-");
                    }
                    else
                    {
                        tk.Id = token.Id;
                        tk.Text = token.Text;
                    }


                    ltokens.Add(tk);
                }
            }
            tokens = ltokens;
        }

	
		/// <summary>
		/// Zapisuje zawarosć obiektu LunaFileWords do pliku, za pomocą którego został zainicjalizowany
		/// </summary>
		public void Save()
		{
		    Save( filename );
		}
	
		/// <summary>
		/// Zapisuje zawarosć obiektu LunaFileWords do określnego pliku
		/// </summary>
		public void Save(string filename)
		{
			XmlWriter xmlw = null;
            XmlWriterSettings xmlws = new XmlWriterSettings();
            xmlws.Encoding = Encoding.UTF8;
            xmlws.Indent = true;
            xmlws.CloseOutput = true;
            xmlws.OmitXmlDeclaration = true;
	
			// The previous file is copied to filename.bck before it is overwritten.
			if( File.Exists(filename ) ) File.Copy( filename, filename+".bck", true );
		
            xmlw = XmlWriter.Create(new StreamWriter(filename, false), xmlws);
            xmlw.WriteStartElement("words");

            foreach (LunaToken token in tokens)
            {
                xmlw.WriteStartElement("word");
                xmlw.WriteAttributeString("id", (token.Id + 1).ToString());
                xmlw.WriteAttributeString("word", token.Text);
                xmlw.WriteAttributeString("lemma", token.Lemma);
                xmlw.WriteAttributeString("POS", token.Pos);
                xmlw.WriteAttributeString("morph", token.Morph);
                xmlw.WriteEndElement();
            }

            xmlw.WriteEndElement();
            xmlw.Close();
		}

        /// <summary>
        /// If the index is inside the list, the token is inserted there and every later token's id
        /// goes up by one: inserting at 2 into five tokens gives the new token Id 2 and moves ids
        /// 2..4 to 3..5. Otherwise the token is appended with Id equal to its position.
        /// </summary>
        public void InsertToken(int index, LunaToken token)
        {
            if (index < tokens.Count)
            {
                tokens.Insert(index, token);
                token.Id = index;

                for (int i = index + 1; i < tokens.Count; i++)
                {
                    tokens[i].Id++;
                }
            }
            else
            {
                tokens.Add(token);
                token.Id = tokens.Count - 1;
            }
        }
    }
}
