/*
 * Tests whether the values of the first operator list are contained in those of the second,
 * evaluating every operator of both lists on each check.
 */
using System.Collections.Generic;
using TaggerLib.Operatory;

namespace TaggerLib.Warunki
{
    class InPW : ProstyWarunek
    {
        List<Operator> operatory1;
        List<Operator> operatory2;
        public InPW(List<Operator> operatory1, List<Operator> operatory2)
        {
            this.operatory1 = operatory1; this.operatory2 = operatory2;
        }

        public override bool Sprawdź(Sentence zdanie)
        {
            List<Value> values1 = new List<Value>();
            List<Value> values2 = new List<Value>();
            foreach (Operator op1 in operatory1)
                values1.Add(op1.Wartość(zdanie));
            foreach (Operator op2 in operatory2)
                values2.Add(op2.Wartość(zdanie));
            // With one value per side, strings must be equal, and numeric values must be bit
            // subsets in both parts. For example, (0x4, 0x1) against (0x4, 0x5) holds, because 0x4
            // & 0x4 = 0x4 and 0x1 & 0x5 = 0x1. A first value of (0, 0) holds against anything.
            if (values1.Count == 1 && values2.Count == 1)
            {
                if (values1[0].IsString)
                    return ((StringValue)values1[0]).Value == ((StringValue)values2[0]).Value;
                else // first - fexClass, second - Category
                    if (((values1[0].First & values2[0].First) == values1[0].First &&
                    (values1[0].Second & values2[0].Second) == values1[0].Second)) return true;
                return false;
            }
            // Otherwise, every value in the first list needs a match by == in the second list, so
            // an empty first list holds.
            for (int i = 0; i < values1.Count; i++)
            {
                bool match = false;
                for (int j = 0; j < values2.Count; j++)
                    if (values1[i] == values2[j])
                    {
                        match = true;
                        break;
                    }
                if (!match) return false;
            }
            return true;
        }
    }
}
