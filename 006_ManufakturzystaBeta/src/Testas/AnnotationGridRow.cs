using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Testas
{
    /// <summary>
    /// One visual row of the grid: a band of token cells starting at firstCell, with the
    /// annotation rows stacked under it.
    /// </summary>
    public class AnnotationGridRow
    {
        public float y;
        public float tokensRowHeight;
        public Panel panel;
        public AnnotationGridCell firstCell = null;
        public List<AnnotationGridAnnRow> annotationRows = new List<AnnotationGridAnnRow>();

        public AnnotationGridRow(float y)
        {
            this.y = y;
        }

        public float TokensRowTop
        {
            get { return y; }
        }

        public float TokensRowBottom
        {
            get { return y + tokensRowHeight; }
        }

        public float Height
        {
            get
            {
                float height = tokensRowHeight;
                foreach (AnnotationGridAnnRow annotationRow in annotationRows) height += annotationRow.height;
                return height;
            }
        }

        public float Bottom
        {
            get { return y + Height; }
        }

        public RectangleF RectangleF
        {
            get { return new RectangleF(0, y, panel.Width, Height); }
        }

        public Font Font
        {
            get { return panel.Font; }
        }

        /// <summary>
        /// Widens the cells evenly so that the row fills the panel width less 20; the last row of
        /// the text keeps its natural widths.
        /// </summary>
        public void Justify()
        {
            List<AnnotationGridCell> cells = new List<AnnotationGridCell>();
            float width = 0;
            for (AnnotationGridCell cell = firstCell; cell != null; cell = cell.nextInRow)
            {
                cells.Add(cell);
                width += cell.width;
            }
            if (cells.Count == 0 || cells[cells.Count - 1].nextInArray == null) return;
            float extra = (panel.Width - 20 - width) / cells.Count;
            if (extra <= 0) return;
            float x = 0;
            foreach (AnnotationGridCell cell in cells)
            {
                cell.x = x;
                cell.width += extra;
                x += cell.width;
            }
        }
    }
}
