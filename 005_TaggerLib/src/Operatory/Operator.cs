using System.Collections.Generic;

namespace TaggerLib.Operatory
{
    /// <summary>
    /// Gives a value computed from a sentence, usually from the token at its position.
    /// </summary>
    public abstract class Operator
    {
        protected Pozycja pozycja;
        /// <summary>
        /// Values this operator has given so far.
        /// </summary>
        protected List<ulong> domena = new List<ulong>();

        protected Operator(Pozycja pozycja)
        {
            this.pozycja = pozycja;
        }

        public abstract Value Wartość(Sentence zdanie);

        public abstract List<ulong> Domena { get; }

        /// <summary>
        /// The token at the operator's position, or null outside the sentence.
        /// </summary>
        protected Token OkreślToken(Sentence zdanie)
        {
            return zdanie[pozycja.Value];
        }
    }
}
