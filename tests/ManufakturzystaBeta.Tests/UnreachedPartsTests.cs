/*
 * Tests the annotation grid and the Joskipi helper files. Start hosts an AnnotatorsTool in a
 * 600x400 form and loads a tagged text, an annotation file and a schema. The tests read grid state
 * through static AnnotationGrid members (tokens, hover, selected), so each Start replaces what the
 * previous one set up. Mouse simulates pointer events on the grid panel at a cell's position, and
 * the assertions check the annotation uses after each event.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ManufakturzystaBeta.Data.Joskipi;
using Manufakturzysta;
using Testas;
using Xunit;

namespace ManufakturzystaBeta.Tests
{
    public class UnreachedPartsTests
    {
        /// <summary>
        /// The tool fills the form, which is shown before StartAnnotation loads the three files.
        /// The tool is returned so that tests can send mouse events to it and save.
        /// </summary>
        static AnnotatorsTool Start(string tagged, string annotations, string schema)
        {
            Form form = new Form();
            form.ClientSize = new System.Drawing.Size(600, 400);
            AnnotatorsTool tool = new AnnotatorsTool();
            tool.Dock = DockStyle.Fill;
            form.Controls.Add(tool);
            form.Show();
            tool.StartAnnotation(tagged, annotations, new[] { schema });
            return tool;
        }

        /// <summary>
        /// Calls the protected On&lt;what&gt; handler of Control, such as OnMouseDown, on panelGrid
        /// through reflection, with one click at the cell's horizontal centre. The y value is the
        /// cell's vertical centre unless a y of zero or more is passed.
        /// </summary>
        static void Mouse(AnnotatorsTool tool, string what, int index, MouseButtons button = MouseButtons.Left, float y = -1)
        {
            AnnotationGridCell cell = AnnotationGrid.tokens[index];
            Control panel = Helpers.Field<Panel>(tool, "panelGrid");
            typeof(Control).GetMethod("On" + what, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(panel, new object[] { new MouseEventArgs(button, 1, (int)(cell.x + cell.width / 2), (int)(y < 0 ? cell.Y + cell.height / 2 : y), 0) });
        }

        [Fact]
        public void TestasAnnotatorShowsCellsSelectsHoversAddsAndSavesAnnotations()
        {
            string dir = Helpers.DataDir("luna");
            string tagged = Helpers.TaggedText(dir, "Ala ma kota. Kot śpi.");
            string schema = Path.Combine(dir, "schemat.xml");
            File.Copy(Path.Combine(Helpers.ProgramDir, "files", "Luna.xml"), schema);
            string annotations = Path.Combine(dir, "anotacje.xml");
            AnnotatorsTool tool = Start(tagged, annotations, schema);

            // "Ala ma kota. Kot śpi." gives seven tokens, because each full stop is its own token.
            Assert.Equal(7, AnnotationGrid.tokens.Length);
            Assert.True(AnnotationGrid.tokens[1].x > AnnotationGrid.tokens[0].x);
            Mouse(tool, "MouseMove", 2);
            Assert.Equal("tokens", AnnotationGrid.hover.Type);
            // Pressing and releasing on one cell creates an NP use on that token. Its name carries
            // the schema file's prefix, "schemat::".
            Mouse(tool, "MouseDown", 1);
            Mouse(tool, "MouseUp", 1);
            Assert.Equal("schemat::NP", AnnotationGrid.tokens[1].annUses.Single().annotationUse.Annotation.Name);
            // A click selects the token cell, and selection compares by the cell it wraps.
            Mouse(tool, "MouseClick", 4);
            Assert.True(AnnotationGrid.selected.Contains(new AnnotationGridSelectionTokens(AnnotationGrid.tokens[4])));
            // The same press and release with the right button adds no annotation.
            Mouse(tool, "MouseDown", 5, MouseButtons.Right);
            Mouse(tool, "MouseUp", 5, MouseButtons.Right);
            Assert.Empty(AnnotationGrid.tokens[5].annUses);

            tool.SaveAnnotations(annotations);
            // Reloading the saved file brings back NP ending at token 1 and also shows an "Snt"
            // use, which is the only use on token 4.
            Start(tagged, annotations, schema);

            AnnotationUse np = AnnotationGrid.tokens[1].annUses.Single(a => a.annotationUse.Annotation.Name != "Snt").annotationUse;
            Assert.Equal("schemat::NP", np.Annotation.Name);
            Assert.Equal(1, np.To);
            Assert.Equal("Snt", AnnotationGrid.tokens[4].annUses.Single().annotationUse.Annotation.Name);
        }

        [Fact]
        public void TestasAnnotationGrabbedInItsMiddleMovesByThePointersSteps()
        {
            string dir = Helpers.DataDir("luna");
            AnnotatorsTool tool = Start(Helpers.TaggedText(dir, "Ala ma kota."), Path.Combine(dir, "anotacje.xml"), Path.Combine(Helpers.ProgramDir, "files", "Luna.xml"));
            // Dragging from token 0 to token 1 creates an NP from 0 to 1.
            Mouse(tool, "MouseDown", 0);
            Mouse(tool, "MouseMove", 1);
            Mouse(tool, "MouseUp", 1);
            AnnotationGridAnnUse np = AnnotationGrid.tokens[0].annUses.Single(a => a.annotationUse.Annotation.Name != "Snt");
            Assert.Equal(1, np.annotationUse.To);

            // The press lands on the annotation's own bar, at the y of its first part, over token
            // 1. Moving one cell to the right shifts the whole span by one, from 0..1 to 1..2.
            Mouse(tool, "MouseDown", 1, MouseButtons.Left, np.parts[0].Y + np.parts[0].height / 2);
            Mouse(tool, "MouseMove", 2);
            Mouse(tool, "MouseUp", 2);
            Assert.Equal(1, np.annotationUse.From);
            Assert.Equal(2, np.annotationUse.To);
        }

        [Fact]
        public void TestasAnnotatorStartsASecondDocumentInTheSameControl()
        {
            string dir = Helpers.DataDir("luna");
            string first = Helpers.TaggedText(dir, "Ala ma kota.", "pierwszy.xml");
            string second = Helpers.TaggedText(dir, "Pies je.");
            string schema = Path.Combine(Helpers.ProgramDir, "files", "Luna.xml");
            AnnotatorsTool tool = Start(first, Path.Combine(dir, "a1.xml"), schema);

            // Starting a second document in the same control replaces the grid's tokens with the
            // new text's tokens.
            tool.StartAnnotation(second, Path.Combine(dir, "a2.xml"), new[] { schema });

            Assert.Equal(new[] { "Pies", "je", "." }, AnnotationGrid.tokens.Select(c => c.token.Orth));
        }

        [Fact]
        public void JoskipiExpressionIsSavedAndReadAndTheTokensFileIsRead()
        {
            string file = Path.GetTempFileName();
            JoskipiExpression expression = new JoskipiExpression();
            expression.name = "przymiotnik";
            expression.value = "1";
            expression.expression = "equal(class[0], {adj})";
            // The name, value and expression are saved, then read into a fresh instance.
            // LoadFromFile returns true on success.
            expression.SaveToFile(file);
            JoskipiExpression read = new JoskipiExpression();

            Assert.True(read.LoadFromFile(file));
            Assert.Equal("przymiotnik", read.name);
            Assert.Equal("1", read.value);
            Assert.Equal("equal(class[0], {adj})", read.expression);

            // TokensSequence takes one token per line and skips the empty line, so two tokens
            // remain.
            File.WriteAllText(file, "dobry\n\nkot\n");
            Assert.Equal(new[] { "dobry", "kot" }, new TokensSequence(file).Tokens);
        }
    }
}
