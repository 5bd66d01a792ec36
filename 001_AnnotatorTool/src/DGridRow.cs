/*
 * Models one laid-out line of the annotation grid: a strip of tokens on top and, below it, row
 * parts that each draw the variant bands for a run of tokens from one sentence. Callers append
 * tokens and parts, after which Height, Top and Bottom derive the vertical extent from y,
 * tokensHeight and the parts' own heights. Render paints the background, then the tokens, then the
 * parts, so part graphics lie over the tokens. Hit, HitToken and HitVariant turn panel coordinates
 * into selection objects and hand the annotation area to the matching DGridRowPart.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AnnotatorTool
{
    public class DGridRow : AGridBase
    {
       public float y;
       public float tokensHeight;

       public List<AGridToken> agTokens;
       public List<DGridRowPart> dgRowParts;

       /// <summary>
       /// Token strip height plus the tallest part below it; e.g. tokensHeight 20 with parts of 40
       /// and 60 gives 80, and with no parts it is just tokensHeight.
       /// </summary>
       public float Height { get
        {
           float height = 0;
           for (int i = 0; i < dgRowParts.Count; i++)
              height = Math.Max(height, dgRowParts[i].Height);
           return tokensHeight + height;
        }}
       public float Top { get
        {
           return y;
        }}
       public float Bottom { get
        {
           return Top + Height;
        }}

       public DGridRow(AGrid grid, float tokensHeight)
           : base(grid)
        {
           agTokens = new List<AGridToken>();
           this.tokensHeight = tokensHeight;
           dgRowParts = new List<DGridRowPart>();
        }

       public void AddToken(AGridToken agToken)
       {
          agTokens.Add(agToken);
       }

       public void AddRowPart(DGridRowPart dgRowPart)
       {
          dgRowParts.Add(dgRowPart);
       }

       internal void Render(System.Drawing.Graphics g)
       {
          g.FillRectangle(grid.visualRowBackground, 0, Top, grid.panel.Width, Height);
          // With one line per sentence, the top band alternates colour by the index of the first
          // token's sentence in grid.agSentences, so neighbouring sentences are told apart.
          if (grid.visualNewLineAfterEachSentence && agTokens.Count > 0)
          {
             if(grid.agSentences.IndexOf(agTokens[0].agSentence) % 2 == 0)
                g.FillRectangle(grid.visualRowEvenColor, 0, Top, grid.panel.Width, grid.visualAnnotationHeight);
             else
                g.FillRectangle(grid.visualRowOddColor, 0, Top, grid.panel.Width, grid.visualAnnotationHeight);
          }

          for (int i = 0; i < agTokens.Count; i++)
             agTokens[i].Render(g);

          for (int i = 0; i < dgRowParts.Count; i++)
             dgRowParts[i].Render(g);
       }

       /// <summary>
       /// Stretches the row towards the panel width minus 20 by giving each token an equal share of
       /// the leftover space; a row whose last token has no anTokenNextInSentence is left as it is.
       /// Needs at least one token. Example: page width 500, tokens reaching 400, 4 tokens, share
       /// 25: each width grows by 25 and token i moves right by 25·i.
       /// </summary>
       public void Justify()
       {
          if (agTokens[agTokens.Count - 1].anTokenNextInSentence == null)
             return;
          float tokensExtent = agTokens[agTokens.Count-1].Right;
          int tokensCount = agTokens.Count;

          float pageWidth = grid.panel.Width - 20;
          float sectionHeight = (pageWidth - tokensExtent) / tokensCount;

          float sectionTop = 0;
          for (int i = 0; i < agTokens.Count; i++)
          {
             agTokens[i].width += sectionHeight;
             agTokens[i].x += sectionTop;
             sectionTop += sectionHeight;
          }
       }

       public SGridBase Hit(int x, int y)
       {
          int i;

          // Inside the token strip, with exclusive bounds, a hit on a token's span wins outright.
          if (y > Top && y < Top+tokensHeight)
          {
             i = 0;
             while (i < agTokens.Count && !(x > agTokens[i].Left && x < agTokens[i].Right))
                i++;
             if (i < agTokens.Count)
                return new SGridTokens(agTokens[i]);
          }
          

          SGridBase sg = null;
          // HitToken accepts any y within the whole row, so a click in the annotation area still
          // finds the token column above it, which is passed to the part as the anchor.
          SGridTokens slot = HitToken(x, y);
          if (slot != null)
          {
             i = 0;
             while (i < dgRowParts.Count && sg == null)
             {
                if(dgRowParts[i].Left < x && x < dgRowParts[i].Right)
                {
                   sg = dgRowParts[i].Hit(slot.agTokenAnchor, y);
                   if (grid.optionMultipleVariants && sg == null)
                      sg = dgRowParts[i].HitSelector(y);
                }
                i++;
             }
			 return sg;
          }
          else
          {
             // Outside every token column, the 8-pixel gap left of each part's Left acts as the
             // variant selector, and, when y is also inside the token strip, as the add-variant
             // button; the second loop runs only if the first found nothing.
             if (grid.optionMultipleVariants)
             {
                int j = 0;
                for (; j < dgRowParts.Count && sg == null; j++)
                   if (dgRowParts[j].Left - 8 < x && x < dgRowParts[j].Left)
                      sg = dgRowParts[j].HitSelector(y);

                j = 0;
                for (; j < dgRowParts.Count && sg == null; j++)
                   if (y - Top < tokensHeight && y - Top > 0
                      && dgRowParts[j].Left - 8 < x && x < dgRowParts[j].Left)
                      sg = new SGridAddVariant(dgRowParts[j]);
             }
             return sg;
          }
       }

       /// <summary>
       /// Like the token branch of Hit but spanning Top to Bottom; returns null when y is outside
       /// the row or x falls between tokens.
       /// </summary>
       public SGridTokens HitToken(int x, int y)
       {
          if (y > Top && y < Bottom)
          {
             int i = 0;
             while (i < agTokens.Count && !(x > agTokens[i].Left && x < agTokens[i].Right))
                i++;
             if (i < agTokens.Count)
                return new SGridTokens(agTokens[i]);
          }
          return null;
       }

       /// <summary>
       /// The first part whose span strictly contains x maps y to a variant; null when none does.
       /// </summary>
       public SGridVariant HitVariant(int x, int y)
       {
          SGridVariant sg = null;

          int j = 0;
          while (j < dgRowParts.Count && sg == null)
          {
             if (dgRowParts[j].Left < x && x < dgRowParts[j].Right)
                sg = dgRowParts[j].HitVariant(y);
             j++;
          }

          return sg;
       }
    }
}
