using System.Collections.Generic;
using System.IO;
using System.Text;
using TaggedFileWriter = LibManufakturzysta.Struct.TaggedFileWriter;
using TaggerLib;
using TaggerLib.Readers;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class TaggerLibTests
    {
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
            ala.DodajLexem("Ala", "subst:sg:nom:f", true);
            ala.DodajLexem("ala", "subst:sg:voc:f", false);
            Token kot = new Token("kota");
            kot.DodajLexem("kot", "subst:sg:acc:m2", true);
            TaggedFileWriter writer = new TaggedFileWriter(file);
            writer.WriteSentence(new Sentence(new List<Token> { ala }));
            writer.WriteSentence(new Sentence(new List<Token> { kot }));
            writer.Close();

            List<Sentence> sentences = ReadChunks(file);

            Assert.Equal(2, sentences.Count);
            Token read = sentences[0][0];
            Assert.Equal("Ala", read.Orth);
            Assert.Equal(2, read.Count);
            Assert.Equal("Ala", read.DisambLexem().Base);
            Assert.Equal(ala[0].Tag, read.DisambLexem().Tag);
            Assert.False(read[1].IsDisamb);
            Assert.Equal("kot", sentences[1][0].DisambLexem().Base);
        }
    }
}
