/*
 * Maps grammatical category names to single bits of a 64-bit set and back, and groups those bits
 * into masks, one per category family. A tag's category value is the OR of its bits. Parsuj builds
 * that value from colon-separated names, an AND with a mask isolates one family, and ToString
 * names the result only when exactly one bit remains. ParsujMaskeKategorii turns a three-letter
 * family code into its mask, so rule text can refer to a whole family.
 */
using System;

namespace TaggerLib
{
	public static class KategorieGramatyczne
	{
        /// <summary>
        /// Each mask is the OR of its family's bits below. For example, gcm_przypadek 0x1FC = nom
        /// 0x4 | gen 0x8 | dat 0x10 | acc 0x20 | inst 0x40 | loc 0x80 | voc 0x100. No two families
        /// share a bit. The masks are static fields, not constants, so they are read at run time
        /// and cannot be used as case labels.
        /// </summary>
        public static UInt64 gcm_liczba = 0x03;
        public static UInt64 gcm_przypadek = 0x01FC;
        public static UInt64 gcm_rodzaj = 0x03E00;
        public static UInt64 gcm_wok = 0x00c000;
        public static UInt64 gcm_osoba = 0x070000;
        public static UInt64 gcm_stopien = 0x0380000;
        public static UInt64 gcm_aspekt = 0x0c00000;
        public static UInt64 gcm_interp = 0x7000000;
        public static UInt64 gcm_akomod = 0x18000000;
        public static UInt64 gcm_agluta = 0x060000000;
        public static UInt64 gcm_negacja = 0x180000000;
        public static UInt64 gcm_akcent = 0x600000000;
        public static UInt64 gcm_poprzyim = 0x1800000000;
        /// <summary>
        /// Spans bits 0 to 36, which covers every gc_ bit below from sg 0x1 up to npraep
        /// 0x1000000000, so it equals the union of all the masks above.
        /// </summary>
        public static UInt64 gcm_flexClass = 0x1ffffffffF;

        /// <summary>
        /// Each constant below is a single bit. gc_none, zero, means no category, and unknown names
        /// also parse to it.
        /// </summary>
        public const UInt64 gc_none = 0x0000000000;
        public const UInt64 gc_sg = 0x0000000001;
        public const UInt64 gc_pl = 0x0000000002;
        public const UInt64 gc_nom = 0x0000000004;
        public const UInt64 gc_gen = 0x0000000008;
        public const UInt64 gc_dat = 0x0000000010;
        public const UInt64 gc_acc = 0x0000000020;
        public const UInt64 gc_inst = 0x0000000040;
        public const UInt64 gc_loc = 0x0000000080;
        public const UInt64 gc_voc = 0x0000000100;
        public const UInt64 gc_m1 = 0x0000000200;
        public const UInt64 gc_m2 = 0x0000000400;
        public const UInt64 gc_m3 = 0x0000000800;
        public const UInt64 gc_f = 0x0000001000;
        public const UInt64 gc_n = 0x0000002000;
        public const UInt64 gc_wok = 0x0000004000;
        public const UInt64 gc_nwok = 0x0000008000;
        public const UInt64 gc_pri = 0x0000010000;
        public const UInt64 gc_sec = 0x0000020000;
        public const UInt64 gc_ter = 0x0000040000;
        public const UInt64 gc_pos = 0x0000080000;
        public const UInt64 gc_comp = 0x0000100000;
        public const UInt64 gc_sup = 0x0000200000;
        public const UInt64 gc_imperf = 0x0000400000;
        public const UInt64 gc_perf = 0x0000800000;
        public const UInt64 gc_nb = 0x0001000000;
        public const UInt64 gc_sp = 0x0002000000;
        public const UInt64 gc_na = 0x0004000000;
        public const UInt64 gc_congr = 0x0008000000;
        public const UInt64 gc_rec = 0x0010000000;
        public const UInt64 gc_nagl = 0x0020000000;
        public const UInt64 gc_agl = 0x0040000000;
        public const UInt64 gc_aff = 0x0080000000;
        public const UInt64 gc_neg = 0x0100000000;
        public const UInt64 gc_akc = 0x0200000000;
        public const UInt64 gc_nakc = 0x0400000000;
        public const UInt64 gc_praep = 0x0800000000;
        public const UInt64 gc_npraep = 0x1000000000;

        public static UInt64 Parsuj(string kategorieGramatyczneString)
        {
            // Example: "sg:nom:m1" gives 0x1 | 0x4 | 0x200 = 0x205. Names are matched exactly as
            // written, with no trimming or case folding, so " nom" or "Nom" add nothing.
            string[] kategoriaGramatycznaStringTablica = kategorieGramatyczneString.Split(':');
            UInt64 ret = gc_none;
            // Values are ORed, so a repeated name like "sg:sg" still gives sg. An unknown name adds
            // zero and is dropped without error.
            foreach (string kategoriaGramatycznaString in kategoriaGramatycznaStringTablica)
            {
                ret |= ParsujKategorieGramatyczna(kategoriaGramatycznaString);
            }
            return ret;
        }

        /// <summary>
        /// Names exactly one bit. A value with several bits, such as 0x205, or with no bits falls
        /// to the default "none". Callers should first AND with a family mask that leaves one bit,
        /// e.g. 0x205 &amp; gcm_przypadek = 0x4 gives "nom".
        /// </summary>
        public static string ToString(UInt64 kategoriaGramatyczna)
        {
            switch (kategoriaGramatyczna)
            {
                case gc_nom: return "nom";
                case gc_gen: return "gen";
                case gc_dat: return "dat";
                case gc_acc: return "acc";
                case gc_inst: return "inst";
                case gc_loc: return "loc";
                case gc_voc: return "voc";
                case gc_sg: return "sg";
                case gc_pl: return "pl";
                case gc_m1: return "m1";
                case gc_m2: return "m2";
                case gc_m3: return "m3";
                case gc_f: return "f";
                case gc_n: return "n";
                case gc_wok: return "wok";
                case gc_nwok: return "nwok";
                case gc_pri: return "pri";
                case gc_sec: return "sec";
                case gc_ter: return "ter";
                case gc_pos: return "pos";
                case gc_comp: return "comp";
                case gc_sup: return "sup";
                case gc_aff: return "aff";
                case gc_neg: return "neg";
                case gc_nb: return "nb";
                case gc_sp: return "sp";
                case gc_na: return "na";
                case gc_congr: return "congr";
                case gc_rec: return "rec";
                case gc_agl: return "agl";
                case gc_nagl: return "nagl";
                case gc_imperf: return "imperf";
                case gc_perf: return "perf";
                case gc_akc: return "akc";
                case gc_nakc: return "nakc";
                case gc_praep: return "praep";
                case gc_npraep: return "npraep";
                default: return "none";
            }
        }

        /// <summary>
        /// Takes a three-letter family code. An unknown code gives gc_none, an empty mask. No code
        /// maps to gcm_flexClass.
        /// </summary>
        public static UInt64 ParsujMaskeKategorii(string maskaKategoriiGramatycznej)
        { 
            switch(maskaKategoriiGramatycznej)
            {
                case "cas": return gcm_przypadek;
                case "nmb": return gcm_liczba;
                case "gnd": return gcm_rodzaj;
                case "vcl": return gcm_wok;
                case "per": return gcm_osoba;
                case "deg": return gcm_stopien;
                // Here "neg" means the whole negation family, but ParsujKategorieGramatyczna maps
                // the same text to the single gc_neg bit, so the caller's choice of parser decides
                // its meaning.
                case "neg": return gcm_negacja;
                case "inp": return gcm_interp;
                case "acm": return gcm_akomod;
                case "agg": return gcm_agluta;
                case "asp": return gcm_aspekt;
                case "acn": return gcm_akcent;
                case "ppr": return gcm_poprzyim;
                default: return gc_none;
            }
        }

        /// <summary>
        /// Exact inverse of ToString for every single bit. Unknown names give gc_none, and
        /// ToString's "none" also lands on gc_none here, so a zero value round-trips.
        /// </summary>
        public static UInt64 ParsujKategorieGramatyczna(string kategoriaGramatycznaString)
        {
            switch (kategoriaGramatycznaString)
            {                
                case "nom": return gc_nom;
                case "gen": return gc_gen;
                case "dat": return gc_dat;
                case "acc": return gc_acc;
                case "inst": return gc_inst;
                case "loc": return gc_loc;
                case "voc": return gc_voc;
                case "sg": return gc_sg;
                case "pl": return gc_pl;
                case "m1": return gc_m1;
                case "m2": return gc_m2;
                case "m3": return gc_m3;
                case "f": return gc_f;
                case "n": return gc_n;
                case "wok": return gc_wok;
                case "nwok": return gc_nwok;
                case "pri": return gc_pri;
                case "sec": return gc_sec;
                case "ter": return gc_ter;
                case "pos": return gc_pos;
                case "comp": return gc_comp;
                case "sup": return gc_sup;
                case "aff": return gc_aff;
                case "neg": return gc_neg;
                case "nb": return gc_nb;
                case "sp": return gc_sp;
                case "na": return gc_na;
                case "congr": return gc_congr;
                case "rec": return gc_rec;
                case "agl": return gc_agl;
                case "nagl": return gc_nagl;
                case "imperf": return gc_imperf;
                case "perf": return gc_perf;
                case "akc": return gc_akc;
                case "nakc": return gc_nakc;
                case "praep": return gc_praep;
                case "npraep": return gc_npraep;
                default: return gc_none;
            }
        }
	}
}
