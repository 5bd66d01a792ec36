using System;
using System.Collections.Generic;

namespace TaggerLib.Warunki
{
    /// <summary>
    /// A condition over a range of positions: pozycje holds the start, the end and the position
    /// variable that runs over the range.
    /// </summary>
    public abstract class BinarnyZW : ZlozonyWarunek
    {
        protected Pozycja początek;
        protected Pozycja koniec;
        protected Pozycja pozycjaZmienna;

        public BinarnyZW(List<Pozycja> pozycje, List<Warunek> warunki)
            : base(warunki)
        {
            początek = pozycje[0];
            koniec = pozycje[1];
            pozycjaZmienna = pozycje[2];
        }

        /// <summary>
        /// Sets start and end to the range's bounds, cut to the sentence.
        /// </summary>
        protected void ObliczGranice(Sentence zdanie, Pozycja start, Pozycja end)
        {
            start.Value = Math.Max(0, początek.Value);
            end.Value = Math.Min(zdanie.Rozmiar - 1, koniec.Value);
        }
    }
}
