using System.Collections.Generic;

namespace TaggerLib.Warunki
{
    /// <summary>
    /// A condition built from inner conditions.
    /// </summary>
    public abstract class ZlozonyWarunek : Warunek
    {
        protected IList<Warunek> warunki;

        public ZlozonyWarunek(List<Warunek> warunki)
        {
            this.warunki = warunki;
        }
    }
}
