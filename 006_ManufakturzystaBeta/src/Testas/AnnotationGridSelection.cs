/*
 * Models what is selected in the annotation grid. The abstract base fixes how a selection is drawn
 * in three states and how it is compared. The annotation-use subclass selects a whole annotation
 * use through one of its parts. Drawing it also redraws every token from the use's From to To
 * inclusive, so those indexes must be valid in AnnotationGrid.tokens.
 */
using System;
using System.Drawing;

namespace Testas
{
    abstract class AnnotationGridSelection
    {
        /// <summary>
        /// Names the kind of selection, "annotation" for an annotation use.
        /// </summary>
        public abstract string Type { get; }

        public abstract void RenderAsSelected(Graphics g);
        public abstract void RenderAsUnselected(Graphics g);
        public abstract void RenderAsHover(Graphics g);
        public abstract bool Contains(AnnotationGridSelection a);
        /// <summary>
        /// Takes a selection rather than object, so it overloads object.Equals and does not
        /// override it; collections keep comparing selections by reference.
        /// </summary>
        public abstract bool Equals(AnnotationGridSelection a);
    }

    class AnnotationGridSelectionAnnUse : AnnotationGridSelection
    {
        public override string Type
        {
            get
            {
                return "annotation";
            }
        }

        public AnnotationGridAnnUsePart cell = null;

        public AnnotationGridSelectionAnnUse(AnnotationGridAnnUsePart cell)
        {
            this.cell = cell;
        }

        public override void RenderAsSelected(Graphics g)
        {
            // When the use is selected, its covered tokens are still drawn with
            // RenderAsUnselected.
            if (cell != null) cell.annUse.RenderAsSelected(g);

            if (cell != null && cell.annUse != null)
            {
                for (int i = cell.annUse.annotationUse.From; i <= cell.annUse.annotationUse.To; i++) AnnotationGrid.tokens[i].RenderAsUnselected(g);
            }
        }

        public override void RenderAsUnselected(Graphics g)
        {
            if (cell != null)
            {
                cell.annUse.RenderAsUnselected(g);
                if (cell.annUse != null)
                {
                    // When unselected, the covered tokens are redrawn through RenderCell.
                    for (int i = cell.annUse.annotationUse.From; i <= cell.annUse.annotationUse.To; i++) AnnotationGrid.tokens[i].RenderCell(g);
                }
            }
        }

        public override void RenderAsHover(Graphics g)
        {
            if (cell != null)
            {
                cell.annUse.RenderAsHover(g);
                if (cell.annUse != null)
                {
                    // On hover, both the use's parts and the tokens it covers are drawn in hover
                    // style.
                    for (int i = cell.annUse.annotationUse.From; i <= cell.annUse.annotationUse.To; i++) AnnotationGrid.tokens[i].RenderAsHover(g);
                }
            }
        }

        public override bool Equals(AnnotationGridSelection a)
        {
            if (a == null || a.GetType() != GetType()) return false;
            // Two selections are equal only when both are exactly this type and hold the same part
            // object, compared by reference. Two different parts of one annotation use are
            // therefore not equal.
            return (a != null && ((AnnotationGridSelectionAnnUse)a).cell == cell);
        }

        public override bool Contains(AnnotationGridSelection a)
        {
            // For an annotation use, containing another selection means being equal to it.
            return Equals(a);
        }

    }
}
