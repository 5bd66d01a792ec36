/*
 * Groups the rectangles (parts) that draw one annotation use on the grid. It draws them together
 * as hovered, selected or unselected, always with the annotation's name written at the first part.
 * Parts are linked both ways: each part points back to this object and is listed in its row.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Testas
{
    public class AnnotationGridAnnUse
    {
        public Manufakturzysta.AnnotationUse annotationUse = null;

        public List<AnnotationGridAnnUsePart> parts = new List<AnnotationGridAnnUsePart>();

        public AnnotationGridAnnUse(Manufakturzysta.AnnotationUse au)
        {
            annotationUse = au;
        }

        public void AddAnnUsePart(AnnotationGridAnnUsePart part)
        {
            // Sets the back-reference that the part's render methods read through annUse, so parts
            // must be added here and not straight into the parts list.
            part.annUse = this;
            parts.Add(part);
        }

        public void AnnUsePartClear()
        {
            for (int i=0;i<parts.Count;i++)
            {
                // Each part is taken out of its row's list before the local list is cleared, so
                // every part must have its row set.
                parts[i].row.annotationsParts.Remove(parts[i]);
            }
            parts.Clear();
        }

        public void RenderAsHover(Graphics g)
        {
            for (int i = 0; i < parts.Count; i++) parts[i].RenderAsHover(g);
            DrawAnnotationName(g);
        }

        public void RenderAsSelected(Graphics g)
        {
            for (int i = 0; i < parts.Count; i++) parts[i].RenderAsSelected(g);
            DrawAnnotationName(g);
        }

        public void RenderAsUnselected(Graphics g)
        {
            for (int i = 0; i < parts.Count; i++) parts[i].RenderAsUnselected(g);
            DrawAnnotationName(g);
        }

        private void DrawAnnotationName(Graphics g)
        {
            if (parts.Count > 0)
            {
                // The name is drawn after the parts so that it lies on top of them. It is inset by
                // the grid's cell padding from the first part's top-left corner.
                g.DrawString(annotationUse.Annotation.Name, AnnotationGrid.AnnotationFont, AnnotationGrid.AnnotationBrush, parts[0].x + AnnotationGrid.CellPadding.Left, parts[0].Y + AnnotationGrid.CellPadding.Top);
            }
        }
    }
}
