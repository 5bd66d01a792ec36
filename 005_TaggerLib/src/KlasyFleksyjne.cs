/*
 * Maps the names of inflectional classes, such as "subst" or "fin", to single-bit flags in a
 * 64-bit mask, and maps one flag back to its name. Each of the 31 names owns one bit, from bit 0
 * to bit 30, so a whole set of classes fits in one ulong. Parsuj splits a "|"-separated list and
 * adds up the flag that ParsujKlasęFleksyjną returns for each piece. ToString reverses one flag at
 * a time.
 */
using System;

namespace TaggerLib
{
    public static class KlasyFleksyjne
    {
        /// <summary>
        /// Zero is the mask of an empty set and also the result for any name that is not known.
        /// </summary>
        public const ulong cf_none = 0x0;
        public const ulong cf_interp = 0x1;
        public const ulong cf_subst = 0x2;
        public const ulong cf_depr = 0x4;
        public const ulong cf_adj = 0x8;
        public const ulong cf_adja = 0x10;
        public const ulong cf_adjp = 0x20;
        public const ulong cf_adv = 0x40;
        public const ulong cf_num = 0x80;
        public const ulong cf_ppron12 = 0x100;
        public const ulong cf_ppron3 = 0x200;
        public const ulong cf_siebie = 0x400;
        public const ulong cf_fin = 0x800;
        public const ulong cf_bedzie = 0x1000;
        public const ulong cf_aglt = 0x2000;
        public const ulong cf_praet = 0x4000;
        public const ulong cf_impt = 0x8000;
        public const ulong cf_imps = 0x10000;
        public const ulong cf_inf = 0x20000;
        public const ulong cf_pcon = 0x40000;
        public const ulong cf_pant = 0x80000;
        public const ulong cf_ger = 0x100000;
        public const ulong cf_pact = 0x200000;
        public const ulong cf_ppas = 0x400000;
        public const ulong cf_winien = 0x800000;
        public const ulong cf_pred = 0x1000000;
        public const ulong cf_prep = 0x2000000;
        public const ulong cf_conj = 0x4000000;
        public const ulong cf_qub = 0x8000000;
        public const ulong cf_xxs = 0x10000000;
        public const ulong cf_xxx = 0x20000000;
        public const ulong cf_ign = 0x40000000;
        /// <summary>
        /// Has all 31 class bits set, bit 0 through bit 30, so ANDing a mask with it keeps only the
        /// class flags.
        /// </summary>
        public const ulong cfm_pos = 0x7FFFFFFF;

        /// <summary>
        /// Example: "subst|adj" splits into "subst" and "adj", giving 0x2 + 0x8 = 0xA. Unknown
        /// names add 0, and so does the empty piece that "" or a trailing "|" produces. The input
        /// must not be null, because Split is called on it directly.
        /// </summary>
        public static ulong Parsuj(String klasyFleksyjneString)
        {
            String[] klasy = klasyFleksyjneString.Split('|');
            ulong wynik = 0;
            // For distinct names each flag is a separate bit, so adding them gives the same mask
            // as ORing them.
            foreach(String k in klasy) wynik += ParsujKlasęFleksyjną(k);
            return wynik;
        }

        public static ulong ParsujKlasęFleksyjną(string klasaFleksyjnaString)
        {
            // Matching is exact and case-sensitive: "Subst" or " subst" falls to the default. A
            // null string also matches no case and returns cf_none.
            switch (klasaFleksyjnaString)
            {
                case "interp": return cf_interp;
                case "subst": return cf_subst;
                case "depr": return cf_depr;
                case "adj": return cf_adj;
                case "adja": return cf_adja;
                case "adjp": return cf_adjp;
                case "adv": return cf_adv;
                case "num": return cf_num;
                case "ppron12": return cf_ppron12;
                case "ppron3": return cf_ppron3;
                case "siebie": return cf_siebie;
                case "fin": return cf_fin;
                case "bedzie": return cf_bedzie;
                case "aglt": return cf_aglt;
                case "praet": return cf_praet;
                case "impt": return cf_impt;
                case "imps": return cf_imps;
                case "inf": return cf_inf;
                case "pcon": return cf_pcon;
                case "pant": return cf_pant;
                case "ger": return cf_ger;
                case "pact": return cf_pact;
                case "ppas": return cf_ppas;
                case "winien": return cf_winien;
                case "pred": return cf_pred;
                case "prep": return cf_prep;
                case "conj": return cf_conj;
                case "qub": return cf_qub;
                case "xxs": return cf_xxs;
                case "xxx": return cf_xxx;
                case "ign": return cf_ign;
                default: return cf_none;
            }
        }

        /// <summary>
        /// Takes a single flag, not a mask. Only a value with exactly one of the 31 bits set gets a
        /// name; 0, combined masks such as 0xA, and bits above bit 30 all give "none". The decimal
        /// cases are the same powers of two as the constants, so for every known name this inverts
        /// ParsujKlasęFleksyjną.
        /// </summary>
        public static string ToString(ulong klasaFleksyjna)
        {
            switch (klasaFleksyjna)
            {
                case 1: return "interp";
                case 2: return "subst";
                case 4: return "depr";
                case 8: return "adj";
                case 16: return "adja";
                case 32: return "adjp";
                case 64: return "adv";
                case 128: return "num";
                case 256: return "ppron12";
                case 512: return "ppron3";
                case 1024: return "siebie";
                case 2048: return "fin";
                case 4096: return "bedzie";
                case 8192: return "aglt";
                case 16384: return "praet";
                case 32768: return "impt";
                case 65536: return "imps";
                case 131072: return "inf";
                case 262144: return "pcon";
                case 524288: return "pant";
                case 1048576: return "ger";
                case 2097152: return "pact";
                case 4194304: return "ppas";
                case 8388608: return "winien";
                case 16777216: return "pred";
                case 33554432: return "prep";
                case 67108864: return "conj";
                case 134217728: return "qub";
                case 268435456: return "xxs";
                case 536870912: return "xxx";
                case 1073741824: return "ign";
                default: return "none";
            }
        }
    }
}
