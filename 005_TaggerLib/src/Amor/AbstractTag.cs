/*
 * Holds a tag as two 64-bit bit sets, a flex class and a grammatical category, and defines
 * equality as both sets matching bit for bit. Two separate instances with the same pair are equal
 * through ==, != and Equals, so code that relies on this equality treats tags as values rather
 * than as object references.
 */
using System;

namespace TaggerLib.Amor
{
    public abstract class AbstractTag
    {
        UInt64 klasaFleksyjna;
        UInt64 kategoriaGramatyczna;
        public UInt64 KlasaFleksyjna 
        {
            get { return klasaFleksyjna; }
            set { klasaFleksyjna = value; }
        }
        public UInt64 KategoriaGramatyczna 
        {
            get { return kategoriaGramatyczna; }
            set { kategoriaGramatyczna = value; }
        }
        #region operatory statyczne

        public static bool operator ==(AbstractTag t1, AbstractTag t2)
        {
            return (t1.klasaFleksyjna == t2.klasaFleksyjna &&
            t1.kategoriaGramatyczna == t2.kategoriaGramatyczna);
        }

        /// <summary>
        /// Written as the exact negation of ==, so the two operators never disagree about the same
        /// pair.
        /// </summary>
        public static bool operator !=(AbstractTag t1, AbstractTag t2)
        {
            return (t1.klasaFleksyjna != t2.klasaFleksyjna ||
            t1.kategoriaGramatyczna != t2.kategoriaGramatyczna);
        }

        public override bool Equals(object obj)
        {
            return (this.klasaFleksyjna == ((AbstractTag)obj).klasaFleksyjna &&
            this.kategoriaGramatyczna == ((AbstractTag)obj).kategoriaGramatyczna);
        }
        #endregion operatory statyczne
	}
}
