/*
 * Models one token of text: its surface string, the lexemes read for it, and which of them are
 * marked as chosen. All lexemes sit in one list. A second list collects those added through
 * DodajLexem with the disamb mark set, and UsuńLexem, Remove and Clear take items out of both
 * lists. A token is written as XML either through XmlSerializer via WriteXml or by hand via
 * ToXmlString. TokenCategory classifies the characters of Orth once and then caches the result.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace TaggerLib
{
    [Serializable]
    [XmlRoot("tok")]
    public class Token: IXmlSerializable, ICollection<Lexem>
    {
        private string orth;
        private int nr;
        private List<Lexem> lexemy = new List<Lexem>();
        /// <summary>
        /// Only the DodajLexem overloads that look at the disamb mark fill this list. Add does not,
        /// so DisambLexem reads only what was registered here, while DisambLexems rescans each
        /// lexeme's flag.
        /// </summary>
        private List<Lexem> lexemyDisamb = new List<Lexem>();
        /// <summary>
        /// Defaults to true, so tokens built without the flag count as NS. The flag affects only
        /// ToXmlString's trailing ns element.
        /// </summary>
        private Boolean ns = true;
        private String befTxt = "";
        /// <summary>
        /// Unknow means the category has not been computed yet; the first read of TokenCategory
        /// replaces it.
        /// </summary>
        private TokenCategories tokenCategory = TokenCategories.Unknow;

        public String BefTxt
        {
            get { return befTxt; }
            set { befTxt = value; }
        }

        public int Nr
        {
            get { return this.nr; }
            set { this.nr = value; }
        }

        public String Orth
        {
            get { return this.orth; }
            set { this.orth = value; }
        }

        public int IlośćLexemów { get { return this.lexemy.Count; } }

        public Boolean NS
        {
            get { return this.ns; }
            set { this.ns = value; }
        }

        /// <summary>
        /// Counts the digits, lower-case letters, other letters and remaining characters of orth,
        /// then takes the first rule that matches. Letters that Char.IsLower rejects, including
        /// caseless ones, count as upper. A null orth throws here.
        /// </summary>
        public TokenCategories TokenCategory
        {
            get
            {
                int low = 0;
                int up = 0;
                int symb = 0;
                int digit = 0;
                // The result is cached, and the Orth setter does not reset it, so a later change
                // to Orth keeps the old category.
                if (this.tokenCategory == TokenCategories.Unknow)
                {
                    for (int i = 0; i < this.orth.Length; i++)
                    {
                        if (Char.IsDigit(orth[i]))
                            digit++;
                        else if (Char.IsLetter(orth[i]))
                        {
                            if (Char.IsLower(orth[i]))
                                low++;
                            else
                                up++;
                        }
                        else
                            symb++;
                    }
                    // Examples: "?!" is Symbols, "123" is Number, "a1" is Mixed because two kinds
                    // occur, "abc" is LowerCase, "ABC" is UpperCase, "Abc" is CamelCase (a single
                    // upper letter at the start), "aBc" is Mixed and "" is Empty.
                    if (symb > 0 && low + up + digit == 0) this.tokenCategory = TokenCategories.Symbols;
                    else if (digit > 0 && low + up + symb == 0) this.tokenCategory = TokenCategories.Number;
                    else if (((low + up > 0) ? 1 : 0) + ((symb > 0) ? 1 : 0) + ((digit > 0) ? 1 : 0) > 1) 
                        this.tokenCategory = TokenCategories.Mixed;
                    else if (low > 0 && up == 0) this.tokenCategory = TokenCategories.LowerCase;
                    else if (up > 0 && low == 0) this.tokenCategory = TokenCategories.UpperCase;
                    else if (up == 1 && low > 0 && Char.IsUpper(this.orth[0])) this.tokenCategory = TokenCategories.CamelCase;
                    else if (up > 0 && low > 0) this.tokenCategory = TokenCategories.Mixed;
                    else this.tokenCategory = TokenCategories.Empty;
                } 
                return this.tokenCategory;
            }
        }

        public Token(string orth, Boolean NS)
        {
            this.orth = orth;
            this.ns = NS;
        }
        
        public Token(string orth)
        {
            this.orth = orth;
        }

        public Token()
        {
            this.orth = "";
        }

        /// <summary>
        /// Adds to the full list only and never to the disamb list.
        /// </summary>
        public void DodajLexem(string baseForm, string tag)
        {
            this.lexemy.Add(new Lexem(baseForm, tag));
        }

        /// <summary>
        /// The same object goes into both lists, so removing it by reference later clears both.
        /// </summary>
        public void DodajLexem(string baseForm, string tag, Boolean isDisamb)
        {
            Lexem lex;
            this.lexemy.Add(lex = new Lexem(baseForm, tag, isDisamb));
            if (isDisamb) this.lexemyDisamb.Add(lex);
        }

        public void DodajLexem(Lexem lexem)
        {
            this.lexemy.Add(lexem);
            if (lexem.IsDisamb) this.lexemyDisamb.Add(lexem);
        }

        /// <summary>
        /// An index out of range throws before either list changes. Removing from lexemyDisamb does
        /// nothing when the lexeme was not registered there. IsReadOnly is not checked here or in
        /// DodajLexem.
        /// </summary>
        public void UsuńLexem(int index)
        {
            Lexem temp = this.lexemy[index];
            this.lexemy.RemoveAt(index);
            this.lexemyDisamb.Remove(temp);
        }

        public Lexem this[int index]
        {
            get { return this.lexemy[index]; }
        }

        /// <summary>
        /// Returns the first lexeme registered as disamb, in order of adding, or null if there is
        /// none.
        /// </summary>
        public Lexem DisambLexem()
        {
            if (this.lexemyDisamb.Count == 0) return null;
            else return this.lexemyDisamb[0];
        }

        /// <summary>
        /// Builds a new list on each call from the current IsDisamb flags, in the order of the full
        /// list.
        /// </summary>
        public List<Lexem> DisambLexems()
        {
            List<Lexem> retlist = new List<Lexem>();
            foreach (Lexem l in lexemy)
            {
                if (l.IsDisamb) retlist.Add(l);
            }
            return retlist;
        }

        /// <summary>
        /// ORs together what each lexeme's Tag yields for the mask, giving the union over all
        /// readings. A token with no lexemes yields Value(0,0).
        /// </summary>
        public Value this[Value maska]
        {
            get
            {
                Value wart = new Value();
                foreach (Lexem lex in this.lexemy)
                {
                    wart |= lex.Tag[maska];
                }
                return wart;
            }
        }

        /// <summary>
        /// Each lexeme is indented on its own line. The ns element goes after the closing tag, and
        /// only when both this token's flag and writeNs are true.
        /// </summary>
        public string ToXmlString(Boolean writeNs)
        {
            String ret = "<tok>\n" + "  <orth>" + this.orth + "</orth>\n";
            foreach (Lexem lex in lexemy) ret += "    " + lex.ToXmlString() + "\n";
            ret += "</tok>\n";

            if (ns && writeNs) ret += "<ns/>\n";
            return ret;
        }

        public override string ToString()
        {
            return this.orth;
        }

        #region IXmlSerializable Members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ReadXml(XmlReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes only the children. Under XmlSerializer the enclosing element, named tok by
            // XmlRoot, comes from the serializer. NS is not written here.
            writer.WriteStartElement("orth");
            // Turns "&amp;" back into "&" first, because WriteString escapes "&" itself and would
            // otherwise write "&amp;amp;".
            writer.WriteString(this.orth.Replace("&amp;", "&"));
            writer.WriteEndElement();
            writer.WriteRaw("\n");
            foreach(Lexem lex in this.lexemy)
            {
                writer.WriteStartElement("lex");
                // The attribute appears only on chosen lexemes; when it is absent, the lexeme is
                // not chosen.
                if (lex.IsDisamb) writer.WriteAttributeString("disamb", "1");
                writer.WriteStartElement("base");
                writer.WriteString(lex.Base.Replace("&amp;", "&"));
                writer.WriteEndElement();
                writer.WriteStartElement("ctag");
                writer.WriteString(lex.Tag.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteRaw("\n");
            }
        }

        #endregion

        #region ICollection<Lexem> Members

        /// <summary>
        /// An item that is already contained is ignored before the read-only check, so adding it
        /// again to a read-only token does not throw. The disamb list is not updated here.
        /// </summary>
        public void Add(Lexem item)
        {
            if (this.lexemy.Contains(item)) return;
            if (this.isReadOnly) throw new Exception("Collection is set to read only.");
            else this.lexemy.Add(item);
        }

        public void Clear()
        {
            if (this.isReadOnly) throw new Exception("Collection is set to read only.");
            this.lexemy.Clear();
            this.lexemyDisamb.Clear();
        }

        public bool Contains(Lexem item)
        {
            return this.lexemy.Contains(item);
        }

        public void CopyTo(Lexem[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public int Count
        {
            get { return this.lexemy.Count; }
        }

        /// <summary>
        /// Guards only Add, Clear and Remove.
        /// </summary>
        private bool isReadOnly = false;
        public bool IsReadOnly
        {
            get { return this.isReadOnly; }
            set { this.isReadOnly = value; }
        }

        /// <summary>
        /// An absent item returns false even on a read-only token. Otherwise the item leaves both
        /// lists.
        /// </summary>
        public bool Remove(Lexem item)
        {
            if (!this.lexemy.Contains(item)) return false;
            if (this.isReadOnly) throw new Exception("Collection is set to read only.");
            this.lexemy.Remove(item);
            this.lexemyDisamb.Remove(item);
            return true;
        }

        #endregion

        #region IEnumerable<Lexem> Members

        public IEnumerator<Lexem> GetEnumerator()
        {
            return this.lexemy.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.lexemy.GetEnumerator();
        }

        #endregion
    }
}
