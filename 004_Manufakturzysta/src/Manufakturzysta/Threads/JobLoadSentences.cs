using System.Collections.Generic;
using TaggerLib.Readers;
using TaggerLib;

namespace Manufakturzysta.Threads
{
    class JobLoadSentences: AbstractJob
    {
        public int sentenceOffset = 0;
        public int tokenOffset = 0;
        public CorporaSaver corporaSaver = null;
        public Sentencer sentencer = null;
        public List<Sentence> zdania = null;
        public Sentence bufferedSentence = null;
        public int TokensLimit = 0;
        public ManufakturzystaPanel panel = null;

        public override void Job()
        {
            try
            {
                // The sentences of the previous batch are saved and counted into the offsets
                // before the panel is filled with the next batch.
                for (int i = 0; i < this.zdania.Count; i++)
                {
                    sentenceOffset++;
                    tokenOffset += this.zdania[i].Rozmiar;

                    corporaSaver.WriteSentence(this.zdania[i]);                    
                }
                this.zdania.Clear();
                
                Sentence sen = null;
                if (this.bufferedSentence != null)
                    sen = this.bufferedSentence;
                else
                    sen = sentencer.GetChunk();

                int tokensAlreadyRead = 0;

                int sentences = 0;
                // A sentence is added only if it keeps the batch strictly below TokensLimit; zero
                // means no limit. The first sentence of a batch is always added, however long. The
                // first sentence that would cross the limit is kept in bufferedSentence for the
                // next batch.
                while (sen != null &&
                    (this.TokensLimit == 0 || sentences == 0 || (tokensAlreadyRead + sen.Rozmiar) < this.TokensLimit))
                {
                    sentences++;
                    tokensAlreadyRead += sen.Rozmiar;
                    // Progress is reported only every tenth sentence.
                    if (sentences % 10 == 0)
                    {
                        this.NotifyChange("Wczytano zdań: " + sentences);
                        lock (base.Commands) base.Commands.Enqueue("PROGRESS##" + sentences);
                    }
                    panel.DodajZdanie(sen);
                    sen = sentencer.GetSentence();
                }

                this.bufferedSentence = sen;
            }
            catch (System.Exception e)
            {
                // The form shows the error and counts the job as aborted.
                lock (base.Commands) base.Commands.Enqueue("ERROR##" + e.Message);
            }
        }

    }
}
