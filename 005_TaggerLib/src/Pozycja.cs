/*
 * Holds a sentence index that sentences and conditions can share and change by reference, with
 * Int32.MinValue meaning unset. WzglednaPozycja derives its index from another position plus an
 * offset and recomputes it on every read, so it follows that position as it moves.
 */
using System;
using TaggerLib.Warunki;
using TaggerLib.Slowniki;

namespace TaggerLib
{
	public class Pozycja
	{
        public virtual Int32 Value 
        {
            get { return pozycja; }
            set { pozycja = value; }
        }
        private Int32 pozycja;

        public Pozycja()
        { pozycja = Int32.MinValue; }

		public Pozycja(Int32 pozycja)
		{ this.pozycja = pozycja; }

		public static implicit operator Int32(Pozycja p)
		{ return p.Value; }

		/// <summary>
		/// An unset operand makes the sum unset: unset + 3 is unset, while 2 + 3 is 5.
		/// </summary>
		public static Pozycja operator +(Pozycja p1, Pozycja p2)
		{
			if (p1.pozycja == Int32.MinValue || p2.pozycja == Int32.MinValue) 
				return new Pozycja();
			else return new Pozycja(p1.pozycja + p2.pozycja);
		}
	}
    public class WzglednaPozycja : Pozycja
    {
        private Pozycja pozycja;
        private Int32 offset;

        public WzglednaPozycja(Pozycja pozycja, Int32 offset)
        {
            this.pozycja = pozycja;
            this.offset = offset;
        }

        public override Int32 Value
        {
            get 
            {
                // Example: a base of 5 with offset -2 reads 3. A base at MaxValue with a positive
                // offset reads MaxValue, and a base at MinValue + 1 with a non-positive offset
                // reads MinValue + 1. An offset of zero takes the second branch and returns the
                // base unchanged.
                if (offset > 0) {
                    if (pozycja.Value == Int32.MaxValue) return Int32.MaxValue;
                    return pozycja.Value + offset;
                }
                else {
                    if (pozycja.Value == Int32.MinValue + 1) return Int32.MinValue + 1;
                    return pozycja.Value + offset;
                }
            }
            // Read-only: the value always comes from the base position.
            set
            {
                throw new NotImplementedException("Nie można zmienić wartości względnej pozycji");
            }
        }
    }
}
