/*
 * Shared support for the window and Luna tests. Fixtures are copied into a fresh temporary folder
 * so that each test may overwrite its files. A Luna document is opened inside a visible host form,
 * and the annotator is driven through its private fields, its protected On* methods and its own
 * context menus. Modal dialogs are answered by polling timers that must be started before the
 * action that shows them. Both helper routes rely on reflection over non-public members, so a
 * renamed field or method makes them fail when they run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using AnnotatorTool;
using LibLuna.Project;
using Manufakturzysta;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ManufakturzystaBeta.Tests
{
    /// <summary>
    /// Test helpers: data files in a fresh folder, a Luna document opened as FormMain opens it, and
    /// the annotator's own handlers reached as the running program reaches them.
    /// </summary>
    static class Helpers
    {
        public static string ProgramDir
        {
            // Fixtures live in the Data, files and Tools folders under this directory.
            get { return Path.GetDirectoryName(typeof(Helpers).Assembly.Location); }
        }

        public static string DataDir(string name)
        {
            // The "N" format gives 32 hex digits without dashes, so every call makes a new, empty
            // folder; nothing here deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "mnf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Only the top-level files of Data/name are copied; subfolders are skipped.
            foreach (string file in Directory.GetFiles(Path.Combine(ProgramDir, "Data", name)))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            return dir;
        }

        /// <summary>
        /// Opens dir/dlg_words.xml the way FormMain's "Otwórz dokument Luna" does.
        /// </summary>
        public static LunaPerspective OpenLuna(string dir, out LunaProject project)
        {
            LunaPerspective lunap = new LunaPerspective();
            // Both schemas are loaded before the document. The frames schema is the copy in dir,
            // so frames added by a test are written there.
            lunap.LoadAnnotationSchema(Path.Combine(ProgramDir, "files", "Luna.xml"));
            lunap.LoadFramesSchema(Path.Combine(dir, "frame_fe.txt"));
            lunap.LoadLunaFrames();
            project = new LunaProject(Path.Combine(dir, "dlg_words.xml"));
            Form form = new Form();
            // The grid is laid out in an 800×600 client area; UsePoint searches x below 800 and y
            // below 400 of it. The host form is never closed here.
            form.ClientSize = new System.Drawing.Size(800, 600);
            lunap.Dock = DockStyle.Fill;
            form.Controls.Add(lunap);
            form.Show();
            lunap.LoadDocument(project.Document);
            // The token menu is built only after the document is loaded; ClickMenu and the menu
            // checks depend on it.
            lunap.AnnotatorTool.CreateAnnotationsContextMenu();
            return lunap;
        }

        public static void Save(LunaPerspective per, LunaProject project)
        {
            // The project is refreshed from the grid's uses, links and sentences, then written and
            // closed, so it cannot be used again afterwards.
            project.Update(per.AnnotatorTool.GetAnnotationUses(), per.AnnotatorTool.Grid.GetAnnotationUsesLinks(), per.AnnotatorTool.Grid.GetSentences());
            project.Save();
            project.Close();
        }

        public static List<AnnotationUse> Uses(AnnotatorTool.AnnotatorTool tool)
        {
            List<AnnotationUse> uses = new List<AnnotationUse>();
            // Uses are nested by sentence, then by variant; they are flattened in that order.
            foreach (List<List<AnnotationUse>> sentence in tool.GetAnnotationUses())
                foreach (List<AnnotationUse> variant in sentence) uses.AddRange(variant);
            return uses;
        }

        public static AnnotationUse Use(AnnotatorTool.AnnotatorTool tool, string name)
        {
            // List.Find gives null when no use has that name, which is how a deleted annotation is
            // detected.
            return Uses(tool).Find(u => u.Annotation.Name == name);
        }

        public static T Field<T>(object o, string name)
        {
            // Only fields of the object's runtime type are searched. A missing name makes GetValue
            // fail on null, and a wrong T fails the cast.
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        public static void Key(Control control, Keys key)
        {
            // Calling the protected OnKeyDown through reflection dispatches to the control's
            // override and raises KeyDown without focus or a real keystroke.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>
        /// Selects tokens first..last as a drag over them does.
        /// </summary>
        public static void SelectTokens(AnnotatorTool.AnnotatorTool tool, int first, int last)
        {
            AGrid grid = tool.Grid;
            // Indices are zero-based positions in agTokens; for example, 6, 6 selects only the
            // seventh token.
            grid.Selected = new SGridTokens(grid.agTokens[first], grid.agTokens[last], grid.agTokens[first]);
        }

        public static void SelectAnnotation(AnnotatorTool.AnnotatorTool tool, AnnotationUse use)
        {
            SGridAnnUse s = new SGridAnnUse(tool.Grid.GetGridAnnotationUse(use));
            // The selection is a sequence that starts and ends at the same use.
            tool.Grid.Selected = new SGridAnnUseSeq(s, s);
        }

        /// <summary>
        /// Clicks the item reached through the given texts in the annotator's token menu.
        /// </summary>
        public static void ClickMenu(AnnotatorTool.AnnotatorTool tool, params string[] path)
        {
            ToolStripItemCollection items = Field<ContextMenuStrip>(tool, "menuAnnotations").Items;
            ToolStripMenuItem item = null;
            foreach (string text in path)
            {
                // Each text is looked up only among the current level's items. With duplicate
                // texts, the last match wins, and a non-menu item with that text fails the cast.
                item = null;
                foreach (ToolStripItem i in items)
                    if (i.Text == text) item = (ToolStripMenuItem)i;
                Assert.NotNull(item);
                items = item.DropDownItems;
            }
            // An empty path leaves item null, so this call fails.
            item.PerformClick();
        }

        /// <summary>
        /// Answers the next modal dialog (the topmost, when one is shown over another): runs answer
        /// on it once it is shown.
        /// </summary>
        public static Timer OnDialog(Action<Form> answer, bool threadForm = false)
        {
            // The Windows Forms timer ticks every 100 ms, but only while a message loop is
            // running, such as the modal loop of the dialog being waited for.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                Form top = null;
                foreach (Form form in Application.OpenForms)
                    if (form.Modal && threadForm == form is Manufakturzysta.Threads.ThreadForm)
                        top = form;
                if (top != null)
                {
                    // Stopping before the answer runs means each timer answers once; if no dialog
                    // ever appears, it keeps ticking until the caller stops it.
                    timer.Stop();
                    answer(top);
                }
            };
            timer.Start();
            return timer;
        }
        /// <summary>
        /// Sends a mouse event to the annotator's grid panel at a point of the grid.
        /// </summary>
        public static void Mouse(AnnotatorTool.AnnotatorTool tool, string what, MouseButtons button, System.Drawing.PointF p)
        {
            Panel panel = Field<Panel>(tool, "panelGrid");
            // One click, no wheel delta; the float coordinates are truncated to whole pixels.
            MouseEventArgs e = new MouseEventArgs(button, 1, (int)p.X, (int)p.Y, 0);
            // what names a protected Control method without its "On" prefix, such as "MouseClick"
            // for OnMouseClick, and the method must take one MouseEventArgs.
            typeof(Control).GetMethod("On" + what, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, new object[] { e });
        }

        public static System.Drawing.PointF TokenPoint(AnnotatorTool.AnnotatorTool tool, int i)
        {
            AGridToken t = tool.Grid.agTokens[i];
            // The point is at the horizontal middle of the token, 3 below its top; a token at x 10
            // with width 40 gives x 30.
            return new System.Drawing.PointF(t.x + t.width / 2, t.y + 3);
        }

        /// <summary>
        /// A point of the grid where the given annotation use is hit.
        /// </summary>
        public static System.Drawing.PointF UsePoint(AnnotatorTool.AnnotatorTool tool, AnnotationUse use)
        {
            // Scans rows top to bottom and even x values left to right, returning the first point
            // that hits the use: at most 80,000 Hit calls.
            for (int y = 0; y < 400; y++)
                for (int x = 0; x < 800; x += 2)
                {
                    SGridAnnUse hit = tool.Grid.Hit(x, y) as SGridAnnUse;
                    if (hit != null && hit.agAnnUse.annuse == use) return new System.Drawing.PointF(x, y);
                }
            throw new InvalidOperationException("annotation not on the grid");
        }

        public static ToolStripMenuItem Item(ToolStripItemCollection items, string text)
        {
            foreach (ToolStripItem i in items)
                if (i.Text == text) return (ToolStripMenuItem)i;
            return null;
        }
        public static IEnumerable<T> All<T>(Control control) where T : Control
        {
            // The search is depth-first, each child before its descendants; the starting control
            // itself is never returned.
            foreach (Control child in control.Controls)
            {
                if (child is T) yield return (T)child;
                foreach (T t in All<T>(child)) yield return t;
            }
        }
        /// <summary>
        /// The text a message box shows (Mono draws it; it is not in a control).
        /// </summary>
        public static string MessageText(Form box)
        {
            foreach (FieldInfo field in box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                if (field.FieldType == typeof(string) && field.GetValue(box) != null && (string)field.GetValue(box) != box.Text)
                    return (string)field.GetValue(box);
            return null;
        }
        /// <summary>
        /// dir/name (tekst.xml unless given): the text tagged by the tagger stand-in, as TaKIPI.Parse
        /// makes it.
        /// </summary>
        public static string TaggedText(string dir, string text, string name = "tekst.xml")
        {
            File.WriteAllText(Path.Combine(dir, "tekst.txt"), text);
            // PathToExe is static, so it stays set for later tests.
            ManufakturzystaBeta.Data.Takipi.TaKIPI.PathToExe = Path.Combine(Helpers.ProgramDir, "Tools", "Takipi", "takipi.exe");
            string tagged = Path.Combine(dir, name);
            // Parse returns the path of its output, which is moved to dir/name; the move fails if
            // that file already exists.
            File.Move(new ManufakturzystaBeta.Data.Takipi.TaKIPI().Parse(Path.Combine(dir, "tekst.txt")), tagged);
            return tagged;
        }
    }
}
