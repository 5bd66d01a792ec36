/*
 * Lets a condition stand where a value is expected: Wartość sets both parts to 1 when the
 * condition holds and otherwise returns a fresh, unchanged Value. Domena builds a new list of 0
 * and 1 on every read, so changes made to that list are not kept.
 */
using System;
using System.Collections.Generic;
using TaggerLib.Warunki;

namespace TaggerLib.Operatory
{
    public class TestOperator : Operator
    {
        private Warunek warunek;
        public TestOperator(Warunek warunek) : base(null) { this.warunek = warunek; }
        public override Value Wartość(Sentence zdanie)
        {
            Value value = new Value();
            if (warunek.Sprawdź(zdanie))
            {
                value.First = 1;
                value.Second = 1;
            }
            return value;
        }

        public override List<UInt64> Domena
        {
            get 
            {
                List<UInt64> domena = new List<UInt64>();
                domena.Add(0);
                domena.Add(1);
                return domena;
            }
        }
    }
}
