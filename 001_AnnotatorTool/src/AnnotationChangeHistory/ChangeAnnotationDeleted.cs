/*
 * Records a deletion of annotation uses together with their links, so the grid can replay or
 * reverse it. The constructor only stores the given list and maps. Redo removes the uses, the
 * targets in links_from and the links in links_to; Undo adds them back in the same order. Each
 * dictionary maps a source use to the uses it links to, and every pair is passed to the grid as
 * (key, target).
 */
using System.Collections.Generic;

namespace AnnotatorTool.AnnotationChangeHistory
{
    /// <summary>
    /// change that represents deletion of an annotation with all the links connected
    /// </summary>
    public class ChangeAnnotationDeleted : Change
    {
        /// <summary>
        /// Uses removed directly; ToString also takes the names it lists from here.
        /// </summary>
        List<Manufakturzysta.AnnotationUse> annotationUses = null;
        Dictionary<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> links_from = null;
        Dictionary<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> links_to = null;
        int variant = 0;

        public ChangeAnnotationDeleted(AGrid grid, 
            int variant,
            List<Manufakturzysta.AnnotationUse> annotationUses,
            Dictionary<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> links_from,
            Dictionary<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> links_to) : base(grid)
        {
            this.variant = variant;
            this.annotationUses = annotationUses;
            this.links_from = links_from;
            this.links_to = links_to;
        }

        public override bool Redo(bool repaint)
        {
            // Grid items are gathered before deletion so empty rows can still be found from them
            // once the uses are gone; an entry stays null when no grid item matches the use.
            List<AGridAnnUse> deletedAGridAnnotationUses = new List<AGridAnnUse>();
            foreach (Manufakturzysta.AnnotationUse anuse in annotationUses)
            {
                AGridAnnUse agann1 = grid.GetGridAnnotationUse(anuse);
                deletedAGridAnnotationUses.Add(agann1);
                if (agann1 != null)
                    agann1.agVariantRow.agAnnUses.Remove(agann1);
                grid.DeleteAnnotationUse(anuse);
            }

            foreach (KeyValuePair<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> kv in links_from)
            {
                foreach (Manufakturzysta.AnnotationUse anuse in kv.Value)
                {
                    // Targets of outgoing links are deleted as uses, not only unlinked, whereas
                    // links_to below only loses its links.
                    grid.DeleteAnnotationLink(kv.Key, anuse);
                    grid.DeleteAnnotationUse(anuse);
                }
            }

            foreach (KeyValuePair<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> kv in links_to)
            {
                foreach (Manufakturzysta.AnnotationUse anuse in kv.Value)
                {
                    grid.DeleteAnnotationLink(kv.Key, anuse);
                }
            }

            // Hover and selection are cleared so neither can still refer to a removed item.
            grid.Hover = null;
            grid.Selected = null;

            // Row cleanup and resizing run only with repaint, so a caller passing false gets the
            // model change without any layout update.
            if (repaint)
            {
                foreach (AGridAnnUse agann1 in deletedAGridAnnotationUses)
                    grid.RemoveEmptyRows(agann1);
                grid.UpdateSizes();
                grid.Paint();
            }
            return true;
        }

        public override bool Undo(bool repaint)
        {
            // Uses are re-added before any link so that each link finds both of its ends present;
            // links_from targets are re-added as uses in the same step as their links.
            foreach (Manufakturzysta.AnnotationUse anuse in annotationUses)
                grid.AddAnnotationUse(anuse);

            foreach (KeyValuePair<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> kv in links_from)
            {
                foreach (Manufakturzysta.AnnotationUse anuse in kv.Value)
                {
                    grid.AddAnnotationUse(anuse);
                    grid.AddAnnotationUseLink(kv.Key, anuse);
                }
            }

            foreach (KeyValuePair<Manufakturzysta.AnnotationUse, List<Manufakturzysta.AnnotationUse>> kv in links_to)
            {
                foreach (Manufakturzysta.AnnotationUse anuse in kv.Value)
                    grid.AddAnnotationUseLink(kv.Key, anuse);
            }

            if (repaint)
                grid.Paint();
            return true;
        }

        public override string ToString()
        {
            List<string> an_names = new List<string>();
            foreach (Manufakturzysta.AnnotationUse anuse in annotationUses)
                an_names.Add(anuse.Annotation.Name);
            return string.Format("Usunięto: {0}", string.Join(", ", an_names.ToArray()));
        }
    }
}
