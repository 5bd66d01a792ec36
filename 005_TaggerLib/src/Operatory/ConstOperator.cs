/*
 * An operator that returns the one Value it was built with for every sentence and ignores its
 * input; reading Domena throws.
 */
using System;
using System.Collections.Generic;

namespace TaggerLib.Operatory
{
    public class ConstOperator : Operator
    {
        private Value wartość;

        public ConstOperator(Value wartość) : base(null) { this.wartość = wartość; }

        public override Value Wartość(Sentence sentence)
        {
            return this.wartość;
        }

        public override List<ulong> Domena
        {
            get { throw new Exception("Metoda nie implementowana");}
        }
    }
}
