/*
 * Describes a pattern for one pair of flex class and grammatical category, which cannot change
 * after construction, together with an ordered list of operators added later.
 */
using System;
using System.Collections.Generic;
using TaggerLib.Operatory;

namespace TaggerLib
{
	public class Wzorzec
	{
        public UInt64 KlasaFleksyjna
        {
            get { return klasaFleksyjna; }
        }

        public UInt64 KategoriaGramatyczna
        {
            get { return kategoriaGramatyczna; }
        }
		private System.UInt64 klasaFleksyjna;
		private System.UInt64 kategoriaGramatyczna;
        
		private List<Operator> operatory = new List<Operator>();

		public Wzorzec(UInt64 klasaFleksyjna, UInt64 kategoriaGramatyczna)
		{
            this.klasaFleksyjna = klasaFleksyjna;
            this.kategoriaGramatyczna = kategoriaGramatyczna;
		}

        /// <summary>
        /// Takes First as the flex class and Second as the category, the same split the conditions
        /// use for values.
        /// </summary>
        public Wzorzec(Value klasaNiejednoznaczności)
        {
            this.klasaFleksyjna = klasaNiejednoznaczności.First;
            this.kategoriaGramatyczna = klasaNiejednoznaczności.Second;
        }

		/// <summary>
		/// Operators keep insertion order, and the indexer numbers them in that order starting at
		/// 0.
		/// </summary>
		public void DodajOperator(Operator dodawanyOperator)
		{
			operatory.Add(dodawanyOperator);
		}

		public void DodajOperatory(List<Operator> dodawaneOperatory)
		{
			operatory.AddRange(dodawaneOperatory);
		}

		public Operator this[int numerOperatora]
		{
			get
			{
				// An index outside 0 to IlośćOperatorów - 1 gives null instead of throwing.
				if (numerOperatora < 0 || numerOperatora > operatory.Count - 1) return null;
				else return operatory[numerOperatora];
			}
		}

        public Int32 IlośćOperatorów
        {
            get { return operatory.Count; }
        }
	}
}
