/*
 * Saves the corpus on close by writing, in this order, the sentences held in memory, the buffered
 * sentence and every chunk still left in the sentencer, then its remaining raw text, before
 * closing both streams and calling ReplaceFile.
 */
using System.Collections.Generic;
using TaggerLib;
using TaggerLib.Readers;

namespace Manufakturzysta.Threads
{
    class JobSaveCloseCorpus : AbstractJob
    {
        public List<Sentence> zdania = null;
        public CorporaSaver corporaSaver = null;
        public TaggedTextReader reader = null;
        public Sentence bufferedSentence = null;
        public Sentencer sentencer = null;

        public override void Job()
        {
            NotifyChange("Zapisuje zdania...");

            for (int i = 0; i < this.zdania.Count; i++)
                this.corporaSaver.WriteSentence(this.zdania[i]);

            // The buffered sentence goes after the in-memory ones and before the sentencer's next
            // chunk; the field is cleared so it cannot be written twice.
            if (this.bufferedSentence != null)
            {
                this.corporaSaver.WriteSentence(this.bufferedSentence);
                this.bufferedSentence = null;
            }

            Sentence sentence = this.sentencer.GetChunk();
            while (sentence != null)
            {
                this.corporaSaver.WriteSentence(sentence);
                sentence = this.sentencer.GetChunk();
            }

            this.corporaSaver.WriteRaw(this.sentencer.BefTokStr);
            this.corporaSaver.Close();
            this.reader.stream.Close();
            this.corporaSaver.ReplaceFile();            
        }
    }   //class JobSaveCloseCorpus
}
