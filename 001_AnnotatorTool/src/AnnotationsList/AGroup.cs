/*
 * A collapsible group in the annotations list panel, drawn as a header row and, when expanded, one
 * row per annotation. Positions are computed on demand. Top is the previous group's Bottom, so
 * expanding, collapsing or changing the contents of one group shifts every later group. Paint
 * draws the header with a +/- box and the rows, highlighting the parent's selected annotation. Hit
 * turns a click into either a toggle of the group or a selection change.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Manufakturzysta;

namespace AnnotatorTool.AnnotationsList
{
    /// <summary>
    /// Grupa anotacji gotowa do użycia.
    /// </summary>
    public class AGroup
    {
        private AnnotationsList parent = null;

        public float Top
        {
            get
            {
                // The group must be in parent.groups; otherwise IndexOf gives -1 and the index
                // below is out of range. Top recurses through every earlier group's Bottom back to
                // the first group.
                int groupId = parent.groups.IndexOf(this);

                if (groupId == 0)
                    return 0;

                return parent.groups[groupId-1].Bottom;
            }
        }

        public float Bottom
        {
            get { return Top + Height; }
        }

        public float Height
        {
            get
            {
                if (Collapsed == true)
                    return rowHeight;
                // One header row plus one row per annotation. With rowHeight 20 and 3 annotations
                // the height is 80; collapsed, it is 20.
                return (rowHeight) * (annotations.Count + 1);
            }
        }

        /// <summary>
        /// Static, so it is shared by all groups; both drawing and hit-testing use it.
        /// </summary>
        public static float rowHeight = 20;

        public string name;
        public bool Collapsed = false;

        public List<Annotation> annotations = new List<Annotation>();

        public AGroup(AnnotationsList parent, string name)
        {
            this.name = name;
            this.parent = parent;
        }

        /// <summary>
        ///  Rysowanie na panelu.
        /// </summary>
        public void Paint(Graphics g)
        {
            float top = Top;

            g.DrawRectangle(Pens.DarkGray, 0, top, parent.panelCanvas.Width, rowHeight);

            // The 9×9 box at offset (5,5) in the header is the same area Hit tests for toggling.
            g.FillRectangle(Brushes.White, 5, top+5, 9, 9);
            g.DrawRectangle(Pens.DarkGray, 5, top+5, 9, 9);

            string text = Collapsed ? "+" : "-";
            SizeF textBoxSize = g.MeasureString (text, parent.Font);
            // Centres the sign inside the box using its measured size.
            g.DrawString(text, parent.Font, Brushes.Black, 5 + (9 - textBoxSize.Width)/2, top + 5 + (9 - textBoxSize.Height)/2);

            g.DrawString(name, parent.Font, Brushes.Black, 20, top+2);

            if (Collapsed == false)
                for (int id = 0; id < annotations.Count; id++)
                {
                    top += rowHeight;

                    // A 40-pixel swatch in the annotation's colour; the rest of the row is white,
                    // or light blue for the parent's selected annotation.
                    g.FillRectangle(new SolidBrush(annotations[id].Color), 0, top, 40, rowHeight );

                    Brush bDefault = Brushes.White;
                    if (parent.SelectedAnnotation == annotations[id])
                        bDefault = Brushes.LightBlue;

                    g.FillRectangle(bDefault, 40, top, parent.panelCanvas.Width - 40, rowHeight);

                    g.DrawRectangle(Pens.DarkGray, 0, top, parent.panelCanvas.Width, rowHeight);

                    g.DrawString(annotations[id].Name, parent.Font, Brushes.Black, RectangleF.FromLTRB(43, top + 2, parent.panelCanvas.Width - 10, top + rowHeight - 5));

                    // The text area is the panel width minus a 10-pixel right margin, the 40-pixel
                    // swatch and a 3-pixel indent. A name wider than that gets "..." near the
                    // right edge.
                    if (g.MeasureString(annotations[id].Name, parent.Font).Width > parent.panelCanvas.Width - 10 - 40 - 3)
                        g.DrawString("...", parent.Font, Brushes.Black, parent.panelCanvas.Width - 15, top + 3);
                }
        }

        public void Hit(float x, float y)
        {
            // The comparisons are strict, so a click exactly on a group boundary belongs to
            // neither group. When the group is collapsed, Bottom is one row below Top, so only
            // header clicks reach this point.
            if (Top < y && y < Bottom)
            {
                float top = Top;

                if (top + 5 < y && y < top + 14 && 5 < x && x < 15)
                {
                    Collapsed = !Collapsed;

                    // Toggling changes this group's height and the Top of every later group, so
                    // the whole list is refreshed.
                    parent.Refresh();

                    return;
                }
                else
                {
                    Annotation a = null;

                    int index = 0;

                    while (index < annotations.Count && a == null)
                    {
                        // Annotation i spans top+(i+1)·rowHeight to top+(i+2)·rowHeight; with top
                        // 40, annotation 0 covers 60–80. A header click outside the box matches no
                        // row, so a stays null and the selection is cleared.
                        if (top + (index + 1) * rowHeight < y && y < top + (index + 2) * rowHeight)
                            a = annotations[index];

                        index++;
                    }

                    // Clicking the already selected annotation deselects it.
                    if (a == parent.SelectedAnnotation)
                        a = null;

                    parent.SelectedAnnotation = a;
                }
            }
        }
    }
}
