/*
 * Describes and draws one variant level as a single strip under a run of tokens: its geometry
 * comes from the first and last token and the level, with Top placed level annotation heights
 * below the first token's Bottom. Render draws straight onto a Graphics obtained from the panel
 * rather than during a paint pass, boxing the strip in white and RosyBrown and then marking every
 * overlapping annotation use of that variant.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnnotatorTool
{
    public class DGridVariantPart : AGridBase
    {
        public int partNo;
        public int level;

        public float y;

        public float Height
        {
            get { return grid.visualAnnotationHeight; }
        }

        public float Width
        {
            get { return agTokenLast.Right - agTokenFirst.Left; }
        }

        public float Top
        {
            get { return agTokenFirst.Bottom + level * grid.visualAnnotationHeight; }
        }

        public float Left
        {
            get { return agTokenFirst.Left; }
        }

        public float Right
        {
            get { return agTokenLast.Right; }
        }

        public float Bottom
        {
            get { return Top + Height; }
        }

        public DGridRowPart dgRowPart = null;

        public AGridToken agTokenFirst = null;
        public AGridToken agTokenLast = null;

        /// <summary>
        /// agVariant supplies only the grid; partNo and level are stored as given.
        /// </summary>
        public DGridVariantPart(DGridRowPart dgRowPart, AGridVariant agVariant, int partNo, int level,
            AGridToken agTokenFirst, AGridToken agTokenLast)
            : base(agVariant.grid)
        {
            this.dgRowPart = dgRowPart;
            this.partNo = partNo;
            this.level = level;
            this.agTokenFirst = agTokenFirst;
            this.agTokenLast = agTokenLast;
        }

        public void Render()
        {
            System.Drawing.Graphics g = grid.panel.CreateGraphics();

            g.FillRectangle(System.Drawing.Brushes.White, Left, Top, Width, Height);
            g.DrawRectangle(System.Drawing.Pens.RosyBrown, Left, Top, Width, Height);

            // level also serves as the variant index into the sentence's agVariants.
            for (int i = 0; i < agTokenFirst.agSentence.agVariants[level].agVariantRows.Count; i++)
            {
                List<AGridAnnUse> agAnnUses =
                    agTokenFirst.agSentence.agVariants[level].agVariantRows[i].agAnnUses;

                for (int j = 0; j < agAnnUses.Count; j++)
                {
                    // Uses that overlap the part's tokens are matched, as in DGridRowPart.
                    if (agAnnUses[j].annuse.From <= agTokenLast.token.Id
                       && agAnnUses[j].annuse.To >= agTokenFirst.token.Id)
                    {
                        int t1 = Math.Max(agTokenFirst.token.Id, agAnnUses[j].annuse.From);
                        int t2 = Math.Min(agTokenLast.token.Id, agAnnUses[j].annuse.To);
                        float h = grid.visualAnnotationHeight;
                        // Each mark is offset below Top by its use index j within the row times
                        // the annotation height, plus BottomMarginTokensRow; e.g. level 1, height
                        // 20, margin 4, first token Bottom 30 and j 2 give 30 + 20 + 40 + 4 = 94.
                        float t = Top + j * h + grid.BottomMarginTokensRow;
                        float r = grid.agTokens[t1].Left;
                        float w = grid.agTokens[t2].Right - r;

                        g.FillRectangle(System.Drawing.Brushes.LightGoldenrodYellow, r, t, w, h);
                    }
                }
            }

        }
    }
}
