/*
 * Represents one token's cell in the annotation grid: its position, size, padding, token and
 * owning row, plus the annotation uses attached to it. Its vertical position comes from the row
 * rather than being stored. Rendering picks a colour from the shared selection and hover state
 * held statically on AnnotationGrid. ResetSize returns the width to its value at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Windows.Forms;
using Manufakturzysta;
using TaggerLib;

namespace Testas
{
    public class AnnotationGridCell
    {
        public AnnotationGridCell nextInRow = null;
        public AnnotationGridCell nextInArray = null;
        /// <summary>
        /// Follows the owning row's y, so moving a row moves all its cells; a cell with no row sits
        /// at 0.
        /// </summary>
        public float Y
        {
            get
            {
                return row != null ? row.y : 0;
            }
        }
        public float x;
        /// <summary>
        /// Kept so that ResetSize can undo any later changes to width.
        /// </summary>
        float initialWidth;
        public float width;
        public float height;
        public int index;
        public List<AnnotationGridAnnUse> annUses = new List<AnnotationGridAnnUse>();
        public AnnotationGridRow row;
        public Padding padding = new Padding(0);
        public Token token;

        public AnnotationGridCell(int index, float x, float width, float height)
        {
            this.index = index;
            this.x = x;
            this.width = width;
            this.initialWidth = width;
            this.height = height;
        }

        public void RenderAsSelected(Graphics g)
        {
            RenderCell(g, Brushes.LightGreen, Pens.LightGray);
        }

        public void RenderAsUnselected(Graphics g)
        {
            RenderCell(g, Brushes.White, Pens.LightGray);
        }

        public void RenderAsHover(Graphics g)
        {
            RenderCell(g, AnnotationGrid.HoverTokenBrush, AnnotationGrid.HoverTokenPen);
        }

        /// <summary>
        /// Both token and row must be set, since the text and font come from them. The fill is
        /// drawn first and the border last, so the border stays visible. Text starts at the left
        /// and top padding but keeps the full cell width.
        /// </summary>
        public void RenderCell(Graphics g, Brush brush, Pen pen)
        {
            g.FillRectangle(brush, x, Y, width, height);
            g.DrawString(token.Orth, row.Font, Brushes.Black, new RectangleF(x + padding.Left, Y + padding.Top, width, height));
            g.DrawRectangle(pen, x, Y, width, height);
        }

        /// <summary>
        /// Each use is wrapped in a new grid-side object; adding the same use twice stores two
        /// entries.
        /// </summary>
        public void AddAnnotationUse(AnnotationUse au)
        {
            annUses.Add(new AnnotationGridAnnUse(au));
        }

        /// <summary>
        /// Wraps this cell as a selection so it can be checked against the shared selection and
        /// hover. Selection is tested first, so a cell that is both selected and hovered draws as
        /// selected.
        /// </summary>
        public void RenderCell(Graphics g)
        {
            AnnotationGridSelectionTokens tokens = new AnnotationGridSelectionTokens(this);
            if (AnnotationGrid.selected != null && AnnotationGrid.selected.Contains(tokens))
                RenderAsSelected(g);
            else if (AnnotationGrid.hover != null && AnnotationGrid.hover.Contains(tokens))
                RenderAsHover(g);
            else
                RenderAsUnselected(g);  
        }

        public void ResetSize()
        {
            width = initialWidth;
        }
    }
}
