/*
 * Tests for the project dialogs: the new-project form, the main window, the settings, the schema
 * list and the schema editor. Each test fills private controls found by field name or by type and
 * then presses the form's buttons. Modal windows raised by a click are answered by a callback that
 * is registered with Helpers.OnDialog before the click. Tests read and write the static
 * Configuration values, such as the tagger path, the token limit and the editor mode, so one test
 * sees what an earlier one set. Files are written under the directory returned by
 * Helpers.DataDir("luna").
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibMan1.Project;
using LibManufakturzysta.Tools;
using Manufakturzysta;
using ManufakturzystaBeta.Forms;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class ProjectToolsTests
    {
        /// <summary>
        /// Points at the bundled tagger under the program directory, so the TaKIPI case of the
        /// first test can run.
        /// </summary>
        static string Tagger
        {
            get { return Path.Combine(Helpers.ProgramDir, "Tools", "Takipi", "takipi.exe"); }
        }

        /// <summary>
        /// Fills the new project dialog and presses Utwórz; returns the message shown, if any.
        /// </summary>
        static string Create(FormNewProject form, string name, string projectFile, string document, string analyzer, bool tag)
        {
            // The form is shown first because Button.PerformClick raises Click only when the
            // button can be selected, and that needs a visible form.
            form.Show();
            Helpers.Field<TextBox>(form, "textBoxProjectName").Text = name;
            Helpers.Field<TextBox>(form, "textBoxProjectFile").Text = projectFile;
            Helpers.Field<Controls.TextBoxFile>(form, "textBoxDocument").FileName = document;
            Helpers.Field<ComboBox>(form, "comboBoxAnalyzer").Text = analyzer;
            Helpers.Field<CheckBox>(form, "checkBoxTaguj").Checked = tag;
            string message = null;
            // The callback is registered before the click, because a message box raised in the
            // click handler is modal and would block PerformClick. It records the message text and
            // closes the box. If no dialog appears, message stays null, and callers treat null as
            // success.
            Timer answer = Helpers.OnDialog(f => { message = Helpers.MessageText(f); f.Close(); });
            Helpers.Field<Button>(form, "buttonCreate").PerformClick();
            // Stopping the timer keeps it from answering dialogs that later code opens.
            answer.Stop();
            return message;
        }

        [Fact]
        public void NewProjectIsSavedWithTheTaggedFileOfEachAnalyzer()
        {
            // Each case holds the analyzer name, the input document and the expected joined
            // tokens. The Amor case reads a prepared two-entry .amor file, so it expects only "Ala
            // ma". The other two analyzers read the raw text.
            string dir = Helpers.DataDir("luna");
            string text = Path.Combine(dir, "tekst.txt");
            File.WriteAllText(text, "Ala ma kota.");
            string amor = Path.Combine(dir, "tekst.amor");
            File.WriteAllText(amor, "Ala\n\tAla   subst\nma\n\tmieć   fin\n");
            Configuration.TakipiFileName = Tagger;

            foreach (string[] c in new[] { new[] { "Amor", amor, "Ala ma" }, new[] { "TaKIPI", text, "Ala ma kota." }, new[] { "Prosty tokenizator", text, "Ala ma kota." } })
            {
                FormNewProject form = new FormNewProject();
                // Spaces are removed from the analyzer name, so "Prosty tokenizator" gives
                // ProstyTokenizator.mpf, and the tagged file is expected as
                // ProstyTokenizator-morph.xml in the same folder.
                string projectFile = Path.Combine(dir, c[0].Replace(" ", "") + ".mpf");
                Assert.Null(Create(form, "Projekt " + c[0], projectFile, c[1], c[0], true));
                Assert.Equal(DialogResult.OK, form.DialogResult);
                // The form only builds the project in memory. It is saved here and loaded back, so
                // the assertions check the TaggedFileName that was stored on disk.
                MnfProject.SerializeProject(form.Project);

                MnfProject project = MnfProject.DeserializeProject(projectFile);
                Assert.Equal(Path.Combine(dir, c[0].Replace(" ", "") + "-morph.xml"), project.TaggedFileName);
                Assert.Equal(c[2], string.Join(" ", TaggerLibTests.ReadChunks(project.TaggedFileName).Select(s => s.ToString())));
            }
        }

        [Fact]
        public void NewProjectWithMissingDataOrTaggerBuildsNothing()
        {
            string dir = Helpers.DataDir("luna");
            string text = Path.Combine(dir, "tekst.txt");
            File.WriteAllText(text, "Ala");
            // The tagger path names a file that does not exist, so the last case, which has a
            // valid name and document, fails at the tagger check.
            Configuration.TakipiFileName = Path.Combine(dir, "brak.exe");
            // Each row holds the name, document, analyzer and expected message. Each row fixes the
            // fault of the row before it, so the next check in the order is reached: empty name,
            // then empty document, then missing document, then tagger path.
            string[][] cases = {
                new[] { "", text, "TaKIPI", "Wpisz nazwę projektu" },
                new[] { "P", "", "TaKIPI", "Wskaż dokument" },
                new[] { "P", Path.Combine(dir, "brak.txt"), "TaKIPI", "Wskazany otagowany plik nie istnieje" },
                new[] { "P", text, "TaKIPI", "Ścieżka do taggera nie jest ustawiona" } };
            foreach (string[] c in cases)
            {
                FormNewProject form = new FormNewProject();
                Assert.Equal(c[3], Create(form, c[0], Path.Combine(dir, "p.mpf"), c[1], c[2], true));
                // When validation fails the form leaves Project null.
                Assert.Null(form.Project);
            }
            // None of the failing cases may write a tagged file for p.mpf.
            Assert.False(File.Exists(Path.Combine(dir, "p-morph.xml")));
        }

        [Fact]
        public void OpenedProjectJoinsTheRecentList()
        {
            string dir = Helpers.DataDir("luna");
            MnfProject saved = new MnfProject("Projekt", Path.Combine(dir, "p.mpf"));
            saved.Document = Path.Combine(dir, "dlg_words.xml");
            saved.TaggedFileName = saved.Document;
            MnfProject.SerializeProject(saved);
            FormMain form = new FormMain();

            // The project is loaded into the form before OpenProject is called with the same path.
            // The assertions then check the name, the recent list in Configuration, and the title
            // built as "Manufakturzysta 2.0 - name (path)".
            form.Project = MnfProject.DeserializeProject(saved.ProjectFileName);
            form.OpenProject(saved.ProjectFileName);

            Assert.Equal("Projekt", form.Project.Name);
            Assert.Contains(saved.ProjectFileName, Configuration.LastProjects);
            Assert.Equal("Manufakturzysta 2.0 - Projekt (" + saved.ProjectFileName + ")", form.Text);
        }

        [Fact]
        public void Version1FileOpensWithItsAnnotationsAndAMissingAnnotationFileIsAnError()
        {
            string dir = Helpers.DataDir("luna");
            string tagged = Helpers.TaggedText(dir, "Ala ma kota. Kot ma Alę.");
            // Clears the static annotation state so that the lookup of "NP" below starts from a
            // known state.
            Annotation.Clear();
            AnnotationFile annotations = new AnnotationFile(tagged, Path.Combine(dir, "tekst.annotated.xml"), new List<string>());
            // One NP use with From 4 and To 5. The same numbers are expected back after the
            // project loads the saved file.
            annotations.AnnotationUses.Add(new AnnotationUse(Annotation.GetAnnotationByName("NP"), 4, 5));
            annotations.SaveToFile();

            // The constructor reads tekst.annotated.xml next to the tagged file. Once that file is
            // deleted, the same call throws IOException.
            Man1Project m1p = new Man1Project(tagged);
            Man1Perspective p = new Man1Perspective();
            p.LoadDocument(m1p.document);

            Assert.Equal(2, m1p.Document.Sentences.Count);
            AnnotationUse np = m1p.Document.AnnotationUses.Single();
            Assert.Equal(4, np.From);
            Assert.Equal(5, np.To);
            File.Delete(Path.Combine(dir, "tekst.annotated.xml"));
            Assert.Throws<IOException>(() => new Man1Project(tagged));
        }

        [Fact]
        public void SettingsDialogChangesTheTaggerPathTokensLimitAndEditorMode()
        {
            // Known starting values make the changes made by the dialog visible.
            Configuration.TakipiFileName = "a.exe";
            Configuration.TokensLimit = 1000;
            FormSettings form = new FormSettings();
            // The callback is set up before ShowDialog, which blocks until the dialog closes. The
            // callback edits the dialog's single file box, number box and combo box, then clicks
            // OK.
            Helpers.OnDialog(f =>
            {
                Helpers.All<Controls.TextBoxFile>(f).Single().FileName = "b.exe";
                Helpers.All<NumericUpDown>(f).Single().Value = 300;
                Helpers.All<ComboBox>(f).Single().SelectedItem = EditorMode.Partial;
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });

            form.ShowDialog();

            Assert.Equal("b.exe", Configuration.TakipiFileName);
            Assert.Equal(300, Configuration.TokensLimit);
            Assert.Equal(EditorMode.Partial, Configuration.MorphEditorMode);
            // Puts the editor mode and token limit back to these values so that later tests start
            // from them.
            Configuration.MorphEditorMode = EditorMode.Whole;
            Configuration.TokensLimit = 1000;
        }

        [Fact]
        public void ProjectSchemasDialogEditsTheListOfSchemaFiles()
        {
            FormSchemaAnnotations form = new FormSchemaAnnotations();
            form.FileNames = new List<string> { "a.xml", "b.xml" };
            Helpers.OnDialog(f =>
            {
                ListBox list = Helpers.All<ListBox>(f).Single();
                // Selecting "a.xml" and deleting it leaves only "b.xml".
                list.SelectedIndex = 0;
                Helpers.All<Button>(f).Single(b => b.Text == "Usuń").PerformClick();
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });

            Assert.Equal(DialogResult.OK, form.ShowDialog());
            Assert.Equal(new[] { "b.xml" }, form.FileNames);
            // Assigning null gives an empty list, not null.
            form.FileNames = null;
            Assert.Empty(form.FileNames);
        }

        [Fact]
        public void SchemaEditorSavesAReadableSchemaAndRefusesABrokenOne()
        {
            string dir = Helpers.DataDir("luna");
            string file = Path.Combine(dir, "schemat.xml");
            // The schema is copied so that the edits below change only the copy.
            File.Copy(Path.Combine(Helpers.ProgramDir, "files", "Luna.xml"), file);
            FormSchemaEditor editor = new FormSchemaEditor();
            editor.OpenFile(file);
            TextBox text = editor.Controls.OfType<TextBox>().Single();

            text.Text = text.Text.Replace("\"VP\"", "\"PP\"");
            // The mode is set to 644 with chmod before saving, and read back with stat afterwards,
            // to check that SaveFile keeps the file mode.
            Process.Start("chmod", "644 " + file).WaitForExit();
            editor.SaveFile();
            Assert.Contains("\"PP\"", File.ReadAllText(file));
            Process stat = Process.Start(new ProcessStartInfo("stat", "-c %a " + file) { RedirectStandardOutput = true, UseShellExecute = false });
            Assert.Equal("644", stat.StandardOutput.ReadToEnd().Trim());

            // After a broken schema is typed in, saving must open a dialog with the caption
            // "Błąd". The file must still contain the earlier "PP" text, which shows the broken
            // text was not written.
            text.Text = "<annotations><group name=\"x\"><annotations><annotation name=\"A\"/></annotations></group></annotations>";
            string message = null;
            Helpers.OnDialog(f => { message = f.Text; f.Close(); });
            editor.SaveFile();
            Assert.Equal("Błąd", message);
            Assert.Contains("\"PP\"", File.ReadAllText(file));
        }
    }
}
