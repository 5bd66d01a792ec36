/*
 * Models one token as its orth text plus candidate lexems, some of which may be marked as disamb.
 * It renders itself to XML in two ways: ToXmlString builds a raw string by concatenation and
 * inserts orth and lexem text unescaped, while WriteXml goes through an XmlWriter, which escapes
 * text. Under XmlSerializer the XmlRoot attribute names the outer tok element, and WriteXml
 * supplies only its orth and lex children.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml;

namespace LibManufakturzysta.Struct
{
    [XmlRoot("tok")]
    public class SimpleToken : IXmlSerializable
    {
        private string orth;
        public string Orth
        {
            get { return orth; }
            set { orth = value; }
        }

        private int nr;
        public int Nr
        {
            get { return nr; }
            set { nr = value; }
        }

        private List<SimpleLexem> lexems = new List<SimpleLexem>();
        public List<SimpleLexem> Lexems
        {
            get { return lexems; }
        }

        public int LexemCount
        {
            get { return lexems.Count; }
        }

        /// <summary>
        /// Starts true, so tokens from the one-argument constructor are flagged unless the setter
        /// or the two-argument constructor says otherwise.
        /// </summary>
        private bool ns = true;
        public bool NS
        {
            get { return ns; }
            set { ns = value; }
        }


        private string befTxt = "";
        public string BefTxt
        {
            get { return befTxt; }
            set { befTxt = value; }
        }

        public SimpleToken()
        {
            this.orth = "";
        }

        public SimpleToken(string orth)
        {
            this.orth = orth;
        }

        public SimpleToken(string orth, bool NS)
        {
            this.orth = orth;
            this.ns = NS;
        }

        /// <summary>
        /// Indexes Lexems directly, so an index outside 0..LexemCount-1 throws as List does.
        /// </summary>
        public SimpleLexem this[int index]
        { 
            get { return lexems[index]; } 
        }

        /// <summary>
        /// Returns the first disamb lexem in list order, or null when none is marked. With two
        /// marked lexems, the earlier one wins.
        /// </summary>
        public SimpleLexem DisambLexem()
        {
            List<SimpleLexem> los = DisambLexems();
            if (los.Count > 0) 
                return los[0];
            else
                return null;
        }

        public List<SimpleLexem> DisambLexems()
        {
            List<SimpleLexem> los = new List<SimpleLexem>();
            foreach (SimpleLexem lexem in lexems)
                if (lexem.IsDisamb)
                    los.Add(lexem);
            return los;
        }

        /// <summary>
        /// For example, orth "ma" with one lexem gives "&lt;tok&gt;\n
        /// &lt;orth&gt;ma&lt;/orth&gt;\n    " + the lexem's XML + "\n&lt;/tok&gt;\n". The
        /// &lt;ns/&gt; marker goes after the closing tag, and only when both the token's flag and
        /// writeNs are true.
        /// </summary>
        public string ToXmlString(bool writeNs)
        {
            string str = "<tok>\n  <orth>" + orth + "</orth>\n";
            foreach (SimpleLexem lexem in lexems)
            {
                str += "    " + lexem.ToXmlString() + "\n";
            }
            str += "</tok>\n";
            if (ns && writeNs)
                str += "<ns/>\n";
            return str;
        }

        public override string ToString()
        {
            return orth;
        }

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("orth");
            // WriteString escapes '&' again. Turning "&amp;" back into "&" first means text that
            // is already escaped comes out as "&amp;", not "&amp;amp;".
            writer.WriteString(orth.Replace("&amp;", "&"));
            writer.WriteEndElement();
            writer.WriteRaw("\n");
            foreach (SimpleLexem lexem in lexems)
            {
                // Each lexem becomes a lex element holding base and ctag. disamb="1" is written
                // only for marked lexems, and a 0 value is never written.
                writer.WriteStartElement("lex");
                if (lexem.IsDisamb) 
                    writer.WriteAttributeString("disamb", "1");
                writer.WriteStartElement("base");
                writer.WriteString(lexem.BaseForm.Replace("&amp;", "&"));
                writer.WriteEndElement();
                writer.WriteStartElement("ctag");
                writer.WriteString(lexem.Tag.ToString());
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteRaw("\n");
            }
        }
    }
}
