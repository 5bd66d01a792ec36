/*
 * Runs the new-project dialog: it gathers a project name, an .mpf save path, a source document,
 * annotation schema files and an analyzer choice. On OK it checks the inputs, builds an MnfProject
 * and, by analyzer, writes or obtains a tagged file named after the project file with a
 * "-morph.xml" suffix. For TaKIPI with tagging on, the external tagger runs as a job inside a
 * ThreadForm. The project-path text box handlers share insideTextBoxProjectFile to pre-select the
 * bare file name on focus and on the first click, and to normalise the path when focus leaves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.IO;
using LibManufakturzysta.Tools;
using LibManufakturzysta.Struct;
using ManufakturzystaBeta.Data.Takipi;
using Manufakturzysta.Threads;


namespace ManufakturzystaBeta.Forms
{
    public partial class FormNewProject : Form
    {
        /// <summary>
        /// Stays null unless buttonCreate_Click gets past all of its input checks; callers read it
        /// through Project.
        /// </summary>
        MnfProject project = null;

        public MnfProject Project
        {
            get { return project; }
        }

        /// <summary>
        /// Set on the first mouse-down inside the box and cleared on Leave, so only that first
        /// click re-selects the file name and later clicks place the caret normally.
        /// </summary>
        bool insideTextBoxProjectFile = false;

        public FormNewProject()
        {
            InitializeComponent();

            // Holds the current directory until the user picks a file; the Leave handler combines
            // relative names with this value.
            saveFileDialog.FileName = Environment.CurrentDirectory;
            textBoxProjectFile.Text = Environment.CurrentDirectory + Path.DirectorySeparatorChar + "nowy_projekt.mpf";
            textBoxProjectName.Text = "Nowy projekt";
            textBoxDocument.OpenFileDialog.Filter = "Pliki tekstowe|*.txt|Pliki XML|*.xml";
            textBoxDocument.TextBox.ReadOnly = true;
            textBoxProjectName.Focus();

            // Index 0 is "Amor", so this also fires SelectedIndexChanged, which disables the
            // tagging check box.
            comboBoxAnalyzer.SelectedIndex = 0;
        }

        private void buttonCreate_Click(object sender, EventArgs e)
        {
            String projectName = textBoxProjectName.Text.Trim();
            // Despite its name, projectFile is the source document path, while fileProject is the
            // .mpf path being created.
            String projectFile = textBoxDocument.FileName.Trim();
            String fileProject = textBoxProjectFile.Text.Trim();

            if (projectName == "")
            {
                MessageBox.Show("Wpisz nazwę projektu", "Uzupełnij brakujące dane", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (fileProject == "")
            {
                MessageBox.Show("Podaj lokalizację i nazwę pliku pod jaką ma być zapisany projekt", "Uzupełnij brakujące dane", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (projectFile == "")
            {
                MessageBox.Show("Wskaż dokument", "Uzupełnij brakujące dane", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            if (!File.Exists(projectFile))
            {
                MessageBox.Show("Wskazany otagowany plik nie istnieje", "Popraw dane", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The tagger path matters only when TaKIPI will actually run; the check box is
            // disabled for the other two analyzers, so they skip this check.
            if (checkBoxTaguj.Enabled && checkBoxTaguj.Checked
                && comboBoxAnalyzer.Text == "TaKIPI"
                && !File.Exists(Configuration.TakipiFileName))
            {
                MessageBox.Show("Ścieżka do taggera nie jest ustawiona", "Problemm z tagowaniem", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            project = new MnfProject(projectName, fileProject);
            project.Document = textBoxDocument.FileName;
            project.SchemaFileNames = listFiles.FileNames;

            if (comboBoxAnalyzer.Text == "Amor")    //If AMOR
            {
                AmorFile a = new AmorFile();
                a.LoadFromFile(projectFile);
                // For example, "C:\p\nowy_projekt.mpf" yields "C:\p\nowy_projekt-morph.xml".
                project.TaggedFileName = Path.GetDirectoryName(fileProject) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fileProject) + "-morph.xml";
                TaggedFileWriter tagged = new TaggedFileWriter(project.TaggedFileName, "amor");
                tagged.WriteSentence(a.tokens);
                tagged.Close();
            }
            else if (comboBoxAnalyzer.Text == "TaKIPI")     //If TaKIPI
            {
                // With tagging off, the chosen document itself is treated as already tagged and
                // used as the tagged file.
                if (checkBoxTaguj.Checked)
                {
                    project.TaggedFileName = Path.GetDirectoryName(fileProject) + Path.DirectorySeparatorChar+Path.GetFileNameWithoutExtension(fileProject) + "-morph.xml";
                    ThreadForm form = new ThreadForm();
                    GenericJob job = new GenericJob();
                    job.Task += new GenericJob.TaskDelegate(job_Task);
                    form.Job = job;
                    form.SetStatus("Trwa tagowanie pliku...");
                    // ShowDialog blocks until the job ends; job_Task reads project.Document and
                    // TaggedFileName, so both must be set before this point.
                    form.ShowDialog();
                }
                else
                    project.TaggedFileName = textBoxDocument.FileName;
            }
            else if (comboBoxAnalyzer.Text == "Prosty tokenizator")
            {
                String doc = File.ReadAllText(projectFile);
                // RemoveEmptyEntries drops the blanks that runs of separators would leave, so "Ala
                // ma\r\nkota" gives exactly "Ala", "ma" and "kota".
                String[] tokens = doc.Split(new char[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                List<SimpleToken> simpleTokens = new List<SimpleToken>();
                for (int i = 0; i < tokens.Length; i++)
                    simpleTokens.Add(new SimpleToken(tokens[i]));

                project.TaggedFileName = Path.GetDirectoryName(fileProject) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fileProject) + "-morph.xml";
                TaggedFileWriter tagged = new TaggedFileWriter(project.TaggedFileName);
                tagged.WriteSentence(simpleTokens);
                tagged.Close();
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void job_Task()
        {
            String doc = File.ReadAllText(project.Document, Encoding.UTF8);
            TaKIPI tagger = new TaKIPI();
            TaKIPI.PathToExe = Configuration.TakipiFileName;
            // Parse returns the tagger's output path; if no file exists there, nothing is moved
            // and no tagged file is created.
            String outputFile = tagger.Parse(project.Document);

            if (File.Exists(outputFile))
            {
                // File.Move throws when the destination exists, so any earlier tagged file is
                // deleted first.
                if (File.Exists(project.TaggedFileName))
                    File.Delete(project.TaggedFileName);
                File.Move(outputFile, project.TaggedFileName);
            }
        }
        private void buttonAnuluj_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void buttonSelectProjectFile_Click(object sender, EventArgs e)
        {
            saveFileDialog.Filter = "Manufakturzysta Project File (*.mpf)|*.mpf";
            saveFileDialog.FileName = textBoxProjectFile.Text;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
                textBoxProjectFile.Text = saveFileDialog.FileName;
        }

        private void textBoxProjectFile_Enter(object sender, EventArgs e)
        {
            // Selects only the bare file name, for example in "C:\p\nowy_projekt.mpf" (21 chars)
            // fn is 16 chars, so the selection starts at 5 and runs 12 chars over "nowy_projekt".
            string fn = Path.GetFileName(textBoxProjectFile.Text);
            string fn2 = Path.GetFileNameWithoutExtension(textBoxProjectFile.Text);
            int dirLen = textBoxProjectFile.Text.Length - fn.Length;
            int fnLen = fn2.Length;
            textBoxProjectFile.SelectionStart = dirLen;
            textBoxProjectFile.SelectionLength = fnLen;
        }

        private void textBoxProjectFile_Leave(object sender, EventArgs e)
        {
            String text = textBoxProjectFile.Text;
            // Appends .mpf whenever the extension differs, so "a.txt" becomes "a.txt.mpf"; a
            // relative result is then resolved against saveFileDialog.FileName.
            if (!Path.GetExtension(text).ToLower().Equals(".mpf"))
                text += ".mpf";
            if (!Path.IsPathRooted(text))
                textBoxProjectFile.Text = Path.Combine(saveFileDialog.FileName, text);
            else
                textBoxProjectFile.Text = text;
            insideTextBoxProjectFile = false;
        }

        private void textBoxProjectFile_MouseClick(object sender, MouseEventArgs e)
        {
        }

        private void textBoxProjectFile_MouseDown(object sender, MouseEventArgs e)
        {
            // Repeats the Enter selection once per focus visit, because the click that gave focus
            // could otherwise move the caret away from it.
            if (!insideTextBoxProjectFile)
            {
                string fn = Path.GetFileName(textBoxProjectFile.Text);
                string fn2 = Path.GetFileNameWithoutExtension(textBoxProjectFile.Text);
                int dirLen = textBoxProjectFile.Text.Length - fn.Length;
                int fnLen = fn2.Length;
                textBoxProjectFile.SelectionStart = dirLen;
                textBoxProjectFile.SelectionLength = fnLen;
                insideTextBoxProjectFile = true;
            }
        }

        /// <summary>
        /// Only TaKIPI can tag the file, so the check box is enabled only when neither of the other
        /// two items is chosen.
        /// </summary>
        private void comboBoxAnalyzer_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxAnalyzer.Text == "Amor")
                checkBoxTaguj.Enabled = false;
            else if (comboBoxAnalyzer.Text == "Prosty tokenizator")
                checkBoxTaguj.Enabled = false;
            else 
                checkBoxTaguj.Enabled = true;
        }
    }
}
