/*
 * Reads one masked part of the token at the operator's position and records each distinct result
 * in the operator's domain. When no token is found, the result is a fresh Value rather than null.
 */
using System;
using System.Collections.Generic;
using TaggerLib.Slowniki;

namespace TaggerLib.Operatory
{
    public class ProstyOperator : Operator
    {
        Value maska;
        public ProstyOperator(Pozycja pozycja, Value maska) : base(pozycja) { this.maska = maska; }
        public override Value Wartość(Sentence zdanie)
        {
            Token token = OkreślToken(zdanie);
            Value ret;
            if (token == null) ret = new Value();
            else ret = token[maska];
            DodajDoDomeny(ret);
            return ret;
        }

        /// <summary>
        /// A mask with a nonzero First selects the flex class part, so that part of the result is
        /// recorded; otherwise the category part is recorded. Repeats are skipped, so the domain
        /// lists each value once, in first-seen order.
        /// </summary>
        private void DodajDoDomeny(Value v)
        {
            if (maska.First != 0)
            {
                if (!domena.Contains(v.First)) domena.Add(v.First);
            }
            else
                if (!domena.Contains(v.Second)) domena.Add(v.Second);
        }

        public override List<UInt64> Domena
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }
    }
}
