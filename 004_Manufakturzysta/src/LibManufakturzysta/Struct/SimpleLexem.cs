/*
 * Models one morphological reading as a base form and a tag, plus a disambiguation flag, and
 * writes it out as an XML lex element. Equality, hashing and ordering all use only the base form
 * and the tag, so two readings that differ only in IsDisamb count as equal. The class also serves
 * as its own IComparer.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Collections;

namespace LibManufakturzysta.Struct
{
    [Serializable()]  
    public class SimpleLexem : IComparer<SimpleLexem>
    {
        private string tag;
        /// <summary>
        /// Affects only the disamb attribute in ToXmlString; it is ignored by ==, !=, Equals,
        /// GetHashCode and Compare.
        /// </summary>
        private bool isDisamb;
        private string baseForm;

        public string Tag
        {
            get { return tag; }
            set { tag = value; }
        }

        public string BaseForm
        {
            get { return baseForm; }
            set { baseForm = value; }
        }

        public bool IsDisamb
        {
            get { return isDisamb; }
            set { isDisamb = value; }
        }

        /// <param name="baseForm">base form of the lexem</param>
        /// <param name="tagStr">tag of the lexem</param>
        public SimpleLexem(string baseForm, string tagStr)
        {
            this.baseForm = baseForm;
            this.tag = tagStr;
        }

        /// <summary>
        /// Konwertuje lexem do postaci XML.
        /// </summary>
        public string ToXmlString()
        {
            // For example, base form "dom", tag "subst" and IsDisamb true give <lex
            // disamb="1"><base>dom</base><ctag>subst</ctag></lex>.
            if (isDisamb)
                return "<lex disamb=\"1\"><base>" + baseForm + "</base><ctag>" + tag + "</ctag></lex>";
            else
                return "<lex><base>" + baseForm + "</base><ctag>" + tag + "</ctag></lex>";
        }

        public static bool operator == (SimpleLexem l1, SimpleLexem l2)
        {
            if (l1.baseForm == l2.baseForm && l1.tag == l2.tag)
                return true;

            return false;
        }

        public static bool operator != (SimpleLexem l1, SimpleLexem l2)
        {
            if (l1.baseForm != l2.baseForm || l1.tag != l2.tag)
                return true;

            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj is SimpleLexem)
            {
                if (this.baseForm == ((SimpleLexem)obj).baseForm && this.tag == ((SimpleLexem)obj).tag)
                    return true;
            }

            return false;
        }

        public override int  GetHashCode()
        {
 	         // XORs the two string hashes, treating null as 0, so lexems that are equal under
 	         // Equals always get the same hash.
 	         return (baseForm == null ? 0 : baseForm.GetHashCode()) ^ (tag == null ? 0 : tag.GetHashCode());
        }

        public int Compare(SimpleLexem x, SimpleLexem y)
        {
            // Orders by base form first; the tag decides only when the base forms are equal.
            int result = x.BaseForm.CompareTo(y.BaseForm);
            return result != 0 ? result : x.Tag.CompareTo(y.Tag);
        }
    }
}
