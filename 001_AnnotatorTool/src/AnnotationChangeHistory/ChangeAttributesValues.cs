using System;
using System.Collections.Generic;
using System.Linq;
using Manufakturzysta;
using Manufakturzysta.Annotations;
using Attribute = Manufakturzysta.Annotations.Attribute;

namespace AnnotatorTool.AnnotationChangeHistory
{
    public class ChangeAttributesValues : Change
    {
        /// <summary>
        ///  Nazwa anotacji.
        /// </summary>
        private string annotationName = null;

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

        /// <summary>
        /// Numer sieci atrybutów
        /// </summary>
        private int n = 0;

        /// <summary>
        ///  Nowa wartość.
        /// </summary>
        private Dictionary<Attribute, string> values = null;

        /// <summary>
        ///  Stara wartość
        /// </summary>
        private Dictionary<Attribute, string> valuesOld = null;

        public ChangeAttributesValues(AGrid grid, string annotationName, int variant, int from, int to, int n, Dictionary<Attribute, string> values, Dictionary<Attribute, string> valuesOld)
        : base(grid)
        {
            this.annotationName = annotationName;
            this.variant = variant;
            this.from = from;
            this.to = to;
            this.n = n;
            this.values = values;
            this.valuesOld = valuesOld;
        }

        /// <summary>
        ///  Powrócenie do stanu przed zmianą.
        /// </summary>
        /// <param name="repaint">If true then repaint() needed. False otherwise.</param>
        /// <returns>True gdy udało się cofnąć. False wpp.</returns>
        public override bool Undo(bool repaint)
        {
            AnnotationUse annUse = grid.GetAnnotationUse(variant, annotationName, from, to);

            // A negative n is refused before it could index AttributeValueSets.
            if (annUse == null || n < 0)
                return false;
            // The whole set at index n is replaced by the stored dictionary object, not merged
            // into it. Later edits to that dictionary would show up here.
            annUse.AttributeValueSets[n] = valuesOld;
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
            AnnotationUse annUse = grid.GetAnnotationUse(variant, annotationName, from, to);
            if (annUse == null || n < 0)
                return false;
            // Redo puts in the new set under the same rules as Undo: the same annotation name and
            // range, and the same index n.
            annUse.AttributeValueSets[n] = values;
            if (repaint == true)
                grid.Selected = new SGridAnnUse(grid.GetGridAnnotationUse(variant, annotationName, from, to));

            // Redo ends with base.Undo, just like Undo.
            return base.Undo(repaint);
        }

        public override string ToString()
        {
            return string.Format("Zmiana wartości atrybutów dla {0}", annotationName);
        }
    }

}
