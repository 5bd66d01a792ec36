/*
 * Holds only when the operator yields a string whose first character is an uppercase letter;
 * values that are not strings fail.
 */
using System;
using TaggerLib.Operatory;

namespace TaggerLib.Warunki
{
    class IsBigPW : ProstyWarunek
    {
        private Operator oper;
        public IsBigPW(Operator op) { oper = op; }
        public override bool Sprawdź(Sentence zdanie)
        {
            Value a1 = oper.Wartość(zdanie);
            if (!a1.IsString) return false;
            return Char.IsUpper(((StringValue)a1).Value[0]);
        }
    }
}
