/*
 * Encodes grammatical category values as single bits of a ulong, so that a word form's tags can be
 * held, combined and tested in one number. The gc_ constants are the bits, and each gcm_ field is
 * the OR of the bits of one category, used to test or pick out that category. Parse turns a text
 * tag into bits through TagToBits. ToString turns bits back into names, and TagToMask maps a
 * three-letter category name to its mask.
 */
using System;
using System.Collections.Generic;

namespace ManufakturzystaBeta.Data.Amor
{
    class AmorGrammaticCategories
    {
           /// <summary>
           /// The value of no category, and the result that unknown names give in Parse, TagToBits
           /// and TagToMask.
           /// </summary>
           public const ulong gc_none = 0;
        public const ulong gc_sg = 1;
        public const ulong gc_pl = 2;
        /// <summary>
        /// The masks are static fields rather than constants, so they cannot be used as case
        /// labels. Each one equals the OR of the bits it covers, here sg (1) and pl (2).
        /// </summary>
        public static ulong gcm_number = 3;
        /// <summary>
        /// Holds the same two bits as gcm_number, so unlike the other gc_ values it is not a single
        /// bit. ToString gives "sg|pl" for it.
        /// </summary>
        public const ulong gc_number = 3;
        public const ulong gc_nom = 4;
        public const ulong gc_gen = 8;
        public const ulong gc_dat = 16;
        public const ulong gc_acc = 32;
        public const ulong gc_inst = 64;
        public const ulong gc_loc = 128;
        public const ulong gc_voc = 256;
        /// <summary>
        /// 4 + 8 + 16 + 32 + 64 + 128 + 256, the seven case bits from nom to voc.
        /// </summary>
        public static ulong gcm_case = 508;
        public const ulong gc_m1 = 512;
        public const ulong gc_m2 = 1024;
        public const ulong gc_m3 = 2048;
        public const ulong gc_fem = 4096;
        public const ulong gc_neut = 8192;
        public const ulong gc_masc = 16384;
        public const ulong gc_mn1 = 32768;
        /// <summary>
        /// A single bit, 2^16, like the other values, and gcm_gender includes it.
        /// </summary>
        public const ulong gc_gender = 65536;
        /// <summary>
        /// The eight bits from gc_m1 (512) to gc_gender (65536), mn1 included, so any one of them
        /// sends ToString into its gender branch.
        /// </summary>
        public static ulong gcm_gender = 130560;
        public const ulong gc_1 = 131072;
        public const ulong gc_2 = 262144;
        public const ulong gc_3 = 524288;
        public static ulong gcm_person = 917504;
        public const ulong gc_pos = 1048576;
        public const ulong gc_comp = 2097152;
        public const ulong gc_sup = 4194304;
        public static ulong gcm_degree = 7340032;
        public const ulong gc_imperf = 8388608;
        public const ulong gc_perf = 16777216;
        public static ulong gcm_aspect = 25165824;
        public const ulong gc_ind = 33554432;
        public const ulong gc_imp = 67108864;
        public const ulong gc_cond = 134217728;
        public const ulong gc_inf = 268435456;
        public const ulong gc_pastpart = 536870912;
        public const ulong gc_prespart = 1073741824;
        public static ulong gcm_mood = 2113929216;
        /// <summary>
        /// From here on the values no longer fit in 32 bits (gc_past is 2^32), so every value and
        /// mask must stay a ulong.
        /// </summary>
        public const ulong gc_pres = 2147483648;
        public const ulong gc_past = 4294967296;
        public const ulong gc_fut = 8589934592;
        public static ulong gcm_tense = 15032385536;
        /// <summary>
        /// Has every bit from 1 to 2^36 set, which covers all the values and masks above; the
        /// highest of those is gc_fut at 2^33.
        /// </summary>
        public static ulong gcm_flexClass = 137438953471;

        /// <summary>
        /// Categories are split on '.', and alternatives within a category are split on '|'; the
        /// bits of all the values are joined. Unknown values add nothing. A null tag throws on Split.
        /// </summary>
        public static ulong Parse(string gramaticTag)
        {
            // A tag without '.' gives one part. An empty tag gives one empty part, which adds 0,
            // so the result is gc_none.
            string[] gramaticTagParts = gramaticTag.Split('.');

            // For "sg|pl.nom" the parts are "sg|pl" and "nom", giving 1 | 2 | 4 = 7.
            ulong result = 0;
            foreach (string s in gramaticTagParts)
            {
                string[] gramaticTagBits = s.Split('|');

                foreach (string b in gramaticTagBits)
                {
                    // OR makes repeats harmless, so "nom|nom" still gives 4. Names are matched
                    // case-sensitively, so "Nom" adds nothing.
                    result |= TagToBits(b);
                }
            }
            return result;

        }

        /// <summary>
        /// Gender is checked first because it may hold several bits at once, and these are joined
        /// as "m1|fem". Other values are named bit by bit and joined the same way; an unknown bit
        /// gives "none".
        /// </summary>
        public static string ToString(ulong bits)
        {
            // With any gender bit set, only gender names are returned and all other bits are
            // dropped, so sg with fem (4097) gives "fem".
            if ((bits & gcm_gender) != 0)
            {
                List<string> results = new List<string>();
                if ((bits & gc_m1) != 0) results.Add("m1");
                if ((bits & gc_m2) != 0) results.Add("m2");
                if ((bits & gc_m3) != 0) results.Add("m3");
                if ((bits & gc_fem) != 0) results.Add("fem");
                if ((bits & gc_neut) != 0) results.Add("neut");
                if ((bits & gc_masc) != 0) results.Add("masc");
                if ((bits & gc_mn1) != 0) results.Add("mn1");
                if ((bits & gc_gender) != 0) results.Add("gender");
                return String.Join("|", results.ToArray());
            }

            // Several bits are named one by one and joined the same way, so nom and acc give
            // "nom|acc". The switch then names a single bit.
            if ((bits & (bits - 1)) != 0)
            {
                List<string> names = new List<string>();
                // Bits are tested from 1 upward. The bit != 0 test ends the loop once the shift
                // moves past the top bit; bit <= bits alone would stay true forever when bit 63 of
                // bits is set. A set bit with no name appears as "none" in the joined text.
                for (ulong bit = 1; bit != 0 && bit <= bits; bit <<= 1)
                    if ((bits & bit) != 0) names.Add(ToString(bit));
                return String.Join("|", names.ToArray());
            }
            // Zero also arrives here, because 0 & (0 - 1) is 0, and like any bit without a case it
            // gives "none".
            switch(bits)
            {
                case gc_nom:
                    return "nom";
                case gc_gen:
                    return "gen";
                case gc_dat:
                    return "dat";
                case gc_acc:
                    return "acc";
                case gc_inst:
                    return "inst";
                case gc_loc:
                    return "loc";
                case gc_voc:
                    return "voc";
                case gc_sg:
                    return "sg";
                case gc_pl:
                    return "pl";
                case gc_m1:
                    return "m1";
                case gc_m2:
                    return "m2";
                case gc_m3:
                    return "m3";
                case gc_fem:
                    return "fem";
                case gc_neut:
                    return "neut";
                case gc_masc:
                    return "masc";
                case gc_gender:
                    return "gender";
                case gc_1:
                    return "1";
                case gc_2:
                    return "2";
                case gc_3:
                    return "3";
                case gc_pos:
                    return "pos";
                case gc_comp:
                    return "comp";
                case gc_sup:
                    return "sup";
                case gc_imperf:
                    return "imperf";
                case gc_perf:
                    return "perf";
                case gc_ind:
                    return "ind";
                case gc_imp:
                    return "imp";
                case gc_cond:
                    return "cond";
                case gc_inf:
                    return "inf";
                case gc_pastpart:
                    return "pastpart";
                case gc_prespart:
                    return "prespart";
                case gc_pres:
                    return "pres";
                case gc_past:
                    return "past";
                case gc_fut:
                    return "fut";
                default:
                    return "none";
            }
        }

        /// <summary>
        /// Maps a three-letter category name to the mask of that category, so "cas" gives 508.
        /// Names are case-sensitive and gcm_flexClass has no name. Anything else gives 0, so
        /// AND-ing bits with the result then clears them all.
        /// </summary>
        public static ulong TagToMask(string tag)
        {
            switch(tag)
            {
                case "cas":
                    return gcm_case;
                case "nmb":
                    return gcm_number;
                case "gnd":
                    return gcm_gender;
                case "per":
                    return gcm_person;
                case "deg":
                    return gcm_degree;
                case "asp":
                    return gcm_aspect;
                case "mod":
                    return gcm_mood;
                case "tns":
                    return gcm_tense;
            }

            return 0;
        }


        /// <summary>
        /// Maps one value name to its single bit, and is used by Parse for every alternative. An
        /// unknown or empty name gives 0, so it adds nothing to the OR.
        /// </summary>
        public static ulong TagToBits(string tag)
        {

            switch (tag)
            {
                case "nom":
                    return gc_nom;
                case "gen":
                    return gc_gen;
                case "dat":
                    return gc_dat;
                case "acc":
                    return gc_acc;
                case "inst":
                    return gc_inst;
                case "loc":
                    return gc_loc;
                case "voc":
                    return gc_voc;
                case "sg":
                    return gc_sg;
                case "pl":
                    return gc_pl;
                case "m1":
                    return gc_m1;
                case "m2":
                    return gc_m2;
                case "m3":
                    return gc_m3;
                case "fem":
                    return gc_fem;
                case "neut":
                    return gc_neut;
                case "gender":
                    return gc_gender;
                case "masc":
                    return gc_masc;
                case "mn1":
                    return gc_mn1;
                case "1":
                    return gc_1;
                case "2":
                    return gc_2;
                case "3":
                    return gc_3;
                case "pos":
                    return gc_pos;
                case "comp":
                    return gc_comp;
                case "sup":
                    return gc_sup;
                case "ind":
                    return gc_ind;
                case "imp":
                    return gc_imp;
                case "cond":
                    return gc_cond;
                case "inf":
                    return gc_inf;
                case "pastpart":
                    return gc_pastpart;
                case "prespart":
                    return gc_prespart;
                case "imperf":
                    return gc_imperf;
                case "perf":
                    return gc_perf;
                case "pres":
                    return gc_pres;
                case "past":
                    return gc_past;
                case "fut":
                    return gc_fut;
            }

            return 0;
        }
    }
}
