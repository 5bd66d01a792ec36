/*
 * Drives the main window the way a user would. Private menu items are fetched with Helpers.Field
 * and clicked with PerformClick, and Helpers.OnDialog timers answer the modal dialogs those clicks
 * open. A modal dialog blocks the click until it closes, so each answer must be armed before the
 * click that opens it. Each test builds its own FormMain and works on a fresh copy of the Luna
 * data. Several tests also read and write the static Configuration and the settings file, so they
 * reset TokensLimit around their checks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using LibLuna.Project;
using LibManufakturzysta.Tools;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class FormMainTests
    {
        /// <summary>
        /// Fetches the form's private menu field by name; it fails if no such field exists on
        /// FormMain.
        /// </summary>
        static ToolStripMenuItem MenuItem(FormMain form, string name)
        {
            return Helpers.Field<ToolStripMenuItem>(form, name);
        }

        /// <summary>
        /// Plik → Otwórz dokument Luna… with the file dialog answered by its Open button; a message
        /// shown after it (unknown frames) is closed.
        /// </summary>
        static LunaPerspective OpenLuna(FormMain form, string words)
        {
            // The private file dialog gets the path in advance, so the only thing left for the
            // dialog is its Open button.
            Helpers.Field<OpenFileDialog>(form, "openFileDialog1").FileName = words;
            Timer message = null;
            // The outer answer runs once the file dialog is up. Before pressing Open, it arms a
            // second answer for a message that may follow, so that message is caught as soon as it
            // appears.
            Helpers.OnDialog(f => { message = Helpers.OnDialog(m => m.Close()); Helpers.All<Button>(f).Single(b => b.Text == "Open").PerformClick(); });
            MenuItem(form, "plikiLunaToolStripMenuItem").PerformClick();
            // If no message appeared, the inner timer would keep polling and close the next modal
            // form of the test, so it is stopped here.
            message.Stop();
            // Single fails the test when the form holds no perspective or more than one.
            return form.Controls.OfType<LunaPerspective>().Single();
        }

        [Fact]
        public void SaveAsIsOfferedOnlyWhileALunaDocumentIsOpen()
        {
            FormMain form = new FormMain();
            form.Show();
            OpenLuna(form, Path.Combine(Helpers.DataDir("luna"), "dlg_words.xml"));
            // Save As is enabled while the document is open; closing the document removes its
            // perspective and must disable Save As again.
            Assert.True(MenuItem(form, "zapiszJakoToolStripMenuItem").Enabled);

            MenuItem(form, "closeToolStripMenuItem").PerformClick();

            Assert.Empty(form.Controls.OfType<LunaPerspective>());
            Assert.False(MenuItem(form, "zapiszJakoToolStripMenuItem").Enabled);
            form.Close();
        }

        [Fact]
        public void SaveAndCloseReleasesTheDocumentsPerspectiveSoItsGridGetsNoMoreEvents()
        {
            FormMain form = new FormMain();
            form.Show();
            string dir = Helpers.DataDir("luna");
            LunaPerspective per = OpenLuna(form, Path.Combine(dir, "dlg_words.xml"));

            MenuItem(form, "zapiszIZamknijToolStripMenuItem").PerformClick();

            // The old perspective is disposed, while a second open of the same words file yields a
            // live one, so disposal concerns only the closed document.
            Assert.True(per.IsDisposed);
            Assert.False(OpenLuna(form, Path.Combine(dir, "dlg_words.xml")).IsDisposed);
            form.Close();
        }

        [Fact]
        public void TheShippedFramesSchemaGivesTheTokenMenuItsFramesAndTheNewFrameItem()
        {
            FormMain form = new FormMain();
            form.Show();
            LunaPerspective per = OpenLuna(form, Path.Combine(Helpers.DataDir("luna"), "dlg_words.xml"));

            // Helpers.Item returns null when "[Ramy]" is missing, which makes the next line fail;
            // the frame list must end with the new-frame entry.
            ToolStripMenuItem frames = Helpers.Item(Helpers.Field<ContextMenuStrip>(per.AnnotatorTool, "menuAnnotations").Items, "[Ramy]");
            Assert.NotNull(Helpers.Item(frames.DropDownItems, "Podroz"));
            Assert.Equal("Dodaj nową ramę ...", frames.DropDownItems[frames.DropDownItems.Count - 1].Text);
            MenuItem(form, "closeToolStripMenuItem").PerformClick();
            form.Close();
        }

        [Fact]
        public void StartShowsTheTitledWindowWithItsMenusAndLoadsTheSavedSettings()
        {
            // Stores 77 on disk, then puts 1000 in memory, so reading 77 after start proves the
            // settings were loaded from the file.
            Configuration.TokensLimit = 77;
            Configuration.SaveConfiguration();
            Configuration.TokensLimit = 1000;

            FormMain form = new FormMain();
            form.Show();
            Application.DoEvents();

            Assert.Equal("Manufakturzysta 2.0", form.Text);
            Assert.NotNull(form.Icon);
            // Only Available items are compared, so menus that exist but are hidden do not count.
            Assert.Equal(new[] { "Plik", "O programie" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Where(i => i.Available).Select(i => i.Text));
            Assert.Equal(77, Configuration.TokensLimit);
            form.Close();
        }

        [Fact]
        public void ExitWritesTheSettings()
        {
            FormMain form = new FormMain();
            form.Show();
            Application.DoEvents();
            // Without the file, the 55 read back below can only come from the write made on exit;
            // resetting to 1000 before loading rules out the in-memory value.
            File.Delete(Configuration.FileName);
            Configuration.TokensLimit = 55;

            MenuItem(form, "exitToolStripMenuItem").PerformClick();

            // Exit may either dispose the form or only hide it; both are accepted.
            Assert.True(form.IsDisposed || !form.Visible);
            Configuration.TokensLimit = 1000;
            Configuration.LoadConfiguration();
            Assert.Equal(55, Configuration.TokensLimit);
        }

        [Fact]
        public void ClosingAChangedLunaDocumentAsksAndCancelKeepsItOpen()
        {
            string dir = Helpers.DataDir("luna");
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);
            FormMain form = new FormMain();
            // The project and perspective are handed to the form through its private fields
            // instead of the open menu, so no file dialog is involved.
            typeof(FormMain).GetField("lunaProject", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, project);
            typeof(FormMain).GetField("currentPerspective", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, per);
            form.Controls.Add(per);
            Helpers.SelectTokens(per.AnnotatorTool, 6, 6);
            Helpers.ClickMenu(per.AnnotatorTool, "[Anotacje]", "chunks", "VP");

            string asked = null;
            // Cancel on the question makes CloseCurrentProject return false and leaves the
            // perspective on the form.
            Helpers.OnDialog(f => { asked = f.Text; f.DialogResult = DialogResult.Cancel; });
            Assert.False(form.CloseCurrentProject());
            Assert.Equal("Zamknięcie dokumentu", asked);
            Assert.Contains(per, form.Controls.Cast<Control>());

            // Yes saves and closes, so the perspective is removed and the chunks file gains
            // word_7.
            Helpers.OnDialog(f => f.DialogResult = DialogResult.Yes);
            Assert.True(form.CloseCurrentProject());
            Assert.DoesNotContain(per, form.Controls.Cast<Control>());
            Assert.Contains("word_7", File.ReadAllText(Path.Combine(dir, "dlg_chunks.xml")));
        }

        [Fact]
        public void AnEscapingExceptionIsLoggedAndTheSettingsAreStillSaved()
        {
            string log = Path.Combine(Helpers.ProgramDir, "exception.log");
            string settings = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "config.xml");
            File.Delete(log);
            File.Delete(settings);
            // A Windows Forms timer ticks inside the message loop that Program.Main runs, so its
            // exception escapes from that loop. It stops before throwing, so it fails only once.
            Timer failure = new Timer();
            failure.Interval = 500;
            failure.Tick += delegate { failure.Stop(); throw new InvalidOperationException("awaria testowa"); };
            failure.Start();
            string shown = null;
            // The error box shown for the exception is closed after its title is recorded; Invoke
            // returns only when Main does.
            Helpers.OnDialog(f => { shown = f.Text; f.Close(); });

            typeof(FormMain).Assembly.GetType("ManufakturzystaBeta.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

            Assert.Contains("awaria testowa", File.ReadAllText(log));
            Assert.Equal("Nieoczekiwany błąd", shown);
            // The settings file is looked for beside the executable, while the log is looked for
            // beside the test assembly.
            Assert.True(File.Exists(settings));
        }

        [Fact]
        public void AboutShowsTheProgramNameAndVersionAndClosesWithOK()
        {
            FormMain form = new FormMain();
            form.Show();
            string title = null, text = null;
            Helpers.OnDialog(f =>
            {
                title = f.Text;
                text = string.Join(" ", f.Controls.OfType<Label>().Select(l => l.Text));
                // The labels are read before OK is pressed, because the dialog is gone afterwards.
                f.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
            });

            Helpers.Field<ToolStripMenuItem>(form, "toolStripMenuItemAuthors").PerformClick();

            Assert.Equal("Twórcy", title);
            Assert.Contains("Manufakturzysta 2.0", text);
            form.Close();
        }
    }
}
