/*
 * Holds a pair of ulong values, KlasaFleksyjna and KategoriaGramatyczna, and gives tags value
 * equality over that pair, so two separate instances with the same two numbers compare equal
 * through both == and Equals.
 */
namespace  ManufakturzystaBeta.Data.Amor
{
    public abstract class AbstractTag
    {
        private ulong klasaFleksyjna;

        public ulong KlasaFleksyjna
        {
            get { return klasaFleksyjna; }
            set { klasaFleksyjna = value; }
        }

        private ulong kategoriaGramatyczna;

        public ulong KategoriaGramatyczna
        {
            get { return kategoriaGramatyczna; }
            set { kategoriaGramatyczna = value; }
        }

        /// <summary>
        /// Two nulls are equal through the reference check, one null against an instance is
        /// unequal, and otherwise both fields must match.
        /// </summary>
        public static bool operator ==(AbstractTag t1, AbstractTag t2)
        {
            if (ReferenceEquals(t1, t2))
                return true;
            if (ReferenceEquals(t1, null) || ReferenceEquals(t2, null))
                return false;
            return t1.klasaFleksyjna == t2.klasaFleksyjna && t1.kategoriaGramatyczna == t2.kategoriaGramatyczna;
        }

        public static bool operator !=(AbstractTag t1, AbstractTag t2)
        {
            return !(t1 == t2);
        }

        public override bool Equals(object obj)
        {
            // A null argument, or one that is not an AbstractTag, becomes null here and yields
            // false.
            AbstractTag other = obj as AbstractTag;
            if (ReferenceEquals(other, null))
                return false;
            return other.klasaFleksyjna == klasaFleksyjna &&
                   other.kategoriaGramatyczna == kategoriaGramatyczna;
        }
    }
}
