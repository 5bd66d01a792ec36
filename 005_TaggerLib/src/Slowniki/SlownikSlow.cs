/*
 * Gives each distinct word a number, starting at 0 in order of first addition, and maps both ways
 * between words and numbers. The list and the dictionary are static and process-wide, and they
 * change together, so a word's number is its index in the list. Wyczyść empties both and restarts
 * numbering at 0.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace TaggerLib.Slowniki
{
    public static class SlownikSlow
    {
        static private List<string> listaSłów = new List<string>();
        static private SortedDictionary<string, UInt32> słownik = 
            new SortedDictionary<string, uint>();
        public static void Wyczyść() { listaSłów.Clear(); słownik.Clear(); }
        public static uint Liczność { get { return (uint)listaSłów.Count; } }
        /// <summary>
        /// Example: Dodaj("a") gives 0, Dodaj("b") gives 1, and Dodaj("a") again gives 0 without
        /// growing the list.
        /// </summary>
        public static UInt32 Dodaj(string słowo)
        {
            if (!słownik.ContainsKey(słowo))
            {
                UInt32 numerSłowa = (UInt32)listaSłów.Count;
                listaSłów.Add(słowo);
                słownik.Add(słowo, numerSłowa);
                return numerSłowa;
            }
            else
            {
                return słownik[słowo];
            }
        }
        public static UInt32 Index(string słowo)
        {
            if (słownik.ContainsKey(słowo))
            {
                return słownik[słowo];
            }
            else
            {
                // UInt32.MaxValue marks an unknown word.
                return UInt32.MaxValue;
            }
        }
        public static string SłowoNr(UInt32 index)
        {
            // A number not yet assigned gives null.
            if (index >= listaSłów.Count) return null;
            else return listaSłów[(int)index];
        }
    }
}
