/*
 * Represents one row of annotation uses inside a variant: a row holds uses of a single annotation
 * level whose token ranges do not overlap, and Level reports that level from the first use, or -1
 * for an empty row. AddAnnotationUse either wraps a new AnnotationUse or moves an existing grid
 * use here, updating its back reference.
 */
namespace AnnotatorTool {
    using System.Collections.Generic;
    using Manufakturzysta;

    public class AGridVariantRow : AGridBase {
        public int Level {
            get {
                if(agAnnUses.Count > 0)
                    return agAnnUses[0].annuse.Annotation.Level;
                else
                    return -1;
            }
        }

        public AGridVariant agVariant             = null;

        public List<AGridAnnUse> agAnnUses = null;

        public AGridVariantRow(AGridVariant agVariant) : base(agVariant.grid) {
            this.agVariant = agVariant;
            agAnnUses = new List<AGridAnnUse>();
        }

        public AGridAnnUse AddAnnotationUse(AnnotationUse annuse) {
            AGridAnnUse agAnnUse = new AGridAnnUse(annuse, this);
            agAnnUses.Add(agAnnUse);
            return agAnnUse;
        }

        public void AddAnnotationUse(AGridAnnUse agAnnUse) {
            agAnnUses.Add(agAnnUse);
            agAnnUse.agVariantRow = this;
        }

        /// <summary>
        /// An empty row accepts anything. Ranges are inclusive, so an existing 2 to 4 admits 5 to 6
        /// but rejects 4 to 6; a use of another level is rejected.
        /// </summary>
        public bool Fit(AnnotationUse annuse) {
            bool fit = true;
            int i = 0;
            while(fit && i < agAnnUses.Count) {
                fit &= agAnnUses[i].annuse.Annotation.Level == annuse.Annotation.Level;
                fit &= annuse.To < agAnnUses[i].annuse.From || agAnnUses[i].annuse.To < annuse.From;
                fit &= Level == annuse.Annotation.Level;
                i++;
            }
            return fit;
        }

        public void Render() {
            for(int i = 0; i < agAnnUses.Count; i++)
                agAnnUses[i].Render();
        }

        /// <summary>
        /// Matches by annotation name and range, and removes only the first match.
        /// </summary>
        internal bool DeleteAnnotationUse(AnnotationUse annuse) {
            bool deleted = false;
            int i = 0;
            while(i < agAnnUses.Count && !deleted) {
                if(agAnnUses[i].annuse.Equals(annuse.Annotation.Name,annuse.From,annuse.To)) {
                    deleted = true;
                    agAnnUses.RemoveAt(i);
                }
                i++;
            }
            return deleted;
        }
    }
}
