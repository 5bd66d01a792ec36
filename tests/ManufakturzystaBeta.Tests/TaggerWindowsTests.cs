/*
 * Drives two tagger windows through their controls. The first is a task list that runs a single
 * file-to-file tagging job and reports its status. The second is a console whose tagged output
 * must equal the string returned by calling its static Tag function directly.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibManufakturzysta.Tools;
using ManufakturzystaBeta.Forms;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class TaggerWindowsTests
    {
        [Fact]
        public void TaggerTaskWindowRunsASingleFileTaskAndShowsItsStatus()
        {
            string dir = Helpers.DataDir("luna");
            File.WriteAllText(Path.Combine(dir, "wej.txt"), "Ala ma kota.");
            Configuration.TakipiFileName = Path.Combine(Helpers.ProgramDir, "Tools", "Takipi", "takipi.exe");
            FormTakipi form = new FormTakipi();
            form.Show();
            // The file boxes are taken in control order: the first is the input file and the
            // second is the output file.
            Controls.TextBoxFile[] boxes = Helpers.All<Controls.TextBoxFile>(form).ToArray();
            boxes[0].FileName = Path.Combine(dir, "wej.txt");
            boxes[1].FileName = Path.Combine(dir, "wyj.xml");
            ListView tasks = Helpers.All<ListView>(form).Single();

            Helpers.All<Button>(form).Single(b => b.Text == "Dodaj").PerformClick();
            // Column 0 shows the task kind and column 3 shows its status after the run.
            Assert.Equal("pojedyńczy", tasks.Items[0].SubItems[0].Text);
            Helpers.All<Button>(form).Single(b => b.Text == "Uruchom").PerformClick();

            Assert.Equal("gotowe", tasks.Items[0].SubItems[3].Text);
            // The tagger splits off punctuation, so "kota." reads back as "kota" and ".".
            Assert.Equal("Ala ma kota .", string.Join(" ", TaggerLibTests.ReadChunks(Path.Combine(dir, "wyj.xml"))[0].ToArray().Select(t => t.Orth)));
            form.Close();
        }

        [Fact]
        public void TaggerConsoleStartsTheLibraryTagsTypedTextAndShowsItColoured()
        {
            FormTakipiConsole form = new FormTakipiConsole();
            form.Show();
            // DoEvents lets the shown form handle pending messages before the taggerLoaded flag is
            // checked.
            Application.DoEvents();
            Assert.True(Helpers.Field<bool>(form, "taggerLoaded"));

            Helpers.Field<TextBox>(form, "textBox1").Text = "Żółw o 8:00 śpi.";
            Helpers.Field<Button>(form, "buttonTag").PerformClick();

            RichTextBox result = Helpers.Field<RichTextBox>(form, "richTextBox");
            Assert.Contains("<orth>Żółw</orth>", result.Text);
            // Tag returns a pointer to an ANSI string, and the text box must show exactly that
            // string.
            Assert.Equal(System.Runtime.InteropServices.Marshal.PtrToStringAnsi(FormTakipiConsole.Tag("Żółw o 8:00 śpi.")), result.Text);
            form.Close();
            // Closing a form that was opened with Show disposes it.
            Assert.True(form.IsDisposed);
        }
    }
}
