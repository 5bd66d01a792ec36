using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AnnotatorTool;
using AnnotatorTool.AnnotationAttributesEditor;
using AnnotatorTool.AnnotationChangeHistory;
using AnnotatorTool.AnnotationsList;
using LibLuna.Project;
using Manufakturzysta;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class AnnotatorToolTests
    {
        static AnnotatorTool.AnnotatorTool Open(out LunaPerspective per)
        {
            LunaProject project;
            per = Helpers.OpenLuna(Helpers.DataDir("luna"), out project);
            return per.AnnotatorTool;
        }

        [Fact]
        public void HoveringATokenShowsItsTooltipAndTheGridDrawsEveryUse()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            Helpers.Mouse(tool, "MouseMove", MouseButtons.None, Helpers.TokenPoint(tool, 5));

            Assert.Contains("Lemma:\tGdańsk", tool.Grid.Hover.GetTooltipText());
            foreach (AnnotationUse use in Helpers.Uses(tool))
                Assert.NotNull(tool.Grid.GetGridAnnotationUse(use));

            tool.Grid.visualNewLineAfterEachSentence = true;
            tool.ResizeGrid();
            Assert.Null(tool.Grid.agTokens[1].anTokenNextInRow);
            Assert.Same(tool.Grid.agTokens[3], tool.Grid.agTokens[2].anTokenNextInRow);
        }

        [Fact]
        public void RightClickOnAVariantSelectorAndHoverOnAFrameGroupOpenTheirMenus()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            System.Drawing.Point selector = Enumerable.Range(0, 200 * 100).Select(i => new System.Drawing.Point(i % 200, i / 200)).First(p => tool.Grid.Hit(p.X, p.Y) is SGridSelector);
            Helpers.Mouse(tool, "MouseClick", MouseButtons.Right, selector);
            Assert.Null(tool.Grid.Selected);

            ToolStripMenuItem frames = Helpers.Item(Helpers.Field<ContextMenuStrip>(tool, "menuAnnotations").Items, "[Ramy]");
            ToolStripMenuItem group = Helpers.Item(frames.DropDownItems, "Podroz");
            typeof(AnnotatorTool.AnnotatorTool).GetMethod("category_MouseEnter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tool, new object[] { group, System.EventArgs.Empty });
        }

        [Fact]
        public void DraggingOverTokensSelectsThemAndQuickAddAnnotatesThem()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            List<ChangeAnnotationAdded> added = new List<ChangeAnnotationAdded>();
            tool.AfterAnnotationAdd += c => added.Add(c);
            tool.QuickAddAnnotation = Annotation.GetAnnotationByName("VP", "chunks", "[Anotacje]");

            Helpers.Mouse(tool, "MouseDown", MouseButtons.Left, Helpers.TokenPoint(tool, 4));
            Helpers.Mouse(tool, "MouseMove", MouseButtons.Left, Helpers.TokenPoint(tool, 3));
            SGridTokens selected = (SGridTokens)tool.Grid.Selected;
            Assert.Equal(3, selected.agTokenFirst.token.Id);
            Assert.Equal(4, selected.agTokenLast.token.Id);
            Helpers.Mouse(tool, "MouseUp", MouseButtons.Left, Helpers.TokenPoint(tool, 3));

            AnnotationUse vp = Helpers.Uses(tool).Single(u => u.Annotation.Name == "VP" && u.From == 3);
            Assert.Equal(4, vp.To);
            Assert.Single(added);
            added[0].Undo();
            Assert.DoesNotContain(vp, Helpers.Uses(tool));
        }

        [Fact]
        public void FrameFromTheMenuRecordsTheLemmaOfItsFirstTokenAsHead()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            Helpers.SelectTokens(tool, 3, 5);
            Helpers.ClickMenu(tool, "[Ramy]", "Podroz");

            AnnotationUse frame = Helpers.Uses(tool).Single(u => u.Annotation.Name == "Podroz" && u.From == 3);
            Assert.Equal("bilet", frame.Attributes["head"]);
        }

        [Fact]
        public void KeysMoveAndResizeTheSelectedAnnotationAndTheChangesUndoAndRedo()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            List<Change> changes = new List<Change>();
            tool.AfterAnnotationMove += c => changes.Add(c);
            tool.AfterAnnotationResize += c => changes.Add(c);
            AnnotationUse ticket = Helpers.Use(tool, "TICKET");
            Helpers.SelectAnnotation(tool, ticket);

            Helpers.Key(tool, Keys.Right);
            Assert.Equal(4, ticket.From);
            Helpers.Key(tool, Keys.V);
            Assert.Equal(5, ticket.To);
            Helpers.Key(tool, Keys.X);
            Assert.Equal(5, ticket.From);
            Helpers.Key(tool, Keys.X);
            Assert.Equal(5, ticket.From);
            Assert.Equal(3, changes.Count);

            AnnotationUse moved = Helpers.Uses(tool).Single(u => u.Annotation.Name == "TICKET");
            changes[2].Undo();
            changes[1].Undo();
            changes[0].Undo();
            moved = Helpers.Uses(tool).Single(u => u.Annotation.Name == "TICKET");
            Assert.Equal(3, moved.From);
            Assert.Equal(3, moved.To);
            changes[0].Redo();
            Assert.Equal(4, Helpers.Uses(tool).Single(u => u.Annotation.Name == "TICKET").From);
        }

        [Fact]
        public void ShiftDragMovesTheAnnotation()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            List<ChangeAnnotationPosition> moves = new List<ChangeAnnotationPosition>();
            tool.AfterAnnotationMove += c => moves.Add(c);
            AnnotationUse ticket = Helpers.Use(tool, "TICKET");
            Helpers.Key(tool, Keys.ShiftKey | Keys.Shift);

            Helpers.Mouse(tool, "MouseDown", MouseButtons.Left, Helpers.UsePoint(tool, ticket));
            Helpers.Mouse(tool, "MouseMove", MouseButtons.Left, Helpers.TokenPoint(tool, 4));
            Helpers.Mouse(tool, "MouseUp", MouseButtons.Left, Helpers.TokenPoint(tool, 4));

            Assert.Equal(4, Helpers.Use(tool, "TICKET").From);
            Assert.Single(moves);
        }

        [Fact]
        public void DeletedAnnotationAndItsLinkComeBackOnUndo()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            ChangeAnnotationDeleted deleted = null;
            tool.AfterAnnotationDelete += c => deleted = c;
            AnnotationUse gdansk = Helpers.Uses(tool).Single(u => u.Annotation.Name == "CITY" && u.From == 5);
            Helpers.SelectAnnotation(tool, gdansk);

            Helpers.Key(tool, Keys.Delete);
            Assert.DoesNotContain(gdansk, Helpers.Uses(tool));

            deleted.Undo();
            AnnotationUse back = Helpers.Uses(tool).Single(u => u.Annotation.Name == "CITY" && u.From == 5);
            AnnotationUse tam = Helpers.Uses(tool).Single(u => u.Annotation.Name == "CITY" && u.From == 6);
            Assert.Equal(5, tool.Grid.GetAnnotationUsesLinks(tam).Single().From);
        }

        [Fact]
        public void ReferencesBetweenConceptsAreAddedAndRemovedFromTheAnnotationMenu()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            AnnotatorTool.AnnotatorStatus.AnnotatorStatus status = per.Controls.OfType<AnnotatorTool.AnnotatorStatus.AnnotatorStatus>().Single();
            List<Change> changes = new List<Change>();
            tool.OnOtherUndoAction += c => changes.Add(c);
            AnnotationUse ticket = Helpers.Use(tool, "TICKET");
            AnnotationUse gdansk = Helpers.Uses(tool).Single(u => u.Annotation.Name == "CITY" && u.From == 5);
            ContextMenuStrip menuVariant = Helpers.Field<ContextMenuStrip>(tool, "menuVariant");

            Helpers.Mouse(tool, "MouseClick", MouseButtons.Right, Helpers.UsePoint(tool, ticket));
            Helpers.Item(menuVariant.Items, "Dodaj powiązanie...").PerformClick();
            Assert.Equal(AnnotatorToolMode.ConceptRelationCreation, tool.Mode);
            Assert.Equal("Tworzenie odwołania", status.Text);
            Helpers.Mouse(tool, "MouseClick", MouseButtons.Left, Helpers.UsePoint(tool, gdansk));
            Assert.Equal(gdansk, tool.Grid.GetAnnotationUsesLinks(ticket).Single());
            Assert.IsType<ChangeReferenceAdded>(changes.Single());

            Helpers.Mouse(tool, "MouseClick", MouseButtons.Right, Helpers.UsePoint(tool, ticket));
            Helpers.Item(menuVariant.Items, "Usuń powiązanie").DropDownItems[0].PerformClick();
            Assert.Empty(tool.Grid.GetAnnotationUsesLinks(ticket));
            changes[1].Undo();
            Assert.Single(tool.Grid.GetAnnotationUsesLinks(ticket));
        }

        [Fact]
        public void FrameElementIsAddedFromTheFrameMenuOverTheNextPressedAnnotation()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            AnnotationUse frame = Helpers.Use(tool, "Podroz");
            AnnotationUse ticket = Helpers.Use(tool, "TICKET");
            ContextMenuStrip menuVariant = Helpers.Field<ContextMenuStrip>(tool, "menuVariant");

            Helpers.Mouse(tool, "MouseClick", MouseButtons.Right, Helpers.UsePoint(tool, frame));
            Helpers.Item(Helpers.Item(menuVariant.Items, "Dodaj element").DropDownItems, "skad").PerformClick();
            Helpers.Mouse(tool, "MouseDown", MouseButtons.Left, Helpers.UsePoint(tool, ticket));
            Helpers.Mouse(tool, "MouseClick", MouseButtons.Left, Helpers.UsePoint(tool, ticket));

            AnnotationUse element = Helpers.Use(tool, "skad");
            Assert.Equal(3, element.From);
            Assert.Contains(element, tool.Grid.GetAnnotationUsesLinks(frame));
        }

        [Fact]
        public void MergeAndDeleteWordsKeepIdsAndSpans()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            Helpers.SelectTokens(tool, 0, 1);
            Helpers.ClickMenu(tool, "Połącz");
            Assert.Equal(6, tool.Grid.agTokens.Count);
            Assert.Equal(0, Helpers.Use(tool, "NP").To);

            Helpers.SelectTokens(tool, 3, 4);
            Helpers.ClickMenu(tool, "Usuń", "słowo/a");
            Assert.Equal(new[] { 0, 1, 2, 3 }, tool.Grid.agTokens.Select(t => t.token.Id));
            Assert.Equal(3, Helpers.Uses(tool).Single(u => u.Annotation.Name == "CITY").From);

            Helpers.SelectTokens(tool, 0, 0);
            Helpers.ClickMenu(tool, "Usuń", "zdanie/a");
            Assert.Equal(3, tool.Grid.agTokens.Count);
            Assert.Single(tool.Grid.GetSentences());
        }

        [Fact]
        public void WordsMergedInsideAnAnnotationOrDeletedPastItsEndLeaveItTheRest()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            Helpers.SelectTokens(tool, 3, 4);
            Helpers.ClickMenu(tool, "Połącz");
            Assert.Equal(4, Helpers.Use(tool, "Podroz").To);

            Helpers.SelectTokens(tool, 4, 5);
            Helpers.ClickMenu(tool, "Usuń", "słowo/a");
            Assert.Equal(3, Helpers.Use(tool, "Podroz").To);
        }

        [Fact]
        public void AttributesEditorChangesValuesAndTypeAndReportsBoth()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            AnnotationAttributesEditor editor = per.Controls.OfType<AnnotationAttributesEditor>().Single();
            ChangeAttributesValues values = null;
            ChangeAnnotationType type = null;
            editor.AfterAttributesValuesChanged += c => values = c;
            editor.AfterAnnotationTypeChanged += c => type = c;
            AnnotationUse np = Helpers.Use(tool, "NP");

            Helpers.SelectAnnotation(tool, np);
            AttributePicker picker = Helpers.All<AttributePicker>(editor).Single();
            Assert.Equal("main", picker.InitialAttribute.Name);
            ComboBox box = picker.Controls.OfType<ComboBox>().Single();
            box.Text = "word_2";
            Helpers.Key(box, Keys.Return);

            Assert.Equal("word_2", np.AttributeValueSets[0].Single().Value);
            Assert.NotNull(values);
            Assert.True(per.Changed);
            values.Undo();
            Assert.Equal("word_1", Helpers.Use(tool, "NP").AttributeValueSets[0].Single().Value);

            Helpers.All<AttributePicker>(editor).Single().Controls.OfType<ComboBox>().Single().Text = "word_3";
            ComboBox types = Helpers.All<ComboBox>(editor).Single(c => c.Name == "cbAnnotationType");
            types.SelectedItem = types.Items.Cast<Annotation>().Single(a => a.Name == "VP");
            Assert.Equal("VP", np.Annotation.Name);
            Assert.NotNull(type);
            Assert.Equal("word_3", np.AttributeValueSets[0].Single().Value);
        }

        [Fact]
        public void AttributesEditorShowsItsHeaderAndButtonsForAUseWithoutRowsAndRemovesTheEditedRow()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            AnnotationAttributesEditor editor = new AnnotationAttributesEditor();
            per.Controls.Add(editor);
            AnnotationUse np = Helpers.Use(tool, "NP");
            np.AttributeValueSets.Clear();
            editor.AnnotationUse = np;
            Assert.True(editor.Height >= Helpers.Field<Panel>(editor, "panelHeader").Height + Helpers.Field<Panel>(editor, "panelButtons").Height);

            Button add = Helpers.All<Button>(editor).Single(b => b.Text == "Dodaj wiersz");
            add.PerformClick();
            add.PerformClick();
            np.AttributeValueSets[1][np.AttributeValueSets[1].Keys.Single()] = "word_2";
            editor.CurrentRow = 0;
            Helpers.All<AttributePicker>(editor).Single().Controls.OfType<ComboBox>().Single().Text = "word_9";
            Helpers.All<Button>(editor).Single(b => b.Text == "Usuń wiersz").PerformClick();
            editor.CurrentRow = -1;
            Assert.Equal("word_2", np.AttributeValueSets.Single().Values.Single());
        }

        [Fact]
        public void StatusFollowsTheSelection()
        {
            LunaPerspective per;
            AnnotatorTool.AnnotatorTool tool = Open(out per);
            AnnotatorTool.AnnotatorStatus.AnnotatorStatus status = per.Controls.OfType<AnnotatorTool.AnnotatorStatus.AnnotatorStatus>().Single();
            Helpers.SelectTokens(tool, 0, 0);
            Assert.Equal("Przenoszenie, modyfikowanie lub zaznaczanie istniejącej anotacji", status.Text);
            tool.Grid.Selected = null;
            Assert.Equal("Wybór zaznaczanej anotacji", status.Text);
        }

        [Fact]
        public void SchemaListShowsTheGroupsAndPicksTheAnnotationForQuickAdd()
        {
            LunaPerspective per;
            Open(out per);
            AnnotationsList list = new AnnotationsList();
            list.Width = 200;
            Annotation picked = null;
            list.OnAnnotationSelected += a => picked = a;
            list.LoadSchemaGlobal();
            Assert.Equal(new[] { "chunks", "[Ramy]", "attvalue" }, list.groups.Select(g => g.name).Take(3));

            typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list.panelCanvas, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 60, (int)(AGroup.rowHeight * 1.5f), 0) });

            Assert.Equal("NP", picked.Name);
            Assert.Equal(picked, list.SelectedAnnotation);
        }
    }
}
