/*
 * Records one move or resize of an annotation use on the grid so that it can be undone and redone.
 * The constructor stores the old and new From/To bounds and snapshots the use's outgoing and
 * incoming links. Undo and Redo follow the same path: they remove the use from the grid, set its
 * bounds to one stored pair, add it back, select it and replay the snapshotted links. ToString
 * labels the history entry as a resize or a move.
 */
using System.Collections.Generic;
using System.Linq;
using Manufakturzysta;

namespace AnnotatorTool.AnnotationChangeHistory
{
    public class ChangeAnnotationPosition : Change
    {
        private AnnotationUse annUse = null;
        private int oldFrom = 0;
        private int oldTo = 0;
        private int newFrom = 0;
        private int newTo = 0;

        private List<AnnotationUse> links_from = null;
        private List<AnnotationUse> links_to = null;

        public ChangeAnnotationPosition (AGrid grid, AnnotationUse annUse, int oldFrom, int oldTo, int newFrom, int newTo)
            : base (grid)
        {
            this.annUse = annUse;
            this.oldFrom = oldFrom;
            this.oldTo = oldTo;
            this.newFrom = newFrom;
            this.newTo = newTo;
            // Links are read once, when the change is recorded, so Undo and Redo replay the links
            // as they were at that moment, not as they are later.
            this.links_from = grid.GetAnnotationUsesLinks(annUse);
            this.links_to = grid.GetAnnotationUsesLinksTo(annUse);
        }

        /// <summary>
        ///  Powrócenie do stanu przed zmianą.
        /// </summary>
        /// <param name="repaint">If true then repaint() needed. False otherwise.</param>
        /// <returns>True gdy udało się cofnąć. False wpp.</returns>
        public override bool Undo(bool repaint)
        {
            // Without a stored use there is nothing to restore, so the call reports that no change
            // was applied.
            if (annUse == null)
                return false;

            // Taken before the delete so that RemoveEmptyRows below receives the grid element the
            // use occupied before it was re-added.
            AGridAnnUse ag = grid.GetGridAnnotationUse(annUse);
            // If the delete fails, the bounds stay untouched and false is returned.
            if (grid.DeleteAnnotationUse(annUse) == true)
            {
                // Bounds change only while the use is out of the grid, so AddAnnotationUse places
                // it at the restored range. The element it returns becomes the sole selection.
                annUse.From = oldFrom;
                annUse.To = oldTo;
                grid.Hover = null;
                grid.Selected = new SGridAnnUseSeq(new SGridAnnUse(grid.AddAnnotationUse(annUse)));

                AnnotationUse au;

                foreach (AnnotationUse from in links_from)
                {
                    au = from;
                    // Outgoing links keep the use as the first argument; incoming links below keep
                    // it as the second.
                    grid.DeleteAnnotationLink(annUse, au);
                    grid.AddAnnotationUseLink(annUse, au);
                }

                foreach (AnnotationUse to in links_to)
                {
                    au = to;
                    grid.DeleteAnnotationLink(au, annUse);
                    grid.AddAnnotationUseLink(au, annUse);
                }


                // When repaint is false, empty-row cleanup, resizing and painting are all skipped
                // and left to the caller.
                if (repaint == true)
                {
                    grid.RemoveEmptyRows(ag);
                    grid.UpdateSizes();
                    grid.Paint();
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Odczyt zmiany.
        /// </summary>
        /// <param name="repaint">If true then repaint() needed. False otherwise.</param>
        /// <returns>True gdy udało się zaaplikować. False wpp.</returns>
        public override bool Redo(bool repaint)
        {
            if (annUse == null)
                return false;

            AGridAnnUse ag = grid.GetGridAnnotationUse(annUse);
            if (grid.DeleteAnnotationUse(annUse) == true)
            {
                // Same steps as Undo, but the recorded new bounds are applied.
                annUse.From = newFrom;
                annUse.To = newTo;
                grid.Hover = null;
                grid.Selected = new SGridAnnUseSeq(new SGridAnnUse(grid.AddAnnotationUse(annUse)));

                AnnotationUse au;

                foreach (AnnotationUse from in links_from)
                {
                    au = from;
                    grid.DeleteAnnotationLink(annUse, au);
                    grid.AddAnnotationUseLink(annUse, au);
                }

                foreach (AnnotationUse to in links_to)
                {
                    au = to;
                    grid.DeleteAnnotationLink(au, annUse);
                    grid.AddAnnotationUseLink(au, annUse);
                }

                if (repaint == true)
                {
                    grid.RemoveEmptyRows(ag);
                    grid.UpdateSizes();
                    grid.Paint();
                }
                return true;
            }
            return false;
        }

        public override string ToString()
        {
            // If either edge kept its value, the entry is a resize. For example, 3–7 to 3–9 is
            // "Zmieniono rozmiar", while 3–7 to 5–9 is "Przeniesiono".
            if (oldFrom == newFrom || oldTo == newTo)
                return string.Format("Zmieniono rozmiar: {0}", annUse.Annotation.Name);
            return string.Format("Przeniesiono: {0}", annUse.Annotation.Name);
        }
    }
}
