/*
 * Holds when the first condition holds at every position from the computed start to end inclusive.
 * It checks this by moving the shared variable position through that range, and an empty range
 * holds.
 */
using System.Collections.Generic;

namespace TaggerLib.Warunki
{
    class OnlyBZW : BinarnyZW
    {
        public OnlyBZW(List<Pozycja> pozycje, List<Warunek> warunki)
            : base(pozycje, warunki)
        { }

        public override bool Sprawdź(Sentence zdanie)
        {
            Pozycja startCheck = new Pozycja();
            Pozycja endCheck = new Pozycja();
            ObliczGranice(zdanie,startCheck,endCheck);

            for (int pozIndex = startCheck.Value; pozIndex <= endCheck.Value; pozIndex++)
            {
                // When the loop stops, the variable position is left at the last index tried.
                pozycjaZmienna.Value = pozIndex;
                if (!warunki[0].Sprawdź(zdanie)) return false;
            }
            return true;
        }
    }
}
