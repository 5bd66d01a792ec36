/*
 * Drives the main window and its perspectives through the user interface. Each test builds a
 * project around a tagged file in a data directory, sets it on a shown FormMain, and opens a view
 * by invoking the form's private click handlers through reflection or by clicking menu items. The
 * annotation tests then work the annotator tool, the annotations list, the attributes editor and
 * the schema list dialog, saving and reselecting files to check what was written. The morphology
 * tests check batching under Configuration.TokensLimit and that the tagged file has a .tmp work
 * copy only while its view is open. Dialogs are answered by handlers registered with
 * Helpers.OnDialog before the click that opens them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AnnotatorTool.AnnotationsList;
using LibManufakturzysta.Tools;
using Manufakturzysta;
using ManufakturzystaBeta.Perspectives;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class PerspectiveTests
    {
        /// <summary>
        /// Invokes a private event handler of FormMain by name, with a null sender and empty event
        /// arguments.
        /// </summary>
        static void Handler(FormMain form, string name)
        {
            typeof(FormMain).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
        }

        static MnfProject Project(string dir, string tagged)
        {
            // The project file takes the tagged file's name with the .mpf extension, and the
            // tagged file serves as both document and tagged text.
            MnfProject project = new MnfProject("Projekt", Path.ChangeExtension(tagged, ".mpf"));
            project.Document = tagged;
            project.TaggedFileName = tagged;
            return project;
        }

        [Fact]
        public void AnnotationPerspectiveListsLoadsSavesAddsAndDeletesAnnotationFiles()
        {
            string dir = Helpers.DataDir("luna");
            string tagged = Helpers.TaggedText(dir, "Ala ma kota. Kot śpi.");
            string schema = Path.Combine(dir, "schemat.xml");
            File.Copy(Path.Combine(Helpers.ProgramDir, "files", "Luna.xml"), schema);
            MnfProject project = Project(dir, tagged);
            project.SchemaFileNames.Add(schema);
            string annotations = Path.Combine(dir, "anotacje.xml");
            // An empty annotation file is written first, so the perspective has one file to list
            // and open.
            new AnnotationFile(tagged, annotations, new List<string>()).SaveToFile();
            project.AnnotationFileNames.Add(annotations, new List<string> { schema });
            FormMain form = new FormMain();
            form.Show();
            form.Project = project;

            // Opening the annotation view adds one PerspectiveAnnotation to the form's controls.
            Handler(form, "viewOznaczanieToolStripMenuItem_Click");
            PerspectiveAnnotation per = form.Controls.OfType<PerspectiveAnnotation>().Single();
            ListBox files = Helpers.Field<ListBox>(per, "listBoxFiles");
            Assert.Equal(new object[] { annotations }, files.Items.Cast<object>());

            // Selecting the file loads it into the annotator tool.
            files.SelectedIndex = 0;
            AnnotatorTool.AnnotatorTool tool = Helpers.Field<AnnotatorTool.AnnotatorTool>(per, "annotatorTool1");
            AnnotationsList list = Helpers.Field<AnnotationsList>(per, "annotationsList1");
            // Seven tokens: Ala, ma, kota, full stop, Kot, śpi, full stop.
            Assert.Equal(7, tool.Grid.agTokens.Count);
            Assert.Equal("chunks", list.groups[0].name);
            // The quick-add annotation is named from the schema file name without its extension,
            // two colons, and the annotation name.
            list.SelectedAnnotation = list.groups[0].annotations[0];
            Assert.Equal("schemat::NP", tool.QuickAddAnnotation.Name);
            // Tokens 1 and 2 are selected and the left button is released over token 2, which adds
            // the quick-add annotation over that span.
            Helpers.SelectTokens(tool, 1, 2);
            Helpers.Mouse(tool, "MouseUp", MouseButtons.Left, Helpers.TokenPoint(tool, 2));
            Helpers.SelectAnnotation(tool, Helpers.Use(tool, "schemat::NP"));
            // Selecting the use hands the very same object to the attributes editor.
            Assert.Same(Helpers.Use(tool, "schemat::NP"), Helpers.Field<AnnotatorTool.AnnotationAttributesEditor.AnnotationAttributesEditor>(per, "annotationAttributesEditor1").AnnotationUse);
            Helpers.Field<ToolStripButton>(per, "toolStripButtonFileSave").PerformClick();
            // Clearing and reselecting the file reloads it from disk, so reading back the span 1
            // to 2 shows the save worked.
            files.SelectedIndex = -1;
            files.SelectedIndex = 0;
            AnnotationUse np = Helpers.Use(tool, "schemat::NP");
            Assert.Equal(1, np.From);
            Assert.Equal(2, np.To);

            string added = Path.Combine(dir, "nowy.xml");
            // The new-file dialog is answered by setting its only TextBoxFile to the path and
            // returning OK. The file is then created and added to the project.
            Helpers.OnDialog(f => { Helpers.All<ManufakturzystaBeta.Controls.TextBoxFile>(f).Single().FileName = added; f.DialogResult = DialogResult.OK; });
            Helpers.Field<ToolStripButton>(per, "toolStripButtonNewFile").PerformClick();
            Assert.True(File.Exists(added));
            Assert.True(project.AnnotationFileNames.ContainsKey(added));

            files.SelectedIndex = 1;
            ToolStripButton schemas = Helpers.Field<ToolStripButton>(per, "toolStripButtonSchemasList");
            Assert.True(schemas.Available);
            // Checking the first schema attaches it to the new file, so its chunks group appears
            // in the list.
            Helpers.OnDialog(f => { Helpers.All<CheckedListBox>(f).Single().SetItemChecked(0, true); f.Close(); });
            schemas.PerformClick();
            Assert.Contains(list.groups, g => g.name == "chunks");
            Helpers.SelectTokens(tool, 3, 4);
            // Adds a VP over tokens 3 and 4 through the tool's menu, going by schema, then group,
            // then annotation.
            Helpers.ClickMenu(tool, "schemat", "chunks", "schemat::VP");
            Helpers.Field<ToolStripButton>(per, "toolStripButtonFileSave").PerformClick();
            // Switching to the other file and back reloads the saved one.
            files.SelectedIndex = 0;
            files.SelectedIndex = 1;
            Assert.Equal(3, Helpers.Use(tool, "schemat::VP").From);

            // The confirmation is answered OK, and the file is removed from disk and from the
            // list.
            Helpers.OnDialog(f => f.DialogResult = DialogResult.OK);
            Helpers.Field<ToolStripButton>(per, "toolStripButtonFileDelete").PerformClick();
            Assert.False(File.Exists(added));
            Assert.Equal(1, files.Items.Count);

            // Each of these two buttons hides its panel on this first click.
            Helpers.Field<ToolStripButton>(per, "toolStripButtonFiles").PerformClick();
            Assert.False(Helpers.Field<GroupBox>(per, "groupBoxFiles").Visible);
            Helpers.Field<ToolStripButton>(per, "toolStripButtonAttributes").PerformClick();
            Assert.False(Helpers.Field<Control>(per, "annotationAttributesEditor1").Visible);
            form.Close();
        }

        [Fact]
        public void MorphPerspectiveShowsTheTaggedFileInBatchesAndClosesThroughTheCorpusJobs()
        {
            string dir = Helpers.DataDir("luna");
            string tagged = Helpers.TaggedText(dir, "Ala ma. Kot śpi. Pies je.");
            FormMain form = new FormMain();
            form.Show();
            Application.DoEvents();
            // TokensLimit is static. With 7, the batch takes Ala ma. and Kot śpi., three tokens
            // each, because the third sentence would make 9. It is set back to 1000 at the end.
            Configuration.TokensLimit = 7;
            form.Project = Project(dir, tagged);

            Handler(form, "panelBt1_Click");
            PerspectiveMorph per = form.Controls.OfType<PerspectiveMorph>().Single();
            ManufakturzystaPanel panel = Helpers.All<ManufakturzystaPanel>(per).Single();
            Assert.Equal(new[] { "Ala ma.", "Kot śpi." }, panel.Sentences.Select(s => s.ToString()));
            // While the morph view is open, the tagged file has a .tmp work copy beside it.
            Assert.True(File.Exists(tagged + ".tmp"));

            // The strip's first item loads the next batch, which holds the remaining sentence.
            Helpers.All<ToolStrip>(per).Single().Items[0].PerformClick();
            Assert.Equal(new[] { "Pies je." }, panel.Sentences.Select(s => s.ToString()));

            // Closing the project removes the work copy and clears Project.
            Assert.True(form.CloseCurrentProject());
            Assert.False(File.Exists(tagged + ".tmp"));
            Assert.Null(form.Project);
            Configuration.TokensLimit = 1000;
            form.Close();
        }
        /// <summary>
        /// Returns the text of the sentences in the morph view's panel, and expects exactly one
        /// morph view on the form.
        /// </summary>
        static IEnumerable<string> MorphSentences(FormMain form)
        {
            return Helpers.All<ManufakturzystaPanel>(form.Controls.OfType<PerspectiveMorph>().Single()).Single().Sentences.Select(s => s.ToString());
        }

        [Fact]
        public void AProjectOpenedWhileAnotherIsOpenClosesItAndIsTheOneShown()
        {
            string dir = Helpers.DataDir("luna");
            string first = Helpers.TaggedText(dir, "Ala ma kota.", "a.xml");
            MnfProject second = Project(dir, Helpers.TaggedText(dir, "Pies je.", "b.xml"));
            // The second project is written to disk so it can be opened from a file.
            MnfProject.SerializeProject(second);
            FormMain form = new FormMain();
            form.Show();
            form.Project = Project(dir, first);
            Handler(form, "panelBt1_Click");
            Assert.True(File.Exists(first + ".tmp"));

            // The open dialog starts on the second project's file, and the handler presses its
            // Open button.
            Helpers.Field<OpenFileDialog>(form, "openFileDialog1").FileName = second.ProjectFileName;
            Helpers.OnDialog(f => Helpers.All<Button>(f).Single(b => b.Text == "Open").PerformClick());
            Handler(form, "openToolStripMenuItem_Click");

            // Opening another project closes the first one: its work copy is removed, no morph
            // view remains, and the form holds the second project.
            Assert.False(File.Exists(first + ".tmp"));
            Assert.Empty(form.Controls.OfType<PerspectiveMorph>());
            Assert.Equal(second.ProjectFileName, form.Project.ProjectFileName);
            form.Close();
        }

        [Fact]
        public void AfterCloseTheNextProjectsMorphViewShowsItsSentences()
        {
            string dir = Helpers.DataDir("luna");
            MnfProject second = Project(dir, Helpers.TaggedText(dir, "Pies je.", "b.xml"));
            MnfProject.SerializeProject(second);
            FormMain form = new FormMain();
            form.Show();
            form.Project = Project(dir, Helpers.TaggedText(dir, "Ala ma kota.", "a.xml"));
            Handler(form, "panelBt1_Click");
            // Closes the first project through the close menu item.
            Helpers.Field<ToolStripMenuItem>(form, "closeToolStripMenuItem").PerformClick();

            // Opens the second project as if it were chosen from the recent files menu, whose item
            // text is the project path.
            typeof(FormMain).GetMethod("recentFilesToolStripMenuItem_DropDownItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { null, new ToolStripItemClickedEventArgs(new ToolStripMenuItem(second.ProjectFileName)) });
            Handler(form, "panelBt1_Click");

            // The morph view opened after the switch shows the second project's text.
            Assert.Equal(new[] { "Pies je." }, MorphSentences(form));
            form.Close();
        }

        [Fact]
        public void ViewMenuItemOpensTheMorphView()
        {
            string dir = Helpers.DataDir("luna");
            FormMain form = new FormMain();
            form.Show();
            form.Project = Project(dir, Helpers.TaggedText(dir, "Ala ma kota.", "a.xml"));

            // The menu item opens the morph view for the current project.
            Helpers.Field<ToolStripMenuItem>(form, "gramaticToolStripMenuItem").PerformClick();

            Assert.Equal(new[] { "Ala ma kota." }, MorphSentences(form));
            // Save As is expected to be disabled while this view is shown.
            Assert.False(Helpers.Field<ToolStripMenuItem>(form, "zapiszJakoToolStripMenuItem").Enabled);
            form.Close();
        }

        [Fact]
        public void GoToTokenSelectsTheSentenceHoldingItAndRefusesANumberOutOfRange()
        {
            string dir = Helpers.DataDir("luna");
            FormMain form = new FormMain();
            form.Show();
            // Three sentences of three tokens each give nine tokens, numbered 0 to 8.
            form.Project = Project(dir, Helpers.TaggedText(dir, "Ala ma. Kot śpi. Pies je.", "a.xml"));
            string range = null, refused = null;
            // The handler reads the range label and tries 9, which a second box refuses. It then
            // tries 4, which is accepted.
            Helpers.OnDialog(f =>
            {
                range = Helpers.Field<Label>(f, "labelRange").Text;
                TextBox number = Helpers.Field<TextBox>(f, "textBox1");
                Button go = Helpers.Field<Button>(f, "buttonGo");
                number.Text = "9";
                Helpers.OnDialog(box => { refused = box.Text; box.Close(); });
                go.PerformClick();
                number.Text = "4";
                go.PerformClick();
            });

            Helpers.Field<ToolStripMenuItem>(form, "goToTokenToolStripMenuItem").PerformClick();

            Assert.Equal("Zakres 0-8", range);
            Assert.Equal("Niepoprawny indeks", refused);
            // Token 4 lies in the second sentence (tokens 3 to 5), so sentence index 1 is selected
            // both in the list and in the panel.
            Assert.Equal(1, Helpers.All<ListBox>(form.Controls.OfType<PerspectiveMorph>().Single()).Single().SelectedIndex);
            Assert.Equal(1, form.Controls.OfType<PerspectiveMorph>().Single().Panel.SelectedSentence);
            form.Close();
        }

        [Fact]
        public void SchemaListEditorChecksTheSchemasOfTheSelectedFileAndTheListLoadsThem()
        {
            string dir = Helpers.DataDir("luna");
            string schema = Path.Combine(dir, "schemat.xml");
            File.Copy(Path.Combine(Helpers.ProgramDir, "files", "Luna.xml"), schema);
            // A tagged file with one chunk and one token is enough here.
            File.WriteAllText(Path.Combine(dir, "tekst.xml"), "<chunk><tok><orth>Ala</orth></tok></chunk>");
            MnfProject project = Project(dir, Path.Combine(dir, "tekst.xml"));
            project.SchemaFileNames.Add(schema);
            // The annotation file starts with no schemas.
            project.AnnotationFileNames.Add(Path.Combine(dir, "a.xml"), new List<string>());
            // The perspective is built directly, without FormMain, so the project is set through
            // the static CurrentProject before Open.
            MnfProject.CurrentProject = project;
            PerspectiveAnnotation per = new PerspectiveAnnotation();
            per.Open();
            ListBox files = Helpers.Field<ListBox>(per, "listBoxFiles");
            typeof(ListBox).GetProperty("SelectedIndex").SetValue(files, 0);
            MethodInfo edit = typeof(PerspectiveAnnotation).GetMethod("toolStripButtonSchemasList_Click", BindingFlags.NonPublic | BindingFlags.Instance);
            // The first pass checks the schema and the second unchecks it. Each time, the dialog
            // must show the state left by the pass before, and both the file's schema list and the
            // annotations list follow the new state.
            foreach (bool check in new[] { true, false })
            {
                bool shownChecked = false;
                Helpers.OnDialog(f =>
                {
                    CheckedListBox schemas = Helpers.All<CheckedListBox>(f).Single();
                    shownChecked = schemas.GetItemChecked(0);
                    schemas.SetItemChecked(0, check);
                    f.Close();
                });

                edit.Invoke(per, new object[] { null, EventArgs.Empty });

                Assert.Equal(!check, shownChecked);
                Assert.Equal(check ? new[] { schema } : new string[0], project.AnnotationFileNames[Path.Combine(dir, "a.xml")]);
                Assert.Equal(check, Helpers.Field<AnnotationsList>(per, "annotationsList1").groups.Any(g => g.name == "chunks"));
            }

            // Attaches the schema again, then removes it through the dialog's remove button. The
            // schema leaves the project's list and the file's list alike.
            project.AnnotationFileNames[Path.Combine(dir, "a.xml")].Add(schema);
            Helpers.OnDialog(f =>
            {
                Helpers.All<CheckedListBox>(f).Single().SelectedIndex = 0;
                Helpers.All<ToolStrip>(f).Single().Items.Cast<ToolStripItem>().Single(i => i.Name == "toolStripButtonRemoveSchema").PerformClick();
                f.Close();
            });
            edit.Invoke(per, new object[] { null, EventArgs.Empty });
            Assert.Empty(project.SchemaFileNames);
            Assert.Empty(project.AnnotationFileNames[Path.Combine(dir, "a.xml")]);
        }
    }
}
