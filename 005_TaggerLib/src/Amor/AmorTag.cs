/*
 * Builds a tag from text of the form "flex class, categories" or from two raw 64-bit values, and
 * turns it back into that text. AmorFlexClasses and AmorGrammaticCategories parse and print each
 * part. This class only splits the two parts apart, joins them again and fixes the order of the
 * category groups on output.
 */
using System;
using System.Collections.Generic;
using ManufakturzystaBeta.Data.Amor;

namespace TaggerLib.Amor
{
    [Serializable]
    public class AmorTag : Tag
    {
        /// <summary>
        /// Splits at the first comma only: "a, b" gives "a" for the flex class and "b" for the
        /// categories. Only the category part is trimmed, so a space before the comma stays in the
        /// flex class text. Without a comma this constructor never assigns the category, so the
        /// property keeps whatever value it already had.
        /// </summary>
        public AmorTag(string tagString)
        {
            Int32 kommaPos = tagString.IndexOf(',');
            if (kommaPos != -1)
            {
                KlasaFleksyjna = AmorFlexClasses.Parse(tagString.Substring(0,kommaPos));
                KategoriaGramatyczna = AmorGrammaticCategories.Parse(tagString.Substring(kommaPos + 1).Trim());
            }
            else
            {
                KlasaFleksyjna = AmorFlexClasses.Parse(tagString);
            }
        }
        
        public AmorTag(UInt64 klasaFleksyjna, UInt64 kategoriaGramatyczna)
        {
            KlasaFleksyjna = klasaFleksyjna;
            KategoriaGramatyczna = kategoriaGramatyczna;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            string klasaFleksyjna = AmorFlexClasses.ToString(KlasaFleksyjna);
            // With no category bits the output is just the flex class name, with no trailing
            // comma.
            if (KategoriaGramatyczna == AmorGrammaticCategories.gc_none) return klasaFleksyjna;
            // Each group mask below isolates one group. Nonzero groups are printed in the fixed
            // order case, person, number, gender, tense, mood, aspect, degree, whatever order the
            // bits were set in. Bits outside these eight masks are not printed.
            List<string> kategorie = new List<string>();
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_case) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_case));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_person) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_person));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_number) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_number));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_gender) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_gender));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_tense) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_tense));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_mood) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_mood));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_aspect) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_aspect));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_degree) != AmorGrammaticCategories.gc_none)
                kategorie.Add(AmorGrammaticCategories.ToString(
                    KategoriaGramatyczna & AmorGrammaticCategories.gcm_degree));
            // Example: a flex class printed as F, with one case bit and one number bit set, gives
            // "F, <case>.<number>": the groups are joined by dots after a comma and a space.
            return klasaFleksyjna + ", " + String.Join(".", kategorie.ToArray());
        }
    }
}
