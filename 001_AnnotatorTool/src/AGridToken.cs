/*
 * Keeps one token's cell for the grid panel: its size is measured from the token text plus padding
 * and room for an id label, and it holds a position and links to its sentence and visual row.
 * Render(Graphics) picks selected, hover or normal styling from grid.Selected and grid.Hover when
 * their Type is "tokens". The parameterless overloads first create a panel Graphics. Annotation
 * drawing reads Left, Right, dgRowNo and anTokenNextInRow from these cells.
 */
using System;
using System.Drawing;
using LibManufakturzysta;
using LibManufakturzysta.Struct;


namespace AnnotatorTool
{
    public class AGridToken : AGridBase
    {
        public Token token = null;
        public AGridSentence agSentence = null;
        /// <summary>
        /// Null when this token ends its visual row; AGridAnnUse splits annotation rectangles at
        /// that point.
        /// </summary>
        public AGridToken anTokenNextInRow = null;
        public int dgRowNo = -1;
        /// <summary>
        /// Normal width of cell.
        /// </summary>
        private float initialWidth;
        /// <summary>
        /// x and y give the top-left corner in panel pixels; width can be restored with ResetWidth.
        /// </summary>
        public float x, y, width, height;

        public float Top
        {
            get { return y; }
        }
        public float Left
        {
            get { return x; }
        }
        public float Right
        {
            get { return x + width; }
        }
        public float Bottom
        {
            get { return y + height; }
        }
        /// <summary>
        /// Re-measures with the constructor's formula, which also resets the width that ResetWidth
        /// restores.
        /// </summary>
        public string Text
        {
            set
            {
                token.Text = value;
                height = grid.panel.CreateGraphics().MeasureString(token.Text, grid.panel.Font).Height
                    + grid.cellPadding.Top + grid.cellPadding.Bottom + grid.TokenRowIdHeight;
                width = grid.panel.CreateGraphics().MeasureString(token.Text, grid.panel.Font).Width
                    + grid.cellPadding.Left + grid.cellPadding.Right;
                initialWidth = width;
            }
        }
        /// <summary>
        /// Assumes that list position in grid.agTokens equals Token.Id, as AGridAnnUse also does
        /// when it indexes by From and To.
        /// </summary>
        public AGridToken agTokenNext
        {
            get
            {
                if (token == null)
                    return null;
                // Token.Id is zero-based, since the label below shows Id + 1, so the token after
                // this one sits at Id + 1, and the last token has none.
                return (token.Id + 1 < grid.agTokens.Count ? grid.agTokens[token.Id + 1] : null);
            }
        }
        /// <summary>
        /// Returns null when this cell is missing from the sentence list (IndexOf gives -1) or is
        /// its last entry.
        /// </summary>
        public AGridToken anTokenNextInSentence
        {
            get
            {
                if (token == null)
                    return null;
                int index = agSentence.agTokens.IndexOf(this);
                if (index < 0 || index + 1 == agSentence.agTokens.Count)
                    return null;
                return agSentence.agTokens[index + 1];
            }
        }

        public AGridToken(Token token, AGridSentence agSentence)
            : base(agSentence.grid)
        {
            this.token = token;
            this.agSentence = agSentence;
            // Height is one text line plus top and bottom padding plus TokenRowIdHeight for the id
            // label.
            height = grid.panel.CreateGraphics().MeasureString(this.token.Text, grid.panel.Font).Height
                    + grid.cellPadding.Top + grid.cellPadding.Bottom + grid.TokenRowIdHeight;
            width = grid.panel.CreateGraphics().MeasureString(this.token.Text, grid.panel.Font).Width
                + grid.cellPadding.Left + grid.cellPadding.Right;
            initialWidth = width;
        }

        /// <summary>
        /// Selection outranks hover, and each cast to SGridTokens happens only after the Type
        /// check.
        /// </summary>
        internal void Render(Graphics g)
        {
            if (grid.Selected != null &&
                grid.Selected.Type == "tokens" &&
                ((SGridTokens)grid.Selected).Contains(this))
                RenderAsSelected(g);
            else if (grid.Hover != null &&
                grid.Hover.Type == "tokens" &&
                ((SGridTokens)grid.Hover).Contains(this))
                RenderAsHover(g);
            else
                RenderAsUnselected(g);
        }

        internal void Render()
        {
            Graphics g = grid.panel.CreateGraphics();
            Render(g);
        }

        internal void RenderAsHover(Graphics g)
        {
            // Hover draws the bottom edge in the hover pen, while the other styles draw it white.
            Render(grid.TokenHoverPen, grid.TokenHoverPen, grid.TokenHoverBrush, g);
        }

        internal void RenderAsSelected(Graphics g)
        {
            Render(grid.TokenSelectedPen, Pens.White, grid.TokenSelectedBrush, g);
        }

        internal void RenderAsUnselected(Graphics g)
        {
            Brush background = grid.TokenNormalBrush;
            // Backgrounds alternate by sentence index: sentence 3 gives 3 % 2 = 1, so it uses
            // visualRowOddColor.
            if (grid.visualNewLineAfterEachSentence)
                if (grid.agSentences.IndexOf(agSentence) % 2 == 0)
                    background = grid.visualRowEvenColor;
                else
                    background = grid.visualRowOddColor;
            Render(grid.TokenNormalPen, Pens.White, background, g);
        }

        internal void RenderAsHover()
        {
            Graphics g = grid.panel.CreateGraphics();
            RenderAsHover(g);
        }

        internal void RenderAsSelected()
        {
            Graphics g = grid.panel.CreateGraphics();
            RenderAsSelected(g);
        }

        internal void RenderAsUnselected()
        {
            Graphics g = grid.panel.CreateGraphics();
            RenderAsUnselected(g);
        }

        /// <summary>
        /// Paints in a fixed order of fill, padded text, outline, corner ticks, bottom edge, and
        /// then the one-based id label; later strokes overwrite earlier ones.
        /// </summary>
        internal void Render(Pen pen, Pen penBottom, Brush brush, Graphics g)
        {
            // draw rectangle and text - token mark mark
            g.PageUnit = GraphicsUnit.Pixel;
            g.FillRectangle(brush, Left, Top, width, height);
            g.DrawString(token.Text, grid.panel.Font, Brushes.Black,
                new RectangleF(x + grid.cellPadding.Left, Top + grid.cellPadding.Top, width, height));
            // measure layoutSize
            SizeF layoutSize = g.MeasureString("gd", grid.panel.Font);
            // get points to draw shape
            PointF[] layoutPoints = GetLayoutPoints();
            // draw geometry shape: three sides
            g.DrawLines(pen, layoutPoints);
            // draw geometry shape: last side
            g.DrawLine(pen, layoutPoints[1], layoutPoints[2]);
            // draw last up-marks ("feet")
            g.DrawLine(pen, layoutPoints[0].X, layoutPoints[0].Y, layoutPoints[0].X, layoutPoints[0].Y - 3);
            g.DrawLine(pen, layoutPoints[3].X, layoutPoints[3].Y, layoutPoints[3].X, layoutPoints[3].Y - 3);
            // draw last down-marks ("feet")
            g.DrawLine(pen, layoutPoints[0].X, layoutPoints[1].Y, layoutPoints[1].X, layoutPoints[1].Y + 3);
            // Points 0 and 1 share X, as do points 2 and 3, so these ticks hang three pixels down
            // from the top corners.
            g.DrawLine(pen, layoutPoints[3].X, layoutPoints[2].Y, layoutPoints[2].X, layoutPoints[2].Y + 3);
            // shape with thin line
            g.DrawLine(penBottom, layoutPoints[0], layoutPoints[3]);

            // get position of id (token index)
            string text = (token.Id + 1).ToString();
            Font size = new Font(grid.panel.Font.FontFamily, grid.panel.Font.Size - 2, FontStyle.Regular);
            SizeF layoutSize2 = g.MeasureString(text, size);
            // Example: a width of 50 and a label width of 14 place the label at x + 18; vertically
            // it sits one "gd" line below the padded text top.
            RectangleF position = new RectangleF(x + (width - layoutSize2.Width) / 2, Top + grid.cellPadding.Top + layoutSize.Height, layoutSize2.Width, layoutSize2.Height);
            // draw token-index
            g.DrawString(text, size, Brushes.DarkGray, position);
        }

        /// <summary>
        /// Undoes width changes made since the last measurement.
        /// </summary>
        internal void ResetWidth()
        {
            width = initialWidth;
        }

        /// <summary>
        /// Returns the corners bottom-left, top-left, top-right and bottom-right; Render's ticks
        /// depend on these indices.
        /// </summary>
        private PointF[] GetLayoutPoints()
        {
            PointF[] points = new PointF[4];
            // points clockwise: start from left-buttom
            points[0] = new PointF(Left, Bottom);
            points[1] = new PointF(Left, Top);
            points[2] = new PointF(Right, Top);
            points[3] = new PointF(Right, Bottom);
            return points;
        }

    }
}
