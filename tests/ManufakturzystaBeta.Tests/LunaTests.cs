/*
 * Checks that Luna documents survive a round trip through the annotator. Each test opens a fresh
 * data copy with Helpers.OpenLuna and edits it through the annotator's own menus, keys and
 * attribute editor. It then saves with Helpers.Save and reads the XML files back, either with the
 * LibLuna readers or as plain text. Token positions are zero-based, while word ids start at 1, so
 * index 0 is word_1 and index 6 is word_7. Dialogs opened by menu items are answered by timers
 * armed just before the click.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using LibLuna.Files;
using LibLuna.Project;
using Manufakturzysta;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class LunaTests
    {
        [Fact]
        public void OpenShowsEveryTurnChunkConceptFrameAndLinkInTheGrid()
        {
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(Helpers.DataDir("luna"), out project);
            AnnotatorTool.AnnotatorTool tool = per.AnnotatorTool;

            // The fixture holds seven tokens in two sentences.
            Assert.Equal(7, tool.Grid.agTokens.Count);
            Assert.Equal(2, tool.Grid.GetSentences().Count);
            AnnotationUse np = Helpers.Use(tool, "NP");
            Assert.Equal(0, np.From);
            Assert.Equal(1, np.To);
            // main is read from the first attribute set of the use.
            Assert.Equal("word_1", np.AttributeValueSets[0].First(kv => kv.Key.Name == "main").Value);
            AnnotationUse ticket = Helpers.Use(tool, "TICKET");
            Assert.Equal("bilet", ticket.AttributeValueSets[0].First(kv => kv.Key.Name == "value").Value);
            AnnotationUse frame = Helpers.Use(tool, "Podroz");
            Assert.Equal("chcieć", frame.Attributes["head"]);
            Dictionary<AnnotationUse, List<AnnotationUse>> links = tool.Grid.GetAnnotationUsesLinks();
            Assert.Equal("cel", links[frame].Single().Annotation.Name);
            AnnotationUse tam = Helpers.Uses(tool).Find(u => u.Annotation.Name == "CITY" && u.From == 6);
            // The CITY on token 6 must be linked to a single use starting at token 5.
            Assert.Equal(5, links[tam].Single().From);
            // Opening alone is not a change.
            Assert.False(per.Changed);
            project.Close();
        }

        [Fact]
        public void WrongNameOrMissingTurnsOpensNothing()
        {
            string dir = Helpers.DataDir("luna");
            File.Copy(Path.Combine(dir, "dlg_words.xml"), Path.Combine(dir, "dlg.xml"));
            // A copy of the words file under a name without the _words suffix is refused, and so
            // is the proper name once the turns file is gone.
            Assert.Throws<IOException>(() => new LunaProject(Path.Combine(dir, "dlg.xml")));
            File.Delete(Path.Combine(dir, "dlg_turns.xml"));
            Assert.Throws<IOException>(() => new LunaProject(Path.Combine(dir, "dlg_words.xml")));
        }

        [Fact]
        public void UnknownFrameElementIsLoggedBesideTheWordsFile()
        {
            string dir = Helpers.DataDir("luna");
            // The schema now allows only skad for Podroz, while the document uses cel, so
            // validation fails and the log beside the words file names that element.
            File.WriteAllText(Path.Combine(dir, "frame_fe.txt"), "Frame = Podroz\nFrameElements = skad\n");
            LunaProject project;
            Helpers.OpenLuna(dir, out project);

            Assert.False(project.ValidateFrames());
            Assert.Contains("Element=cel", File.ReadAllText(Path.Combine(dir, "dlg_words.xml.log")));
            project.Close();
        }

        [Fact]
        public void AnnotationAddedFromTheTokenMenuIsSavedToTheChunksFile()
        {
            string dir = Helpers.DataDir("luna");
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);

            // Tokens 3..5 become an NP chunk read back with From 3, To 5 and main 3.
            Helpers.SelectTokens(per.AnnotatorTool, 3, 5);
            Helpers.ClickMenu(per.AnnotatorTool, "[Anotacje]", "chunks", "NP");
            Assert.True(per.Changed);
            Helpers.Save(per, project);

            LunaFileChunks chunks = new LunaFileChunks(Path.Combine(dir, "dlg_chunks.xml"));
            LibLuna.Struct.LunaChunk added = chunks.Chunks.Values.Single(c => c.From == 3);
            Assert.Equal(5, added.To);
            Assert.Equal("NP", added.Cat);
            Assert.Equal(3, added.Main);
        }

        [Fact]
        public void DeletedConceptAndItsLinkAreSavedAndNoAnaphoraFileIsMadeWithoutLinks()
        {
            string dir = Helpers.DataDir("luna");
            // The anaphora file is removed before opening; because no links remain after the
            // deletion, the save must not create it again.
            File.Delete(Path.Combine(dir, "dlg_anaphoras.xml"));
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);

            Helpers.SelectAnnotation(per.AnnotatorTool, Helpers.Use(per.AnnotatorTool, "TICKET"));
            // Delete acts on the selected annotation through the annotator's own key handler.
            Helpers.Key(per.AnnotatorTool, Keys.Delete);
            Assert.Null(Helpers.Use(per.AnnotatorTool, "TICKET"));
            Assert.True(per.Changed);
            Helpers.Save(per, project);

            LunaFileConcepts concepts = new LunaFileConcepts(Path.Combine(dir, "dlg_attvalue.xml"));
            // Only the two CITY concepts remain once TICKET is gone.
            Assert.Equal(new[] { "CITY", "CITY" }, concepts.Concepts.Values.Select(c => c.Attribute));
            Assert.False(File.Exists(Path.Combine(dir, "dlg_anaphoras.xml")));
            Assert.Contains("concept_id=\"1\"", File.ReadAllText(Path.Combine(dir, "dlg_frames.xml")));
        }

        [Fact]
        public void InsertedWordsAreAChangeAndKeepTurnsAndSpansConsistent()
        {
            string dir = Helpers.DataDir("luna");
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);

            Helpers.SelectTokens(per.AnnotatorTool, 0, 0);
            // A blank entry inserts nothing and is not a change. "No to" then inserts two words
            // before token 0.
            Helpers.OnDialog(f => { f.Controls.OfType<TextBox>().Single().Text = " "; f.DialogResult = DialogResult.OK; });
            Helpers.ClickMenu(per.AnnotatorTool, "Wstaw", "słowa przed ...");
            Assert.False(per.Changed);
            Helpers.OnDialog(f => { f.Controls.OfType<TextBox>().Single().Text = "No to"; f.DialogResult = DialogResult.OK; });
            Helpers.ClickMenu(per.AnnotatorTool, "Wstaw", "słowa przed ...");
            Assert.True(per.Changed);
            Helpers.Save(per, project);

            LunaFileWords words = new LunaFileWords(Path.Combine(dir, "dlg_words.xml"));
            Assert.Equal(new[] { "No", "to", "Dzień", "dobry" }, words.Tokens.Take(4).Select(t => t.Text));
            // Shifted by the two new words, the old word_1..word_2 NP span becomes word_3..word_4,
            // and the first turn now ends at word_4.
            Assert.Contains("words=\"word_1..word_4\"", File.ReadAllText(Path.Combine(dir, "dlg_turns.xml")));
            Assert.Contains("span=\"word_3..word_4\"", File.ReadAllText(Path.Combine(dir, "dlg_chunks.xml")));
        }

        [Fact]
        public void SaveAsWritesTheFilesUnderTheFolderNameAndLeavesTheOriginals()
        {
            string dir = Helpers.DataDir("luna");
            File.WriteAllText(Path.Combine(dir, "dlg.trs"), "trs");
            string original = File.ReadAllText(Path.Combine(dir, "dlg_chunks.xml"));
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);
            Helpers.SelectTokens(per.AnnotatorTool, 6, 6);
            Helpers.ClickMenu(per.AnnotatorTool, "[Anotacje]", "chunks", "VP");
            // DirectoryInfo.Name gives "kopia", which names the saved files, while FullName gives
            // the folder they are written to.
            string target = Path.Combine(dir, "kopia");

            project.Update(per.AnnotatorTool.GetAnnotationUses(), per.AnnotatorTool.Grid.GetAnnotationUsesLinks(), per.AnnotatorTool.Grid.GetSentences());
            DirectoryInfo dirInfo = new DirectoryInfo(target);
            project.Save(dirInfo.FullName, dirInfo.Name);

            // Every Luna file, plus the .trs copy, must exist under the new name.
            foreach (string suffix in new[] { "_words.xml", "_turns.xml", "_chunks.xml", "_attvalue.xml", "_frames.xml", "_anaphoras.xml", ".trs" })
                Assert.True(File.Exists(Path.Combine(target, "kopia" + suffix)), suffix);
            Assert.Contains("word_7", File.ReadAllText(Path.Combine(target, "kopia_chunks.xml")));
            // The original chunks file is left as it was, even though the copy holds the new VP on
            // word_7.
            Assert.Equal(original, File.ReadAllText(Path.Combine(dir, "dlg_chunks.xml")));
            project.Close();
        }
        [Fact]
        public void NewFrameAndFrameElementGoToTheFramesSchemaAndTheMenu()
        {
            string dir = Helpers.DataDir("luna");
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);
            AnnotatorTool.AnnotatorTool tool = per.AnnotatorTool;

            // The new-frame dialog is answered with Rezerwacja, which then appears in the [Ramy]
            // menu and is applied to tokens 2..3.
            Helpers.OnDialog(f => { f.Controls.OfType<TextBox>().Single().Text = "Rezerwacja"; f.DialogResult = DialogResult.OK; });
            Helpers.ClickMenu(tool, "[Ramy]", "Dodaj nową ramę ...");
            Helpers.SelectTokens(tool, 2, 3);
            Helpers.ClickMenu(tool, "[Ramy]", "Rezerwacja");

            AnnotationUse frame = Helpers.Use(tool, "Rezerwacja");
            ContextMenuStrip menuVariant = Helpers.Field<ContextMenuStrip>(tool, "menuVariant");
            // A right click on the frame's grid point sets up the variant menu, whose "Dodaj
            // element" entry adds the element kiedy through another dialog.
            Helpers.Mouse(tool, "MouseClick", MouseButtons.Right, Helpers.UsePoint(tool, frame));
            Helpers.OnDialog(f => { f.Controls.OfType<TextBox>().Single().Text = "kiedy"; f.DialogResult = DialogResult.OK; });
            Helpers.Item(Helpers.Item(menuVariant.Items, "Dodaj element").DropDownItems, "Dodaj nowy element...").PerformClick();

            string schema = File.ReadAllText(Path.Combine(dir, "frame_fe.txt"));
            // Line endings are dropped so the check holds whether the schema was written with \r\n
            // or \n.
            Assert.Contains("Frame = Rezerwacja\nFrameElements = kiedy", schema.Replace("\r", ""));
            Assert.Contains("kiedy", LunaFileFramesSchema.Frames["Rezerwacja"]);
            Assert.True(Annotation.Exists("kiedy", "Rezerwacja", LunaProject.LUNA_SCHEMA_FRAMES));

            File.Delete(Path.Combine(dir, "frame_fe.txt"));
            // A folder with the schema's name makes the next schema write fail, and that failure
            // must surface from the menu click.
            Directory.CreateDirectory(Path.Combine(dir, "frame_fe.txt"));
            Helpers.OnDialog(f => { f.Controls.OfType<TextBox>().Single().Text = "Powrot"; f.DialogResult = DialogResult.OK; });
            Assert.ThrowsAny<Exception>(() => Helpers.ClickMenu(tool, "[Ramy]", "Dodaj nową ramę ..."));
            project.Close();
        }
        [Fact]
        public void ChunkMainFollowsADeletedFirstWordAndAnUnnumberedMainIsSavedOnce()
        {
            string dir = Helpers.DataDir("luna");
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);
            Helpers.SelectTokens(per.AnnotatorTool, 0, 0);
            // Deleting token 0, the NP's first word and its main, must still leave the NP's main
            // reading word_1.
            Helpers.ClickMenu(per.AnnotatorTool, "Usuń", "słowo/a");
            Assert.Equal("word_1", Helpers.Use(per.AnnotatorTool, "NP").AttributeValueSets[0].First(kv => kv.Key.Name == "main").Value);

            Helpers.SelectAnnotation(per.AnnotatorTool, Helpers.Use(per.AnnotatorTool, "VP"));
            // The attribute editor beside the grid holds one picker per attribute; the one for
            // main is edited.
            ComboBox box = Helpers.All<AnnotatorTool.AnnotationAttributesEditor.AttributePicker>(per).Single(p => p.InitialAttribute.Name == "main").Controls.OfType<ComboBox>().Single();
            box.Text = "word_x";
            // Return commits the typed value; word_x names no word, and the saved file must keep
            // it as written.
            Helpers.Key(box, Keys.Return);
            Helpers.Save(per, project);
            string chunks = File.ReadAllText(Path.Combine(dir, "dlg_chunks.xml"));
            Assert.Contains("main=\"word_1\"", chunks);
            Assert.Contains("main=\"word_x\"", chunks);
        }

        [Fact]
        public void FrameElementOnAWordWithNoConceptIsSavedWithItsOwnSpan()
        {
            string dir = Helpers.DataDir("luna");
            string frames = Path.Combine(dir, "dlg_frames.xml");
            // The frame element is moved to word_5 with an empty concept_id; saving without edits
            // must write that span and empty id back.
            File.WriteAllText(frames, File.ReadAllText(frames).Replace("span=\"word_6\" concept_id=\"2\"", "span=\"word_5\" concept_id=\"\""));
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);
            Helpers.Save(per, project);

            Assert.Contains("span=\"word_5\" concept_id=\"\"", File.ReadAllText(frames));
        }

        [Fact]
        public void FrameHeadEditedBesideTheGridIsSavedToTheFramesFile()
        {
            string dir = Helpers.DataDir("luna");
            LunaProject project;
            LunaPerspective per = Helpers.OpenLuna(dir, out project);
            Helpers.SelectAnnotation(per.AnnotatorTool, Helpers.Use(per.AnnotatorTool, "Podroz"));
            AnnotatorTool.AnnotationAttributesEditor.AttributePicker head = Helpers.All<AnnotatorTool.AnnotationAttributesEditor.AttributePicker>(per).Single(p => p.InitialAttribute.Name == "head");
            ComboBox box = head.Controls.OfType<ComboBox>().Single();
            box.Text = "jechać";
            // The edit counts as a change only once Return commits it.
            Helpers.Key(box, Keys.Return);

            Assert.True(per.Changed);
            Helpers.Save(per, project);
            Assert.Contains("head=\"jechać\"", File.ReadAllText(Path.Combine(dir, "dlg_frames.xml")));
        }
    }
}
