using System;
using System.Collections.Generic;

namespace TaggerLib
{
    /// <summary>
    /// Klasa reprezentuje jedną część rozpoznania lekser-etykieta-część mowy
    /// </summary>
    [Serializable()]
    public class Lexem : IComparer<Lexem>
    {
        /// <summary>
        /// Etykieta morfosyntaktyczna
        /// </summary>
        private Tag tag;
        /// <summary>
        /// Podstawowa forma lekser'a
        /// </summary>
        private string baseStr;
        /// <summary>
        /// Determinuje czy ta interpretacja jest wyróżniona przez disambiguator
        /// </summary>
        private bool isDisamb;

        #region Properties
        /// <summary>
        /// Prawdopodobieństwo rozpoznania tej interpretacji
        /// </summary>
        public double Prawdopodobieństwo
        {
            get { return prawdopodobieństwo; }
            set { prawdopodobieństwo = value; }
        }
        /// <summary>
        /// No constructor sets the probability, so it stays 0.0 until the setter is called.
        /// </summary>
        private double prawdopodobieństwo = 0.0;
        /// <summary>
        /// Reprezentacja morfosyntaktyczna tej interpretacji
        /// </summary>
        public Tag Tag
        {
            get { return tag; }
            set { tag = value; }
        }
        /// <summary>
        /// Forma podstawowa leksera
        /// </summary>
        public string Base
        {
            get { return baseStr; }
            set { baseStr = value; }
        }
        /// <summary>
        /// Zwraca lub ustawia czy ta interpretacja jest wyróżniona przez disambiguator
        /// </summary>
        public bool IsDisamb
        {
            get { return isDisamb; }
            set { isDisamb = value; }
        }
        #endregion

        /// <summary>
        /// Tworzy nową interpretację leksera
        /// </summary>
        /// <param name="baseStr">Forma podstawowa</param>
        /// <param name="tagStr">Etykieta m-s</param>
        public Lexem(string baseStr, string tagStr)
        {
            this.baseStr = baseStr;
            this.tag = new Tag(tagStr);
            // A new interpretation starts unmarked; only the three-argument constructor or the
            // IsDisamb setter marks it.
            this.isDisamb = false;
        }
        /// <summary>
        /// Tworzy nową interpretację leksera
        /// </summary>
        /// <param name="baseStr">Forma podstawowa</param>
        /// <param name="tag">Etykieta m-s</param>
        public Lexem(string baseStr, Tag tag)
        {
            this.baseStr = baseStr;
            // The given Tag is stored by reference, so later changes to its flags through its
            // setters also show in this lexem.
            this.tag = tag;
            this.isDisamb = false;
        }
        public Lexem(string baseStr, string tagStr, bool isDisamb)
        {
            this.baseStr = baseStr;
            this.tag = new Tag(tagStr);
            this.isDisamb = isDisamb;
        }


        /// <summary>
        /// Tworzy reprezentację leksera w xml
        /// </summary>
        /// <returns></returns>
        public string ToXmlString()
        {
            // The disamb attribute is written only for the chosen reading; other readings get a
            // bare lex element.
            if (isDisamb)
                return "<lex disamb=\"1\"><base>" + this.baseStr + "</base><ctag>" + tag.ToString() + "</ctag></lex>";
            else
                return "<lex><base>" + this.baseStr + "</base><ctag>" + tag.ToString() + "</ctag></lex>";
        }

        #region Overrides
        /// <summary>
        /// Indekser
        /// </summary>
        public Value this[Value maska]
        {
            get
            {
                // Masks the tag with the given pair: First with the word class, Second with the
                // categories.
                return tag[maska];
            }
        }

        /// <summary>
        /// Equality looks only at the base form and the tag. The disamb flag and the probability
        /// are ignored, so two readings differing only in those compare equal.
        /// </summary>
        public static bool operator ==(Lexem l1, Lexem l2)
        {
            if (ReferenceEquals(l1, null) || ReferenceEquals(l2, null)) return ReferenceEquals(l1, l2);
            if (l1.baseStr == l2.baseStr && l1.tag == l2.tag)
                return true;
            else
                return false;
        }
        public static bool operator !=(Lexem l1, Lexem l2)
        {
            if (ReferenceEquals(l1, null) || ReferenceEquals(l2, null)) return !ReferenceEquals(l1, l2);
            if (l1.baseStr != l2.baseStr || l1.tag != l2.tag)
                return true;
            else
                return false;
        }
        public override bool Equals(object obj)
        {
            if (obj is Lexem)
            {
                if (this.baseStr == ((Lexem)obj).baseStr && this.tag == ((Lexem)obj).tag)
                    return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            return (baseStr == null ? 0 : baseStr.GetHashCode()) ^ ((object)tag == null ? 0 : tag.GetHashCode());
        }
        #endregion

        #region Members of IComparer
        public int Compare(Lexem x, Lexem y)
        {
            int result = x.Base.CompareTo(y.Base);
            if (result == 0) result = x.Tag.KategoriaGramatyczna.CompareTo(y.Tag.KategoriaGramatyczna);
            return result != 0 ? result : x.Tag.KlasaFleksyjna.CompareTo(y.Tag.KlasaFleksyjna);
        }
        #endregion
    }
}
