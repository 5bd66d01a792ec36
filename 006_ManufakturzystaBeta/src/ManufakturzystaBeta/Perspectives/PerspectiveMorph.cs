using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using LibManufakturzysta.Tools;
using Manufakturzysta;
using Manufakturzysta.Threads;
using TaggerLib;
using TaggerLib.Readers;

namespace ManufakturzystaBeta.Perspectives
{
    /// <summary>
    /// Shows the project's tagged file sentence by sentence, in batches of
    /// Configuration.TokensLimit tokens read by the corpus jobs.
    /// </summary>
    public class PerspectiveMorph : Perspective
    {
        private ManufakturzystaPanel panel = new ManufakturzystaPanel();
        private TaggedTextReader reader = null;
        private Sentencer sentencer = null;
        private CorporaSaver corporaSaver = null;
        private JobLoadSentences jobLoad = null;

        public PerspectiveMorph()
        {
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add("Następne zdania", null, delegate { LoadSentences(); });
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            Controls.Add(toolStrip);
        }

        public ManufakturzystaPanel Panel
        {
            get { return panel; }
        }

        private void RunJob(AbstractJob job, string status)
        {
            ThreadForm form = new ThreadForm();
            form.Job = job;
            form.SetStatus(status);
            form.ShowDialog();
        }

        /// <summary>
        /// Saves the batch shown and loads the next one.
        /// </summary>
        public void LoadSentences()
        {
            if (jobLoad != null)
                RunJob(jobLoad, "Wczytywanie zdań...");
        }

        public override bool Open()
        {
            if (reader != null || MnfProject.CurrentProject == null || !File.Exists(MnfProject.CurrentProject.TaggedFileName))
                return false;
            string fileName = MnfProject.CurrentProject.TaggedFileName;
            Reader.nr = 0;
            reader = new TaggedTextReader(new StreamReader(fileName, Encoding.UTF8));
            sentencer = new Sentencer(reader);
            corporaSaver = new CorporaSaver(fileName);
            jobLoad = new JobLoadSentences();
            jobLoad.corporaSaver = corporaSaver;
            jobLoad.sentencer = sentencer;
            jobLoad.zdania = panel.Sentences;
            jobLoad.TokensLimit = Configuration.TokensLimit;
            jobLoad.panel = panel;
            LoadSentences();
            return true;
        }

        public override bool Close()
        {
            if (reader != null)
            {
                JobCloseCorpus job = new JobCloseCorpus();
                job.zdania = panel.Sentences;
                job.corporaSaver = corporaSaver;
                job.reader = reader;
                RunJob(job, "Zamykanie korpusu...");
                panel.Sentences = new List<Sentence>();
                reader = null;
                jobLoad = null;
            }
            return true;
        }
    }
}
