/*
 * Records a change of one annotation's span, found by variant, name and span. Redo finds it at the
 * old span and sets the new one; Undo finds it at the new span and sets the old one, e.g. 3..5
 * becomes 3..7 and then goes back. Either returns false without painting when no annotation
 * matches the expected span.
 */
namespace AnnotatorTool.AnnotationChangeHistory
{
    public class ChangeAnnotationSize : Change
    {
        string annotationName = null;
        int variant = 0;
        int from = 0;
        int to = 0;
        int newFrom = 0;
        int newTo = 0;

        public ChangeAnnotationSize(AGrid grid, 
            string annotationName,
            int variant,
            int from, int to, 
            int newFrom, int newTo
            ) : base(grid)
        {
            this.annotationName = annotationName;
            this.variant = variant;
            this.from = from;
            this.to = to;
            this.newFrom = newFrom;
            this.newTo = newTo;
        }

        public override bool Undo(bool repaint)
        {
            // Painting happens here, not through the base methods.
            Manufakturzysta.AnnotationUse annuse1 = grid.GetAnnotationUse(variant, annotationName, newFrom, newTo);
            if (annuse1 == null)
                return false;

            annuse1.From = from;
            annuse1.To = to;

            if (repaint) grid.Paint();
            return true;
        }

        public override bool Redo(bool repaint)
        {
            Manufakturzysta.AnnotationUse annuse1 = grid.GetAnnotationUse(variant, annotationName, from, to);
            if (annuse1 == null)
                return false;

            annuse1.From = newFrom;
            annuse1.To = newTo;

            if (repaint) grid.Paint();
            return true;
        }

        public override string ToString()
        {
            return string.Format("Zmieniono rozmiar anotacji '{0}'", annotationName);
        }
    }
}
