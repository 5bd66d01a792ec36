using System;
using System.Collections.Generic;
using TaggerLib;

namespace Manufakturzysta
{
    /// <summary>
    /// The list of sentences a corpus batch is loaded into; sentences may be added from a job's
    /// thread.
    /// </summary>
    public class ManufakturzystaPanel : UserInterface.SentencesList
    {
        public ManufakturzystaPanel()
        {
            Sentences = new List<Sentence>();
        }

        public void DodajZdanie(Sentence zdanie)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<Sentence>(DodajZdanie), zdanie);
                return;
            }
            List<Sentence> sentences = Sentences;
            Sentences = null;
            sentences.Add(zdanie);
            Sentences = sentences;
        }
    }
}
