/*
 * AmorTag stores a tag as two UInt64 values: a flex class and a bit set of grammatical categories.
 * It can be built by parsing a text form ("class" or "class, categories") or from the two raw
 * values. ToString rebuilds the text form, and GetHashCode combines both values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ManufakturzystaBeta.Data.Amor
{
    [Serializable]
    public class AmorTag : AbstractTag
    {
        public AmorTag(String tagString)
        {
            // Only the first comma splits the string. The part before it is the flex class and the
            // rest is the category list. With no comma, KategoriaGramatyczna is not assigned here.
            int i = tagString.IndexOf(',');

            if (i != -1)
            {
                KlasaFleksyjna = AmorFlexClasses.Parse(tagString.Substring(0, i));
                KategoriaGramatyczna = AmorGrammaticCategories.Parse(tagString.Substring(i + 1).Trim());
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

        /// <summary>
        /// XOR gives equal hashes for equal field pairs. Swapped pairs, such as (a, b) and (b, a),
        /// collide.
        /// </summary>
        public override int GetHashCode()
        {
            return KlasaFleksyjna.GetHashCode() ^ KategoriaGramatyczna.GetHashCode();
        }


        public override string ToString()
        {
            string ret = AmorFlexClasses.ToString(KlasaFleksyjna);

            // With no category bits only the class text is returned, so no dangling ", " appears.
            if (KategoriaGramatyczna == 0)
                return ret;

            List<String> strings = new List<String>();
            // Each mask isolates one category's bits. Parts are always emitted in the fixed order
            // case, person, number, gender, tense, mood, aspect, degree, whatever order the parsed
            // text used.
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_case) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_case));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_person) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_person));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_number) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_number));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_gender) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_gender));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_tense) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_tense));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_mood) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_mood));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_aspect) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_aspect));
            if ((KategoriaGramatyczna & AmorGrammaticCategories.gcm_degree) > 0)
                strings.Add(AmorGrammaticCategories.ToString(KategoriaGramatyczna & AmorGrammaticCategories.gcm_degree));

            // For example, with only case and number set the result is "class,
            // casePart.numberPart".
            return ret + ", " + String.Join(".", strings.ToArray());
        }

    }
}
