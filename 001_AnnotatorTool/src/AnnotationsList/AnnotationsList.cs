/*
 * Paints groups of annotation types on a white panel docked at the top of an auto-scrolling
 * control; each AGroup paints itself and handles its own hits. A click is passed to every group,
 * and then Refresh sizes the panel to the last group's Bottom so scrolling can reach all of them.
 * LoadSchemaGlobal rebuilds the groups from the global Annotation.Annotations list.
 * LoadSchemaFiles first refills that list from files. Setting SelectedAnnotation repaints the
 * panel and raises OnAnnotationSelected.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Manufakturzysta;

namespace AnnotatorTool.AnnotationsList
{
    /// <summary>
    /// The loaded annotation types in groups; clicking one selects it for quick add.
    /// </summary>
    public class AnnotationsList : UserControl
    {
        public delegate void AnnotationSelectedDelegate(Annotation annotation);
        public event AnnotationSelectedDelegate OnAnnotationSelected = null;

        /// <summary>
        /// List order is paint order, and Refresh takes the panel height from the last entry.
        /// </summary>
        public List<AGroup> groups = new List<AGroup>();
        public Panel panelCanvas;
        private Annotation selectedAnnotation = null;

        public Annotation SelectedAnnotation
        {
            get { return selectedAnnotation; }
            set
            {
                selectedAnnotation = value;
                panelCanvas.Invalidate();
                if (OnAnnotationSelected != null)
                    OnAnnotationSelected(value);
            }
        }

        public AnnotationsList()
        {
            panelCanvas = new Panel();
            panelCanvas.Dock = DockStyle.Top;
            panelCanvas.BackColor = Color.White;
            panelCanvas.Paint += delegate(object sender, PaintEventArgs e)
            {
                foreach (AGroup group in groups) group.Paint(e.Graphics);
            };
            panelCanvas.MouseClick += delegate(object sender, MouseEventArgs e)
            {
                // Iterates over a copy, so the list may change during a Hit without breaking the
                // loop.
                foreach (AGroup group in groups.ToArray()) group.Hit(e.X, e.Y);
                Refresh();
            };
            Controls.Add(panelCanvas);
            AutoScroll = true;
        }

        public override void Refresh()
        {
            // For example, a last group whose Bottom is 240 gives a height of 241; with no groups
            // the height is 0.
            panelCanvas.Height = (int)(groups.Count > 0 ? groups[groups.Count - 1].Bottom + 1 : 0);
            base.Refresh();
        }

        public void Clear()
        {
            groups.Clear();
            // Sets the field directly, so clearing raises no OnAnnotationSelected.
            selectedAnnotation = null;
            Refresh();
        }

        /// <summary>
        /// Groups every visible loaded annotation type by its group, or by its schema when it has no
        /// group.
        /// </summary>
        public void LoadSchemaGlobal()
        {
            groups.Clear();
            Dictionary<string, AGroup> byName = new Dictionary<string, AGroup>();
            foreach (Annotation annotation in Annotation.Annotations)
            {
                if (annotation.Hidden) continue;
                // An annotation with an empty Group and Schema "S" joins group "S". Groups keep
                // the order in which their names are first met.
                string name = string.IsNullOrEmpty(annotation.Group) ? annotation.Schema : annotation.Group;
                if (!byName.ContainsKey(name))
                {
                    byName.Add(name, new AGroup(this, name));
                    groups.Add(byName[name]);
                }
                byName[name].annotations.Add(annotation);
            }
            Refresh();
        }

        public void LoadSchemaFiles(List<string> fileNames)
        {
            // Empties the global Annotation list, which every reader of Annotation.Annotations
            // shares, before loading the files.
            Annotation.Clear();
            Annotation.LoadAnnotationsFiles(fileNames);
            LoadSchemaGlobal();
        }
    }
}
