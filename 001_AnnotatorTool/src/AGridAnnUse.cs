/*
 * Draws and erases one annotation use on the grid panel as a chain of rectangles, one for each
 * visual token row its token span crosses. Render walks token ids from From to To and closes a
 * part when a token has no next token in its row or when the last id is reached. Each closed part
 * moves drawing down one grid row. The vertical slot under the tokens is this row's index plus the
 * row counts of the sentence's earlier variants. Vanish repaints the same parts in a background
 * color.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LibManufakturzysta;
using LibManufakturzysta.Struct;

namespace AnnotatorTool
{
    public class AGridAnnUse : AGridBase
    {
        /// <summary>
        /// The annotation use being drawn; From and To are inclusive token ids, used directly as
        /// indexes into grid.agTokens.
        /// </summary>
        public Manufakturzysta.AnnotationUse annuse = null;
        /// <summary>
        /// The row that holds this use; its position fixes the vertical slot the use is drawn in.
        /// </summary>
        public AGridVariantRow agVariantRow = null;

        public AGridAnnUse(Manufakturzysta.AnnotationUse annuse, AGridVariantRow agVariantRow)
            : base(agVariantRow.grid)
        {
            this.annuse = annuse;
            this.agVariantRow = agVariantRow;
        }

        /// <summary>
        /// For example, From 3, To 5 and name NP yield "[3:5] NP"; a null use yields "[empty]".
        /// </summary>
        public override string ToString()
        {
            if (annuse == null) return "[empty]";
            return "[" + annuse.From + ":" + annuse.To + "] " + annuse.Annotation.Name;
        }

        /// <summary>
        /// Draws with the given fill, border pen and name brush on a fresh panel Graphics, disposed
        /// at the end. The slot arithmetic must match Vanish, or erasing misses what was drawn.
        /// </summary>
        public void Render(Brush brush, Pen pen, Brush penBrush)
        {
            // Graphics
            Graphics g = grid.panel.CreateGraphics();
            // ID of the first token of the current annotation part
            int fromTokenId = annuse.From;
            // ID of the last token of annotation
            int toTokenId = annuse.To;
            // temp, current
            int current = fromTokenId;
            // number of current row in DataGridView
            int currentRow_dg = grid.agTokens[fromTokenId].dgRowNo;
            // number of current row in annotation-variant table
            int currentRow_av = agVariantRow.agVariant.agVariantRows.IndexOf(agVariantRow);
            // Example: the row is index 1 in its variant, the variant is index 2, and variants 0
            // and 1 hold 3 and 2 rows, so the loop makes currentRow_av 1 + 3 + 2 = 6, six
            // annotation heights below the token text.
            int index_variant = grid.agTokens[fromTokenId].agSentence.agVariants.IndexOf(agVariantRow.agVariant);
            for (int i = 0; i < index_variant; i++)
                currentRow_av += agVariantRow.agVariant.agSentence.agVariants[i].agVariantRows.Count;

            // repeat until we finish tokens of this sentence
            while (current <= toTokenId)
            {
                // when row ends or we are at last id, make annotation part 
                if (grid.agTokens[current].anTokenNextInRow == null ||
                    current == toTokenId)
                {
                    // top of part rectangle
                    float top = grid.dgRows[currentRow_dg].Top +
                        grid.dgRows[currentRow_dg].tokensHeight +
                        currentRow_av * grid.visualAnnotationHeight +
                        grid.BottomMarginTokensRow;
                    // height of annotation part
                    float height = grid.visualAnnotationHeight;
                    // left board of rectangle
                    float left = grid.agTokens[fromTokenId].Left;
                    // draw border and background
                    float width = grid.agTokens[current].Right - left;
                    g.FillRectangle(brush, left + 1, top + 1, width - 2, height - 2);
                    // if annotation has links-from
                    List<PointF> points;
                    // Any result from GetAnnotationUsesLinks adds a small black triangle in the
                    // top-right corner, and it is drawn on every part, not only the first.
                    if (grid.GetAnnotationUsesLinks(annuse).Count > 0)
                    {
                        points = new List<PointF>();
                        points.Add(new PointF(left + width - 6, top + 1));
                        points.Add(new PointF(left + width - 1, top + 1));
                        points.Add(new PointF(left + width - 1, top + 6));
                        g.FillPolygon(Brushes.Black, points.ToArray());
                        g.DrawPolygon(pen, points.ToArray());
                    }
                    // if annotation has links-to
                    if (grid.GetAnnotationUsesLinksTo(annuse).Count > 0)
                    {
                        // The links-to marker is the matching triangle in the bottom-right corner.
                        points = new List<PointF>();
                        points.Add(new PointF(left + width - 6, top + height - 2));
                        points.Add(new PointF(left + width - 1, top + height - 2));
                        points.Add(new PointF(left + width - 1, top + height - 7));
                        g.FillPolygon(Brushes.Black, points.ToArray());
                        g.DrawPolygon(pen, points.ToArray());
                    }

                    g.DrawRectangle(pen, left + 1, top + 1, width - 2, height - 2);
                    // first part of annotation - add name to it
                    if (fromTokenId == annuse.From)
                    {
                        // Only the first part still has fromTokenId equal to From; parts continued
                        // on later rows get no name.
                        DrawAnnotationName(penBrush, left, top, width, height, g);
                    }
                    // next row
                    currentRow_dg += 1;
                    // next part starts after current token
                    fromTokenId = current + 1;
                }
                // Example: From 4 and To 9, with the row ending after token 6, give parts for
                // tokens 4-6 on the starting grid row and 7-9 on the next.
                current++;
            }
            g.Dispose();
        }

        /// <summary>
        /// Selection outranks variant state: a selected use gets selected colors even in a
        /// non-current variant; otherwise, a variant index that differs from CurrentVariantNo gives
        /// inactive colors.
        /// </summary>
        public void Render()
        {
            if (grid.Selected != null && grid.Selected.Contains(new SGridAnnUse(this)))
                RenderAsSelected();
            else if (agVariantRow.agVariant.agSentence.agVariants.IndexOf(agVariantRow.agVariant)
                != agVariantRow.agVariant.agSentence.CurrentVariantNo)
            {
                Render(grid.AnnotationInactiveBrush, grid.AnnotationInactivePen, grid.AnnotationInactiveFontBrush);
            }
            else
                RenderAsUnselected();
        }

        /// <summary>
        /// The pen defaults to the annotation's Color, and a set grid.AnnotationSelectedPen
        /// replaces it.
        /// </summary>
        internal void RenderAsSelected()
        {
            Pen pen = new Pen(annuse.Annotation.Color);
            if (grid.AnnotationSelectedPen != null)
                pen = grid.AnnotationSelectedPen;
            Render(grid.AnnotationSelectedBrush, pen, grid.AnnotationActiveFontBrush);
        }

        /// <summary>
        /// A set grid.AnnotationInactiveBackground overrides every annotation's own BgColor.
        /// </summary>
        internal void RenderAsUnselected()
        {
            Brush brush = new SolidBrush(annuse.Annotation.BgColor);
            if (grid.AnnotationInactiveBackground != null)
                brush = grid.AnnotationInactiveBackground;
            Render(brush, new Pen(annuse.Annotation.Color), grid.AnnotationActiveFontBrush);
        }

        internal void RenderAsHover()
        {
            Render(Brushes.GreenYellow, grid.AnnotationHoverPen, grid.AnnotationActiveFontBrush);
        }

        /// <summary>
        /// Covers the parts Render drew, using the same walk and slot arithmetic; the markers and
        /// the name lie inside each rectangle, so the fill hides them.
        /// </summary>
        internal void Vanish()
        {
            Graphics g = grid.panel.CreateGraphics();
            int fromTokenId = annuse.From;
            int toTokenId = annuse.To;
            int current = fromTokenId;
            int currentRow_dg = grid.agTokens[fromTokenId].dgRowNo;
            int currentRow_av = agVariantRow.agVariant.agVariantRows.IndexOf(agVariantRow);
            int index_variant = grid.agTokens[fromTokenId].agSentence.agVariants.IndexOf(agVariantRow.agVariant);
            for (int i = 0; i < index_variant; i++)
                currentRow_av += agVariantRow.agVariant.agSentence.agVariants[i].agVariantRows.Count;
            // Uses whose Schema equals "[Ramy]" are erased with PeachPuff and all others with
            // White.
            Brush b = annuse.Annotation.Schema.Equals("[Ramy]") ? Brushes.PeachPuff : Brushes.White;
            Pen pen = annuse.Annotation.Schema.Equals("[Ramy]") ? Pens.PeachPuff : Pens.White;

            // repeat until we finish tokens of this sentence
            while (current <= toTokenId)
            {
                // when row ends or we are at last id, make annotation part 
                if (grid.agTokens[current].anTokenNextInRow == null ||
                    current == toTokenId)
                {
                    // top of part rectangle
                    float top = grid.dgRows[currentRow_dg].Top +
                        grid.dgRows[currentRow_dg].tokensHeight +
                        currentRow_av * grid.visualAnnotationHeight +
                        grid.BottomMarginTokensRow;
                    // height of annotation part
                    float height = grid.visualAnnotationHeight;
                    // left board of rectangle
                    float left = grid.agTokens[fromTokenId].Left;
                    // draw border and background
                    float width = grid.agTokens[current].Right - left;
                    g.FillRectangle(b, left + 1, top + 1, width - 2, height - 2);
                    g.DrawRectangle(pen, left + 1, top + 1, width - 2, height - 2);
                    // next row
                    currentRow_dg += 1;
                    // next part starts after current token
                    fromTokenId = current + 1;
                }
                current++;
            }
            g.Dispose();
        }

        /// <summary>
        /// Draws the name clipped to the inset part. Example: with width 40 and a name measuring
        /// 55, 55 &gt; 38, so ".." is drawn at x + 30.
        /// </summary>
        public void DrawAnnotationName(Brush fontBrush, float x, float y, float width, float height, Graphics g)
        {
            RectangleF rec = RectangleF.FromLTRB(
                x + 2, y + 1,
                x + width - 2, y + height - 2);
            g.DrawString(annuse.Annotation.Name, grid.AnnotationFont, fontBrush, rec);
            if (g.MeasureString(annuse.Annotation.Name, grid.AnnotationFont).Width > width - 2)
                g.DrawString("..", grid.AnnotationFont, fontBrush, x + width - 10, y + 2);
        }

        /// <summary>
        /// Returns the same position that Render() compares with CurrentVariantNo; IndexOf gives -1
        /// when the variant is absent.
        /// </summary>
        public int GetVariantIndex()
        {
            return agVariantRow.agVariant.agSentence.agVariants.IndexOf(agVariantRow.agVariant);
        }
    }
}
