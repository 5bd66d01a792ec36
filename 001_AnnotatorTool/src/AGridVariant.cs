using System;
using System.Collections.Generic;
using System.Drawing;
using Manufakturzysta;

namespace AnnotatorTool
{
    public class AGridVariant : AGridBase
    {
        /// <summary>
        /// zwraca indeks wariantu w agSentence.agVariants
        /// </summary>
        public int Index
        {
            get
            {
                // Returns -1 when this variant is not in the sentence's list.
                return agSentence.agVariants.IndexOf(this);
            }
        }
        public AGridSentence agSentence = null;
        public List<AGridVariantRow> agVariantRows = null;

        public AGridVariant(AGridSentence agSentence)
            : base(agSentence.grid)
        {
            this.agSentence = agSentence;
            agVariantRows = new List<AGridVariantRow>();
        }

        /// <summary>
        /// AddAnnotationUse tutaj nie rozwiązuje problemu czy ma być relacja czy nie - po prostu traktuję wszystkie anotacje jak gdyby było jasne że mają być
        /// oraz wpisuje się w nie-najwyższej linii czego nie chcę - chcę żeby anotacje linkowane były w obrębie jednej linii
        /// </summary>
        /// <param name="annuse"></param>
        /// <returns></returns>
        public AGridAnnUse AddAnnotationUse(AnnotationUse annuse)
        {
            int v = 0;
            bool fit_found = true;
            List<int> levels = new List<int>();
            // Scans rows from the top until one fits the use; levels of rows skipped are collected
            // so a new row can be placed by level. The check on fit_found inside the loop can
            // never trigger, because the loop only runs while Fit is false.
            while (v < agVariantRows.Count && !agVariantRows[v].Fit(annuse) && fit_found)
            {
                if (agVariantRows[v].Fit(annuse) && agVariantRows[v].agAnnUses.Count > 0)
                    fit_found = false;
                levels.Add(agVariantRows[v].Level);
                v++;
            }
            // No existing row fits, so a new row is inserted after all skipped rows whose level is
            // not above the annotation's level, e.g. levels [1,2,5] with level 2 gives index 2.
            if (v == agVariantRows.Count)
            {
                AGridVariantRow newagVariantRow = new AGridVariantRow(this);
                v = 0;
                while (v < levels.Count && levels[v] <= annuse.Annotation.Level)
                    v++;

                agVariantRows.Insert(v, newagVariantRow);
            }
            return agVariantRows[v].AddAnnotationUse(annuse);
        }

        /// <summary>
        /// Same placement rule as the overload above, but reuses an existing visual item instead of
        /// creating one; ReorderAnnotations relies on this to move items between rows.
        /// </summary>
        public void AddAnnotationUse(AGridAnnUse agAnnUse)
        {
            int v = 0;
            bool fit_found = true;
            List<int> levels = new List<int>();
            while (v < agVariantRows.Count && !agVariantRows[v].Fit(agAnnUse.annuse) && fit_found)
            {
                if (agVariantRows[v].Fit(agAnnUse.annuse) && agVariantRows[v].agAnnUses.Count > 0)
                    fit_found = false;
                levels.Add(agVariantRows[v].Level);
                v++;
            }
            if (v == agVariantRows.Count)
            {
                AGridVariantRow newagVariantRow = new AGridVariantRow(this);
                v = 0;
                while (v < levels.Count && levels[v] <= agAnnUse.annuse.Annotation.Level)
                    v++;

                agVariantRows.Insert(v, newagVariantRow);
            }

            agVariantRows[v].AddAnnotationUse(agAnnUse);
        }

        /// <summary>
        /// removes the annotationUse from agVariantRows. Does not delete the annotation! just the visual item
        /// </summary>
        private void RemoveAnnotationUse(AGridAnnUse agAnnUse)
        {
            for (int v = 0; v < agVariantRows.Count; v++)
                agVariantRows[v].agAnnUses.Remove(agAnnUse);
        }

        /// <summary>
        /// Renders all the annotations from agVariantRows
        /// </summary>
        public void Render()
        {
            // Draws the highlight background first so rows paint over it; an overlay for
            // unselected variants is drawn last so it covers the rows.
            Render(grid.VariantSelectedBrush, grid.VariantSelectedPen);

            for (int i = 0; i < agVariantRows.Count; i++)
                agVariantRows[i].Render();

            if (agSentence.agVariants.IndexOf(this) != agSentence.CurrentVariantNo)
                Render(grid.VariantUnselectedBrush, grid.VariantUnselectedPen);
        }

        public void Render(Brush brush, Pen pen)
        {
            Graphics g = grid.panel.CreateGraphics();

            // Token ids are used as indexes into grid.agTokens, so the sentence's tokens must be
            // contiguous in that list. Throws if the sentence has no tokens.
            int rectangle_from = agSentence.agTokens[0].token.Id;
            int rectangle_to = agSentence.agTokens[agSentence.agTokens.Count - 1].token.Id;
            int i = rectangle_from;
            int cur_tokrow = grid.agTokens[rectangle_from].dgRowNo;
            int gvId = grid.agTokens[rectangle_from].agSentence.agVariants.IndexOf(this);
            int previousVarRowCount = 0;
            // Variants are stacked vertically, so this one's top offset is the total row count of
            // all variants above it.
            for (int vr = 0; vr < gvId; vr++)
                previousVarRowCount += agSentence.agVariants[vr].agVariantRows.Count;

            while (i <= rectangle_to)
            {
                // A rectangle is drawn per visual token row: it closes at the last token in a row
                // or at the sentence end, and the next one starts on the following row. For a
                // sentence wrapping across two rows this draws two rectangles.
                if (grid.agTokens[i].anTokenNextInRow == null || i == rectangle_to)
                {
                    float rectangle_top = grid.dgRows[cur_tokrow].Top + grid.dgRows[cur_tokrow].tokensHeight + previousVarRowCount * grid.visualAnnotationHeight + grid.BottomMarginTokensRow;
                    float rectangle_height = agVariantRows.Count * grid.visualAnnotationHeight;
                    float rectangle_left = grid.agTokens[rectangle_from].Left; ;
                    float rectangle_width = grid.agTokens[i].Right - rectangle_left;

                    g.FillRectangle(brush, rectangle_left, rectangle_top, rectangle_width, rectangle_height);
                    g.DrawRectangle(pen, rectangle_left, rectangle_top, rectangle_width, rectangle_height);

                    cur_tokrow++;
                    rectangle_from = i + 1;
                }
                i++;
            }
        }

        /// <summary>
        /// the first of the many (if many annotations overlaping) annotations that share the same Name, From and To
        /// or null if no such is found in any variantRow
        /// </summary>
        /// <param name="annotationName"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public AGridAnnUse GetGridAnnotationUse(string annotationName, int from, int to)
        {
            AGridAnnUse result = null;
            int v = 0; // row number
            while (v < agVariantRows.Count && result == null)
            {
                int i = 0; // token number
                while (i < agVariantRows[v].agAnnUses.Count && result == null)
                {
                    // Matches by name and span, so with overlapping identical annotations only the
                    // first in row order is returned.
                    if (agVariantRows[v].agAnnUses[i].annuse.Equals(annotationName, from, to))
                        result = agVariantRows[v].agAnnUses[i];
                    i++;
                }
                v++;
            }
            return result;
        }

        public AGridAnnUse GetGridAnnotationUse(Manufakturzysta.AnnotationUse anuse)
        {
            AGridAnnUse result = null;
            int v = 0; // row number
            while (v < agVariantRows.Count && result == null)
            {
                int i = 0; // token number
                while (i < agVariantRows[v].agAnnUses.Count && result == null)
                {
                    // Matches by reference, unlike the name-and-span overload.
                    if (agVariantRows[v].agAnnUses[i].annuse == anuse)
                        result = agVariantRows[v].agAnnUses[i];
                    i++;
                }
                v++;
            }
            return result;
        }

        internal bool DeleteAnnotationUse(AnnotationUse annuse)
        {
            bool found = false;
            int v = 0;
            while (v < agVariantRows.Count && !found)
            {
                // Stops at the first row that reports a deletion, so at most one row is changed.
                found = agVariantRows[v].DeleteAnnotationUse(annuse);
                v++;
            }
            return found;
        }

        /// <summary>
        /// causes the grid to reorder itself so that the variant rows are ordered by level and a little by span - level are key
        /// </summary>
        internal void ReorderAnnotations()
        {
            // recreating the grid annotations and putting them not in the lowest possible rows is required
            for (int r = 0; r < agVariantRows.Count; r++)
            {
                // collect to-delete list first
                List<AGridAnnUse> agAnnUsesToDelete = new List<AGridAnnUse>();
                for (int i = 0; i < agVariantRows[r].agAnnUses.Count; i++)
                {
                    for (int j = i + 1; j < agVariantRows[r].agAnnUses.Count; j++)
                    {
                        AGridAnnUse ann1 = agVariantRows[r].agAnnUses[i];
                        AGridAnnUse ann2 = agVariantRows[r].agAnnUses[j];
                        // Items already marked for moving are skipped so each overlapping item is
                        // moved once per row pass.
                        if (!agAnnUsesToDelete.Contains(ann1) && !agAnnUsesToDelete.Contains(ann2))
                        {
                            // Closed-interval overlap test: spans 2-4 and 4-6 overlap because they
                            // share token 4.
                            if (ann1.annuse.From <= ann2.annuse.To && ann1.annuse.To >= ann2.annuse.From)
                            {
                                // there is overlapping, so ann2 belongs to some lower row, not this
                                // deletion on the fly would cause exception
                                agAnnUsesToDelete.Add(ann2);
                            }
                        }
                    }
                }

                // move the collected annotations to other rows
                foreach (AGridAnnUse ann in agAnnUsesToDelete)
                {
                    RemoveAnnotationUse(ann);
                    // Re-adding may place the item in a later row, which is then checked in turn
                    // as r advances; a newly created row at the end is also visited since the loop
                    // reads Count each pass.
                    AddAnnotationUse(ann);
                }
            }
        }
    }
}
