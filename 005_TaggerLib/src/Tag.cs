using System;

namespace TaggerLib
{
    /// <summary>
    /// Klasa reprezentuje znacznik morfosyntaktyczny, przechowujący klasę fleksyjną i kategorię gramatyczną
    /// </summary>
    [Serializable()]
    public class Tag
    {
        #region Properties
        /// <summary>
        /// Klasa fleksyjna
        /// </summary>
        public ulong KlasaFleksyjna
        {
            get { return klasaFleksyjna; }
            set { klasaFleksyjna = value; }
        }
        /// <summary>
        /// Kategoria gramatyczna
        /// </summary>
        public ulong KategoriaGramatyczna
        {
            get { return kategoriaGramatyczna; }
            set { kategoriaGramatyczna = value; }
        }
        #endregion

        private ulong klasaFleksyjna = 0;
        private ulong kategoriaGramatyczna = 0;

        /// <summary>
        /// Tworzy pustą etykietę          
        /// </summary>       
        internal Tag()
        {
            kategoriaGramatyczna = 0;
            klasaFleksyjna = 0;
        }
        /// <summary>
        /// Konstruktor kasy, parsuje tekst 
        /// </summary>
        /// <param name="tagString">Tekst w postaci xxxxx:yyyyyyyy gdzie xxxxx to klasa fleksyjna a yyyyyyyy kategoria gramatyczna</param>        
        public Tag(string tagString)
        {
            // Only the first colon splits the text: everything after it, further colons included,
            // goes to category parsing as one string. Without a colon the categories stay 0.
            int sep = tagString.IndexOf(':'); //szukamy separatora
            if (sep != -1)
            {
                klasaFleksyjna = KlasyFleksyjne.Parsuj(tagString.Substring(0, sep));
                kategoriaGramatyczna = KategorieGramatyczne.Parsuj(tagString.Substring(sep + 1, tagString.Length - sep - 1));
            }
            else
            {
                klasaFleksyjna = KlasyFleksyjne.Parsuj(tagString);
            }
        }
        /// <summary>
        /// Tworzy etykietę na podstawie podanych wartości
        /// </summary>
        /// <param name="klasaFleksyjna">Klasa fleksyjna</param>
        /// <param name="kategoriaGramatyczna">Kategoria gramatyczna</param>
        public Tag(ulong klasaFleksyjna, ulong kategoriaGramatyczna)
        {
            this.klasaFleksyjna = klasaFleksyjna;
            this.kategoriaGramatyczna = kategoriaGramatyczna;
        }
        /// <summary>
        /// Tworzy etykietę na podstawie podanej pary wartości
        /// </summary>
        /// <param name="wartościZnacznika">Wartość etykiety</param>
        public Tag(Value wartościZnacznika)
        {
            klasaFleksyjna = wartościZnacznika.First;
            kategoriaGramatyczna = wartościZnacznika.Second;
        }

        /// <summary>
        /// Iloczyn bitowy etykiet. Wynik może być wykorzystany jako maska dla innej etykiety.
        /// </summary>
        public static Tag operator &(Tag t1, Tag t2)
        {
            // Both parts are combined bit by bit into a new tag; neither operand is changed.
            return new Tag(t1.klasaFleksyjna & t2.klasaFleksyjna, t1.kategoriaGramatyczna & t2.kategoriaGramatyczna);
        }
        /// <summary>
        /// Suma bitowa etykiet     
        /// </summary>
        public static Tag operator |(Tag t1, Tag t2)
        {
            return new Tag(t1.klasaFleksyjna | t2.klasaFleksyjna, t1.kategoriaGramatyczna | t2.kategoriaGramatyczna);
        }
        /// <summary>
        /// Porównywanie etykiet
        /// </summary>
        /// <returns>TRUE gdy obie zawierają takie same kategorie gramatyczne i klasy fleksyjne, FALSE w przeciwnym wypadku</returns>
        public static bool operator ==(Tag t1, Tag t2)
        {
            return (t1.klasaFleksyjna == t2.klasaFleksyjna && t1.kategoriaGramatyczna == t2.kategoriaGramatyczna);
        }
        /// <summary>
        /// Porównywanie etykiet
        /// </summary>
        /// <returns>FALSE gdy obie etykiety są identyczne, TRUE w przeciwnym wypadku</returns>
        public static bool operator !=(Tag t1, Tag t2)
        {
            // Always the negation of ==, written out field by field.
            return (t1.klasaFleksyjna != t2.klasaFleksyjna || !(t1.kategoriaGramatyczna == t2.kategoriaGramatyczna));
        }
        /// <summary>
        /// Indekser
        /// </summary>
        public Value this[Value maska]
        {
            get
            {
                // First masks the class and Second the categories, the same order Tag(Value) reads
                // them in.
                return new Value(klasaFleksyjna & maska.First, kategoriaGramatyczna & maska.Second);
            }
        }
        public override bool Equals(object obj)
        {
            if (!(obj is Tag))
                return false;
            return (this.klasaFleksyjna == ((Tag)obj).KlasaFleksyjna && this.kategoriaGramatyczna == ((Tag)obj).KategoriaGramatyczna);
        }
        public override int GetHashCode()
        {            
            return klasaFleksyjna.GetHashCode() ^ kategoriaGramatyczna.GetHashCode();
        }
        /// <summary>
        /// Zwraca tekstową reprezentację etykiet
        /// </summary>
        /// <returns>Tekst w postaci 'xxxxx:yyyyyyyy' gdzie xxxxx to klasa fleksyjna a yyyyyyyy kategorie gramatyczne</returns>

        public override string ToString()
        {
            string ret = "";
            // With no class bits the text starts as none and the loop below adds nothing, so an
            // empty tag prints as none, or as none followed by its categories.
            if (klasaFleksyjna == 0)
                ret = "none";
            //zakładamy 31-bitową reprezentację klasy fleksyjnej, zaczynając od 1
            for (ulong f = 1; f <= 1 << 30; f <<= 1)
            {
                // Only class bits 0 to 30 are checked, so bits above 30 are never printed; several
                // set bits are joined with |.
                if ((klasaFleksyjna & f) == f)
                {
                    if (ret.Length != 0) ret += "|";
                    ret += KlasyFleksyjne.ToString(f);
                }
            }
            if (kategoriaGramatyczna == 0)
            {
                return ret;
            }
            else
            {
                // Category bits 0 to 36 are checked, and each set one adds its own colon. For
                // example, class value 1 with category value 18 (flags 2 and 16) prints as three
                // names separated by two colons.
                for (ulong f = 1; f <= (ulong)1 << 36; f <<= 1)
                {
                    if ((this.kategoriaGramatyczna & f) == f)
                    {
                        ret += ":" + KategorieGramatyczne.ToString(f);
                    }
                }
                return ret;
            }
        }


        /// <summary>
        /// Czy podana etykieta określa classe słowa podobną do noun'a
        /// </summary>
        /// <returns></returns>
        public bool IsNoun()
        {
            // Any one of bits 11 to 17 (2048 through 131072) makes the class noun-like; together
            // they form the mask 0x3F800.
            return ((this.klasaFleksyjna & 2048) > 0) ||
                   ((this.klasaFleksyjna & 4096) > 0) ||
                   ((this.klasaFleksyjna & 8192) > 0) ||
                   ((this.klasaFleksyjna & 16384) > 0) ||
                   ((this.klasaFleksyjna & 65536) > 0) ||
                   ((this.klasaFleksyjna & 32768) > 0) ||
                   ((this.klasaFleksyjna & 131072) != 0);
        }

        public bool IsPreposition()
        {
            // 33554432 is 1 << 25, so only bit 25 of the word class is tested.
            return (KlasaFleksyjna & 33554432) != 0;
        }
    }

}
