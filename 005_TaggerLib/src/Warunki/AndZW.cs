/*
 * Holds only if every condition in the list holds, checked in order and stopping at the first
 * false; an empty list holds.
 */
using System.Collections.Generic;

namespace TaggerLib.Warunki
{
	public class AndZW : ZlozonyWarunek
	{
		public AndZW(List<Warunek> warunki) : base(warunki)
		{
		}

		public override bool Sprawdź(Sentence zdanie)
		{
			for (int i=0; i<warunki.Count; i++)
			{
				if (!warunki[i].Sprawdź(zdanie)) return false;
			}
			return true;
		}
	}
}
