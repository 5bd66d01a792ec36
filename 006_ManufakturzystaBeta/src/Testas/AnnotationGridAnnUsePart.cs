/*
 * One rectangle of an annotation use on the grid. Its x, width and height are set at construction,
 * and its vertical position comes from the row it belongs to, so moving the row moves the part. It
 * is drawn in the annotation's own colour, in light green when selected, or in the grid's hover
 * style, always with an outline.
 */
using System.Drawing;

namespace Testas
{
    public class AnnotationGridAnnUsePart
    {
        public float x;
        /// <summary>
        /// Read from the row on every access, and 0 while no row is set.
        /// </summary>
        public float Y { get { return (row != null) ? row.Top  : 0; } }
        public float Right
        {
            get
            {
                // The right edge: x 10 and width 40 give 50.
                return x + width;
            }
        }
        public AnnotationGridAnnRow row = null;
        public float width;
        public float height;

        public int leftTokenIndex;
        public int rightTokenIndex;


        public AnnotationGridAnnUse annUse = null;

        public AnnotationGridAnnUsePart(float x, float width, float height)
        {
            this.x = x;
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// annUse must be set first, through AnnotationGridAnnUse.AddAnnUsePart. A new SolidBrush
        /// is made on every call and disposed after drawing.
        /// </summary>
        public void Render(Graphics g)
        {
            SolidBrush sb = new SolidBrush(annUse.annotationUse.Annotation.Color);

            g.FillRectangle(sb, x, Y, width, height);
            g.DrawRectangle(Pens.LightGray, x, Y, width, height);
            sb.Dispose();
        }

        internal void RenderAsSelected(Graphics g)
        {
            // The selected fill ignores the annotation's colour.
            g.FillRectangle(Brushes.LightGreen, x, Y, width, height);
            g.DrawRectangle(Pens.LightGray, x, Y, width, height);
        }


        internal void RenderAsUnselected(Graphics g)
        {
            // Draws the same as Render, and likewise needs annUse and its annotation set.
            SolidBrush sb = new SolidBrush(annUse.annotationUse.Annotation.Color);

            g.FillRectangle(sb, x, Y, width, height);
            g.DrawRectangle(Pens.LightGray, x, Y, width, height);
            sb.Dispose();
        }

        internal void RenderAsHover(Graphics g)
        {
            // The hover brush and pen are shared from AnnotationGrid and are not disposed here,
            // unlike the brushes made per call above.
            g.FillRectangle(AnnotationGrid.HoverBrush, x, Y, width, height);
            g.DrawRectangle(AnnotationGrid.HoverPen, x, Y, width, height);
        }

    }
}
