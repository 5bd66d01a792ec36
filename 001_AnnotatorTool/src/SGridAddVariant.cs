/*
 * Represents the add-variant button left of a row part as a hit result. Unlike other selections,
 * becoming selected performs the action itself: it clears the grid's selection, appends an empty
 * variant to the part's sentence, recomputes sizes and refreshes the panel. The other states only
 * redraw the button through the part.
 */
using System;
using System.Collections.Generic;

namespace AnnotatorTool
{
    public class SGridAddVariant : SGridBase
    {
        public DGridRowPart dgRowPart = null;
        public SGridAddVariant(DGridRowPart dgRowPart)
            : base(dgRowPart.grid)
        {
            this.dgRowPart = dgRowPart;
        }

        public override string Type
        {
            get { return "newvariant"; }
        }

        public override void RenderAsSelected()
        {
            grid.Selected = null;
            dgRowPart.agTokenFirst.agSentence.AddVariant(new List<Manufakturzysta.AnnotationUse>());
            grid.UpdateSizes();
            grid.panel.Refresh();
        }

        public override void RenderAsUnselected()
        {
            System.Drawing.Graphics g = grid.panel.CreateGraphics();
            dgRowPart.RenderNewVariantButton(g, System.Drawing.Brushes.Gray);
        }

        public override void RenderAsHover()
        {
            System.Drawing.Graphics g = grid.panel.CreateGraphics();
            dgRowPart.RenderNewVariantButton(g, System.Drawing.Brushes.Black);
        }

        public override void Render()
        {
            System.Drawing.Graphics g = grid.panel.CreateGraphics();
            dgRowPart.RenderNewVariantButton(g, System.Drawing.Brushes.Gray);
        }

        /// <summary>
        /// Contains matches nothing; two instances are equal only when both target the same row
        /// part.
        /// </summary>
        public override bool Contains(SGridBase a)
        {
            return false;
        }

        public override bool Equals(SGridBase a)
        {
            if (a == null || a.GetType() != GetType()) return false;
            else return ((SGridAddVariant)a).dgRowPart == dgRowPart;
        }
    }
}
