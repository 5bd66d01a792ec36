using System.Linq;
using Manufakturzysta;

namespace AnnotatorTool.AnnotationChangeHistory
{
    public class ChangeAnnotationType : Change
    {
        /// <summary>
        ///  Nazwa anotacji.
        /// </summary>
        private string annotationName = null;

        /// <summary>
        ///  Nazwa nowej anotacji.
        /// </summary>
        private string annotationNameNew = null;

        /// <summary>
        ///  Id wariantu wiersza gridu.
        /// </summary>
        private int variant = 0;

        /// <summary>
        ///  Opisuje rozpoczęcie zasięgu anotacji.
        /// </summary>
        private int from = 0;

        /// <summary>
        ///  Opisuje zakończenie zasięgu anotacji.
        /// </summary>
        private int to = 0;

        public ChangeAnnotationType (AGrid grid, string annotationName, int variant, int from, int to, string annotationNameNew) 
        : base (grid)
        {
            this.annotationName = annotationName;
            this.variant = variant;
            this.from = from;
            this.to = to;
            this.annotationNameNew = annotationNameNew;
        }

        /// <summary>
        ///  Powrócenie do stanu przed zmianą.
        /// </summary>
        /// <param name="repaint">If true then repaint() needed. False otherwise.</param>
        /// <returns>True gdy udało się cofnąć. False wpp.</returns>
        public override bool Undo(bool repaint)
        {
            // Undo looks the use up by the new name, because after Redo the annotation at this
            // variant and range carries annotationNameNew. If nothing matches, nothing is changed
            // and false is returned.
            AnnotationUse annUse = grid.GetAnnotationUse(variant, annotationNameNew, from, to);
            if (annUse == null)
                return false;
            // The type is swapped in place on the same AnnotationUse, so its range and attribute
            // values stay as they were.
            annUse.Annotation = Annotation.GetAnnotationByName(annotationName);
            if (repaint == true)
                grid.Selected = new SGridAnnUse(grid.GetGridAnnotationUse(variant, annotationName, from, to));

            return base.Undo(repaint);
        }

        /// <summary>
        /// Odczyt zmiany.
        /// </summary>
        /// <param name="repaint">If true then repaint() needed. False otherwise.</param>
        /// <returns>True gdy udało się zaaplikować. False wpp.</returns>
        public override bool Redo(bool repaint)
        {
            // Redo looks the use up by the old name; the change only applies while the use still
            // has its original type.
            AnnotationUse annUse = grid.GetAnnotationUse(variant, annotationName, from, to);
            if (annUse == null)
                return false;
            annUse.Annotation = Annotation.GetAnnotationByName(annotationNameNew);
            if (repaint == true)
                grid.Selected = new SGridAnnUse(grid.GetGridAnnotationUse(variant, annotationNameNew, from, to));
            // Redo ends with base.Undo, the same call Undo uses, so any shared work in the base
            // class runs for both directions.
            return base.Undo(repaint);
        }

        public override string ToString()
        {
            // The history list shows this text, for example "Zmiana typu anotacji A na B".
            return string.Format("Zmiana typu anotacji {0} na {1}", annotationName, annotationNameNew);
        }
    }
}
