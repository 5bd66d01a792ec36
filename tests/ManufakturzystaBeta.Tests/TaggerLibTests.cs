/*
 * Tests for TaggerLib. They check that tagged XML written by TaggedFileWriter reads back the same
 * through TaggedTextReader and Sentencer. They evaluate rule operators and conditions against a
 * three-token sentence, and show how InPW and IntersecPW compare strings and bit values. They
 * cover Tag and Lexem equality and ordering, counting and serialising in the unigram dictionary,
 * numbering in the static word dictionary, and printing for two AmorTag types. ReadChunks is
 * internal so that other test classes can read tagged output with it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using TaggedFileWriter = LibManufakturzysta.Struct.TaggedFileWriter;
using TaggerLib;
using TaggerLib.Readers;
using TaggerLib.Operatory;
using TaggerLib.Slowniki;
using TaggerLib.Warunki;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class TaggerLibTests
    {
        /// <summary>
        /// Reads a tagged file as UTF-8 through a TaggedTextReader wrapped in a Sentencer. GetChunk
        /// returns null at the end, so the loop collects every chunk in file order.
        /// </summary>
        internal static List<Sentence> ReadChunks(string file)
        {
            List<Sentence> sentences = new List<Sentence>();
            using (StreamReader sr = new StreamReader(file, Encoding.UTF8))
            {
                Sentencer sentencer = new Sentencer(new TaggedTextReader(sr));
                for (Sentence s = sentencer.GetChunk(); s != null; s = sentencer.GetChunk()) sentences.Add(s);
            }
            return sentences;
        }

        [Fact]
        public void FileWrittenByTaggedFileWriterReadsBackToTheSameTokens()
        {
            string file = Path.GetTempFileName();
            Token ala = new Token("Ala");
            // The third argument marks the lexem as disambiguated: the first lexem of "Ala" is
            // marked and the second is not, and the read-back token must keep both flags.
            ala.DodajLexem("Ala", "subst:sg:nom:f", true);
            ala.DodajLexem("ala", "subst:sg:voc:f", false);
            Token kot = new Token("kota");
            kot.DodajLexem("kot", "subst:sg:acc:m2", true);
            TaggedFileWriter writer = new TaggedFileWriter(file);
            writer.WriteSentence(new Sentence(new List<Token> { ala }));
            writer.WriteSentence(new Sentence(new List<Token> { kot }));
            // The writer is closed before the file is read back.
            writer.Close();

            List<Sentence> sentences = ReadChunks(file);

            // Each WriteSentence call yields one chunk, so two sentences give two chunks.
            Assert.Equal(2, sentences.Count);
            Token read = sentences[0][0];
            Assert.Equal("Ala", read.Orth);
            Assert.Equal(2, read.Count);
            Assert.Equal("Ala", read.DisambLexem().Base);
            Assert.Equal(ala[0].Tag, read.DisambLexem().Tag);
            Assert.False(read[1].IsDisamb);
            Assert.Equal("kot", sentences[1][0].DisambLexem().Base);
        }
        /// <summary>
        /// Builds "Ala ma kota" as three tokens. Each token has one disambiguated lexem whose base
        /// is the lowercased orth.
        /// </summary>
        static Sentence AlaMaKota()
        {
            List<Token> tokens = new List<Token>();
            foreach (string[] t in new[] { new[] { "Ala", "subst:sg:nom:f" }, new[] { "ma", "fin:sg:ter:imperf" }, new[] { "kota", "subst:sg:acc:m2" } })
            {
                Token token = new Token(t[0]);
                token.DodajLexem(t[0].ToLower(), t[1], true);
                tokens.Add(token);
            }
            return new Sentence(tokens);
        }

        [Fact]
        public void RulesEvaluateOperatorsAndConditionsAtTheSentencePosition()
        {
            Sentence s = AlaMaKota();
            // A value of cfm_pos, used with ProstyOperator to take the class of the token at a
            // position.
            Value klasa = new Value(KlasyFleksyjne.cfm_pos, 0);
            Assert.True(s.PoczątekZdania);
            // Position +1 from the sentence start is token 1, "ma", so the class is cf_fin.
            Operator next = new ProstyOperator(new WzglednaPozycja(s.Pozycja, 1), klasa);
            Assert.Equal(KlasyFleksyjne.cf_fin, next.Wartość(s).First);

            Warunek nextIsVerb = new IntersecPW(new List<Operator> { next }, new List<Operator> { new ConstOperator(new Value(KlasyFleksyjne.cf_fin, 0)) });
            // TestOperator turns a condition into 1 or 0. At the start, token +1 is a verb, so it
            // gives 1.
            Assert.Equal(1UL, new TestOperator(new AndZW(new List<Warunek> { nextIsVerb })).Wartość(s).First);
            Assert.True(s.NastępnyToken);
            // After NastępnyToken the current position is 1, so +1 points at "kota", a noun, and
            // the same condition now gives 0.
            Assert.Equal(0UL, new TestOperator(nextIsVerb).Wartość(s).First);

            Pozycja zmienna = new Pozycja();
            // A range from -5 to 5 with a free position that OnlyBZW moves through it. "Subst or
            // fin" holds for every token, but "subst" alone fails on "ma".
            List<Pozycja> zakres = new List<Pozycja> { new Pozycja(-5), new Pozycja(5), zmienna };
            Operator klasaZmiennej = new ProstyOperator(zmienna, klasa);
            Warunek rzeczownikLubCzasownik = new IntersecPW(new List<Operator> { klasaZmiennej }, new List<Operator> { new ConstOperator(new Value(KlasyFleksyjne.cf_subst | KlasyFleksyjne.cf_fin, 0)) });
            Warunek rzeczownik = new IntersecPW(new List<Operator> { klasaZmiennej }, new List<Operator> { new ConstOperator(new Value(KlasyFleksyjne.cf_subst, 0)) });
            Assert.True(new OnlyBZW(zakres, new List<Warunek> { rzeczownikLubCzasownik }).Sprawdź(s));
            Assert.False(new OnlyBZW(zakres, new List<Warunek> { rzeczownik }).Sprawdź(s));
            Assert.True(new IsBigPW(new ConstOperator(new StringValue("Ala"))).Sprawdź(s));

            Wzorzec wzorzec = new Wzorzec(KlasyFleksyjne.cf_subst, 0);
            wzorzec.DodajOperatory(new List<Operator> { next, klasaZmiennej });
            // The pattern's indexer returns the operators in the order they were added, and null
            // past the end.
            Assert.Same(klasaZmiennej, wzorzec[1]);
            Assert.Null(wzorzec[2]);
        }

        [Fact]
        public void InAndIntersectionCompareStringsByTextAndBitsAsSets()
        {
            Sentence s = AlaMaKota();
            System.Func<Value, Operator> c = v => new ConstOperator(v);
            // Strings compare by text, so "Ala" is not in {"kot"}.
            Assert.False(new InPW(new List<Operator> { c(new StringValue("Ala")) }, new List<Operator> { c(new StringValue("kot")) }).Sprawdź(s));
            // Bit values count as in when their bits fall inside the other set: subst lies within
            // subst|fin.
            Assert.True(new InPW(new List<Operator> { c(new Value(KlasyFleksyjne.cf_subst, 0)) }, new List<Operator> { c(new Value(KlasyFleksyjne.cf_subst | KlasyFleksyjne.cf_fin, 0)) }).Sprawdź(s));
            // Same class bits but a different second field (1 against 2) is not a match.
            Assert.False(new InPW(new List<Operator> { c(new Value(KlasyFleksyjne.cf_subst, 1)) }, new List<Operator> { c(new Value(KlasyFleksyjne.cf_subst, 2)) }).Sprawdź(s));
            // Every left value must be in the right list; "ma" is not, so the result is false.
            Assert.False(new InPW(new List<Operator> { c(new StringValue("Ala")), c(new StringValue("ma")) }, new List<Operator> { c(new StringValue("Ala")), c(new StringValue("kot")) }).Sprawdź(s));
            // No string is shared between the two lists, so the intersection is empty.
            Assert.False(new IntersecPW(new List<Operator> { c(new StringValue("Ala")), c(new StringValue("ma")) }, new List<Operator> { c(new StringValue("kot")), c(new StringValue("pies")) }).Sprawdź(s));
        }

        [Fact]
        public void EqualLexemsAndTagsHashAlikeAndSortByBaseFirst()
        {
            Assert.Contains(new Tag("subst:sg:nom"), new HashSet<Tag> { new Tag("subst:sg:nom") });
            Assert.Contains(new Lexem("kot", "subst:sg:nom"), new HashSet<Lexem> { new Lexem("kot", "subst:sg:nom") });
            Lexem none = null;
            // The overloaded == and != on Lexem accept null on either side without throwing.
            Assert.True(none == null);
            Assert.True(new Lexem("kot", "subst:sg:nom") != none);
            Lexem a = new Lexem("a", "subst:pl:nom");
            // Compare orders by base first: "a" sorts before "b" even though the tags differ.
            Assert.True(a.Compare(a, new Lexem("b", "subst:sg")) < 0);
        }

        [Fact]
        public void DictionariesCountReadingsAndKeepWordNumbers()
        {
            string file = Path.GetTempFileName();
            // The same reading of "kot" appears twice, and the stored value is the raw count 2.0.
            File.WriteAllText(file, "<chunk><tok><orth>kot</orth><lex disamb=\"1\"><base>kot</base><ctag>subst:sg:nom:m2</ctag></lex></tok><tok><orth>kot</orth><lex disamb=\"1\"><base>kot</base><ctag>subst:sg:nom:m2</ctag></lex></tok></chunk>");
            SłownikUnigramowy dict = new SłownikUnigramowy();
            using (StreamReader sr = new StreamReader(file)) dict.Wczytaj(new TaggedTextReader(sr));
            Assert.Equal(2.0, dict["kot"][0].Prawdopodobieństwo);
            // A word that is not in the dictionary gives null.
            Assert.Null(dict["pies"]);
            // The dictionary is serialised over the same temp file and read into a new instance,
            // and the count must survive.
            dict.Serializacja(file);
            SłownikUnigramowy read = new SłownikUnigramowy();
            read.Deserializacja(file);
            Assert.Equal(2.0, read["kot"][0].Prawdopodobieństwo);

            // SlownikSlow is static, so it is cleared first to make numbering start at 0. A
            // duplicate Dodaj returns the existing number, and Index returns uint.MaxValue for an
            // unknown word.
            SlownikSlow.Wyczyść();
            Assert.Equal(0U, SlownikSlow.Dodaj("kot"));
            Assert.Equal(1U, SlownikSlow.Dodaj("pies"));
            Assert.Equal(0U, SlownikSlow.Dodaj("kot"));
            Assert.Equal("pies", SlownikSlow.SłowoNr(1));
            Assert.Equal(uint.MaxValue, SlownikSlow.Index("mysz"));
        }

        [Fact]
        public void TagsParseAndPrint()
        {
            Tag tag = new Tag("subst:sg:nom");
            Assert.Equal(KlasyFleksyjne.cf_subst, tag.KlasaFleksyjna);
            Assert.Equal(tag, new Tag(tag.ToString()));
            Assert.True(new Tag("prep").IsPreposition());

            // The TaggerLib AmorTag prints "sg.nom" as "nom.sg". The ManufakturzystaBeta.Data
            // AmorTag keeps the order it was given, round-trips through ToString, hashes equal,
            // and keeps alternatives such as "nom|acc".
            TaggerLib.Amor.AmorTag amor = new TaggerLib.Amor.AmorTag("subst, sg.nom");
            Assert.Equal("subst, nom.sg", amor.ToString());
            ManufakturzystaBeta.Data.Amor.AmorTag amor2 = new ManufakturzystaBeta.Data.Amor.AmorTag("adj, sg.fem");
            Assert.Equal("adj, sg.fem", amor2.ToString());
            Assert.Equal(amor2, new ManufakturzystaBeta.Data.Amor.AmorTag(amor2.ToString()));
            Assert.Contains(new ManufakturzystaBeta.Data.Amor.AmorTag("adj, sg.fem"), new HashSet<ManufakturzystaBeta.Data.Amor.AmorTag> { amor2 });
            foreach (string text in new[] { "subst, nom|acc.sg.masc", "adj, sg.mn1" })
                Assert.Equal(text, new ManufakturzystaBeta.Data.Amor.AmorTag(text).ToString());
        }
    }
}
