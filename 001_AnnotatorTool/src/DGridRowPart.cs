/*
 * Draws and hit-tests the annotation area beneath one row's run of tokens from a single sentence,
 * bounded by agTokenFirst and agTokenLast. The sentence's variants are stacked vertically, each as
 * tall as its number of variant rows times grid.visualAnnotationHeight, and every method walks
 * them in the same order with a running offset, so drawing and hit-testing agree on where each
 * variant sits. Render paints the left-margin selector, then each variant's block and its
 * annotation boxes; Hit, HitSelector and HitVariant map a y coordinate back to an annotation use,
 * a variant index or a variant. AGridBase just holds the shared AGrid from which every grid
 * element reads its panel, options and brushes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnnotatorTool
{
    public abstract class AGridBase
    {
       public AGrid grid = null;
       public AGridBase(AGrid grid)
       {
          this.grid = grid;
       }
    }

    public class DGridRowPart : AGridBase
    {
        /// <summary>
        /// Counts variant rows across all variants of the sentence, so the part's height does not
        /// depend on which variant is current; e.g. variants of 2 and 1 rows at height 18 give 54.
        /// </summary>
        public float Height { get
        {
           int variantsCount = 0;
           for (int i = 0; i < agTokenFirst.agSentence.agVariants.Count; i++)
              variantsCount += agTokenFirst.agSentence.agVariants[i].agVariantRows.Count;
           return variantsCount * grid.visualAnnotationHeight;
        }}
        public float Width { get
        {
           return agTokenLast.Right - agTokenFirst.Left;
        }}
        public float Left { get
        {
           return agTokenFirst.Left;
        }}
        public float Right
        {
           get
           {
              return agTokenLast.Right;
           }
        }
        /// <summary>
        /// Starts one pixel under the owning row's token strip.
        /// </summary>
        public float Top { get
        {
           return dgRow.tokensHeight + dgRow.Top+1;
        }}
        public float Bottom { get
        {
           return Top + Height;
        }}

        public DGridVariantPart dgVariantParts = null;
        public AGridToken agTokenFirst = null;
        public AGridToken agTokenLast = null;
        public DGridRow dgRow = null;
        public DGridRowPart(DGridRow dgRow, AGridToken agTokenFirst, AGridToken agTokenLast)
           : base(dgRow.grid)
        {
           this.dgRow = dgRow;
           this.agTokenFirst = agTokenFirst;
           this.agTokenLast = agTokenLast;
        }

        /// <summary>
        /// Only links the given variant part back to this part.
        /// </summary>
        public void AddVariantPart(DGridVariantPart dgVariantPart)
        {
           dgVariantPart.dgRowPart = this;
        }

        internal void Render(System.Drawing.Graphics g)
        {
           RenderVariantSelector(g);

           // Variants start BottomMarginTokensRow - 1 below Top; RenderVariantSelector uses the
           // same start, so the margin cells line up with the blocks.
           float variantTop = grid.BottomMarginTokensRow - 1;
           for (int i = 0; i < agTokenFirst.agSentence.agVariants.Count; i++)
           {
              float rowHeightSum = agTokenFirst.agSentence.agVariants[i].agVariantRows.Count * grid.visualAnnotationHeight;
              // The sentence's current variant gets the selected brush and pen, and every other
              // variant gets the unselected ones.
              if (i == agTokenFirst.agSentence.CurrentVariantNo)
              {
                 g.FillRectangle(grid.VariantSelectedBrush, Left, Top + variantTop, Width, rowHeightSum);
                 g.DrawRectangle(grid.VariantSelectedPen, Left, Top + variantTop, Width, rowHeightSum);
              }
              else
              {
                 g.FillRectangle(grid.VariantUnselectedBrush, Left, Top + variantTop, Width, rowHeightSum);
                 g.DrawRectangle(grid.VariantUnselectedPen, Left, Top + variantTop, Width, rowHeightSum);
              }

              RenderVariantPart(g, Top + variantTop, i);
              variantTop += rowHeightSum;
           }
        }

        public void RenderVariantSelector(System.Drawing.Graphics g)
        {
           float variantTop = grid.BottomMarginTokensRow - 1;
           RenderNewVariantButton(g, System.Drawing.Brushes.Gray);
           for (int i = 0; i < agTokenFirst.agSentence.agVariants.Count; i++)
           {
              float rowHeightSum = agTokenFirst.agSentence.agVariants[i].agVariantRows.Count * grid.visualAnnotationHeight;

              // Margin cells are drawn only for the part that starts at the sentence's first
              // token, so a sentence wrapped over several rows shows its selector once.
              if (agTokenFirst.agSentence.agTokens[0] == agTokenFirst)
              {
                 if (i == agTokenFirst.agSentence.CurrentVariantNo)
                    g.FillRectangle(grid.VariantActiveSelectorBrush, Left - grid.sentenceMargin + 2, Top + variantTop, grid.sentenceMargin - 2, rowHeightSum);
                 else
                    g.FillRectangle(grid.VariantInactiveSelectoBrush, Left - grid.sentenceMargin + 2, Top + variantTop, grid.sentenceMargin - 2, rowHeightSum);
                 g.DrawRectangle(grid.VariantSelectorPen, Left - grid.sentenceMargin + 2, Top + variantTop, grid.sentenceMargin - 2, rowHeightSum);
              }

              variantTop += rowHeightSum;
           }
        }

        public void RenderNewVariantButton(System.Drawing.Graphics g, System.Drawing.Brush fontBrush)
        {
           // A fixed 26-pixel-high box in the left margin, ending one pixel above Top.
           g.FillRectangle(System.Drawing.Brushes.DarkSlateGray, 0, Top - 27, grid.sentenceMargin - 2, 26);
        }

        public void RenderVariantPart(System.Drawing.Graphics g, float y, int level)
        {
           float top = y;
           for (int i = 0; i < agTokenFirst.agSentence.agVariants[level].agVariantRows.Count; i++)
           {
              List<AGridAnnUse> agAnnUses = agTokenFirst.agSentence.agVariants[level].agVariantRows[i].agAnnUses;

              // A row counts as a group row when any of its uses has an annotation with a non-null
              // Group and the schema "[Ramy]".
              bool isGroup = false;
              for (int j = 0; j < agAnnUses.Count && !isGroup; j++)
                 isGroup = agAnnUses[j].annuse.Annotation.Group != null
                    && agAnnUses[j].annuse.Annotation.Schema.Equals("[Ramy]");

              bool drawVariantSelector = true;
              // Token ids index grid.agTokens, so Id - 1 is the token just before this row; if
              // that token still has a next token in its sentence, this row continues a wrapped
              // sentence and its margin is left undrawn.
              if (dgRow.agTokens.Count > 0 && dgRow.agTokens[0].token.Id > 0)
              {
                 int nextToken = dgRow.agTokens[0].token.Id - 1;
                 if(grid.agTokens[nextToken].anTokenNextInSentence != null)
                    drawVariantSelector = false;
              }

              if (drawVariantSelector)
              {
                 if (isGroup)
                 {
                    g.FillRectangle(System.Drawing.Brushes.PeachPuff, 0, top, Width + grid.sentenceMargin
                       , grid.visualAnnotationHeight);
                    g.FillRectangle(System.Drawing.Brushes.BurlyWood, 0, top, grid.sentenceMargin - 2
                       , grid.visualAnnotationHeight);
                 }
                 else
                 {
                    g.FillRectangle(System.Drawing.Brushes.LightSteelBlue, 0, top, grid.sentenceMargin - 2
                       , grid.visualAnnotationHeight);
                 }
              }

              for (int j = 0; j < agAnnUses.Count; j++)
              {
                 // Matches uses whose inclusive From..To range overlaps this part's token ids and
                 // clips them to it; e.g. part tokens 5..9 and a use spanning 3..7 give t1 5 and
                 // t2 7, a box from token 5's Left to token 7's Right.
                 if (agAnnUses[j].annuse.From <= agTokenLast.token.Id
                    && agAnnUses[j].annuse.To >= agTokenFirst.token.Id)
                 {
                    int t1 = Math.Max(agTokenFirst.token.Id, agAnnUses[j].annuse.From);
                    int t2 = Math.Min(agTokenLast.token.Id, agAnnUses[j].annuse.To);
                    float h = grid.visualAnnotationHeight;
                    float l = grid.agTokens[t1].Left;
                    float w = grid.agTokens[t2].Right - l;

                    System.Drawing.Pen p = new System.Drawing.Pen(agAnnUses[j].annuse.Annotation.Color);

                    System.Drawing.Brush b;
                    // On the current variant the fill is the annotation's BgColor, replaced by
                    // AnnotationInactiveBackground when that is set and by AnnotationSelectedBrush
                    // when this use is the grid's selection; the selection check comes last, so it
                    // takes precedence.
                    if (level == agTokenFirst.agSentence.CurrentVariantNo)
                    {
                       b = new System.Drawing.SolidBrush(agAnnUses[j].annuse.Annotation.BgColor);
                       if (grid.AnnotationInactiveBackground != null) b = grid.AnnotationInactiveBackground;
                       if (grid.Selected != null && grid.Selected is SGridAnnUse && ((SGridAnnUse)grid.Selected).agAnnUse == agAnnUses[j])
                          b = grid.AnnotationSelectedBrush;
                       g.FillRectangle(b, l + 1, top + 1, w - 2, h - 2);
                       g.DrawRectangle(p, l + 1, top + 1, w - 2, h - 2);
                    }
                    else
                    {
                       g.FillRectangle(grid.AnnotationInactiveBrush, l + 1, top + 1, w - 2, h - 2);
                       g.DrawRectangle(grid.AnnotationInactivePen, l + 1, top + 1, w - 2, h - 2);
                    }

                    List<System.Drawing.PointF> ps;
                    // Small black corner triangles flag links: top right when
                    // GetAnnotationUsesLinks returns any, bottom right when
                    // GetAnnotationUsesLinksTo does.
                    if (grid.GetAnnotationUsesLinks(agAnnUses[j].annuse).Count > 0)
                    {
                       ps = new List<System.Drawing.PointF>();
                       ps.Add(new System.Drawing.PointF(l + w - 6, top + 1));
                       ps.Add(new System.Drawing.PointF(l + w - 1, top + 1));
                       ps.Add(new System.Drawing.PointF(l + w - 1, top + 6));
                       g.FillPolygon(System.Drawing.Brushes.Black, ps.ToArray());
                       g.DrawPolygon(p, ps.ToArray());
                    }

                    if (grid.GetAnnotationUsesLinksTo(agAnnUses[j].annuse).Count > 0)
                    {
                       ps = new List<System.Drawing.PointF>();
                       ps.Add(new System.Drawing.PointF(l + w - 6, top + h - 2));
                       ps.Add(new System.Drawing.PointF(l + w - 1, top + h - 2));
                       ps.Add(new System.Drawing.PointF(l + w - 1, top + h - 7));
                       g.FillPolygon(System.Drawing.Brushes.Black, ps.ToArray());
                       g.DrawPolygon(p, ps.ToArray());
                    }

                    // The name is written only in the part holding the use's From token, so a use
                    // spanning several rows is labelled once.
                    if (agAnnUses[j].annuse.From >= agTokenFirst.token.Id && agAnnUses[j].annuse.From <= agTokenLast.token.Id)
                    {
                       if (level == agTokenFirst.agSentence.CurrentVariantNo)
                          agAnnUses[j].DrawAnnotationName(grid.AnnotationActiveFontBrush, l, top, w, h, g);
                       else
                          agAnnUses[j].DrawAnnotationName(grid.AnnotationInactiveFontBrush, l, top, w, h, g);
                    }
                 }

              }

              top += grid.visualAnnotationHeight;
           }
        }

        /// <summary>
        /// Makes y relative to the anchor token's Bottom and walks every variant row with a running
        /// rowLevel, but tests only rows of the current variant; the first use in that row whose
        /// From..To covers the token wins. Example: height 20, variants of 2 and 3 rows, current
        /// variant 1 occupies levels 2..4, so y 45 falls in level 2 (40..60). Both bounds are
        /// inclusive, so a y on a border matches the upper row.
        /// </summary>
        public SGridBase Hit(AGridToken agToken, float y)
        {
           int row = 0;
           int rowLevel = 0;

           y -= agToken.Bottom;

           SGridBase sg = null;

           while (row < agToken.agSentence.agVariants.Count && sg == null)
           {
              int part = 0;
              while (part < agToken.agSentence.agVariants[row].agVariantRows.Count && sg == null)
              {
                 if (y >= rowLevel * grid.visualAnnotationHeight
                    && y <= (1 + rowLevel) * grid.visualAnnotationHeight
                    && row == agToken.agSentence.CurrentVariantNo)
                 {
                    for (int i = 0; i < agToken.agSentence.agVariants[row].agVariantRows[part].agAnnUses.Count; i++)
                       if (agToken.agSentence.agVariants[row].agVariantRows[part].agAnnUses[i].annuse.From <= agToken.token.Id
                          && agToken.agSentence.agVariants[row].agVariantRows[part].agAnnUses[i].annuse.To >= agToken.token.Id)
                          return new SGridAnnUse(agToken.agSentence.agVariants[row].agVariantRows[part].agAnnUses[i]);
                 }
                 rowLevel += 1;
                 part += 1;
              }
              row += 1;
           }
           return null;
        }

        /// <summary>
        /// Returns a selector for the variant whose band strictly contains y below agTokenFirst,
        /// with bands built from accumulated row counts; e.g. rows 2 and 1 at height 20 give bands
        /// 0..40 and 40..60, so y 50 picks variant 1 and y exactly 40 picks none.
        /// </summary>
        internal SGridBase HitSelector(float y)
        {
           int level = 0;
           int row = 0;

           y -= agTokenFirst.Bottom;

           SGridBase sg = null;

           while (level < agTokenFirst.agSentence.agVariants.Count && sg == null)
           {
              int levelHeight = agTokenFirst.agSentence.agVariants[level].agVariantRows.Count;
              if (row * grid.visualAnnotationHeight < y && y < (row + levelHeight) * grid.visualAnnotationHeight)
              {
                 return new SGridSelector(this, level);
              }
              level++;
              row += levelHeight;
           }
           return null;
        }

        /// <summary>
        /// Uses the same banding as HitSelector but returns the variant object itself.
        /// </summary>
        internal SGridVariant HitVariant(float y)
        {
           int level = 0;
           int row = 0;

           y -= agTokenFirst.Bottom;

           SGridVariant sg = null;

           while (level < agTokenFirst.agSentence.agVariants.Count && sg == null)
           {
              int levelHeight = agTokenFirst.agSentence.agVariants[level].agVariantRows.Count;
              if (row * grid.visualAnnotationHeight < y 
                 && y < (row + levelHeight) * grid.visualAnnotationHeight)
              {
                 return new SGridVariant(agTokenFirst.agSentence.agVariants[level]);
              }
              level++;
              row += levelHeight;
           }
           return null;
        }
    }
}
