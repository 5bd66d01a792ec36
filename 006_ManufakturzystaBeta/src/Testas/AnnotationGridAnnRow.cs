/*
 * Holds one horizontal band of annotation parts drawn beneath a grid row's tokens. Fit decides
 * whether a part can share this band without overlapping the token ranges already in it. Top
 * stacks the band below the tokens, after the bands listed before it in the owning row.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;

namespace Testas
{
    public class AnnotationGridAnnRow
    {
        public List<AnnotationGridAnnUsePart> annotationsParts = new List<AnnotationGridAnnUsePart>();
        public float y;
        public AnnotationGridRow row = null;
        public float height;

        /// <summary>
        /// Starts at the row's token bottom and adds the heights of earlier bands, matched by
        /// reference. For example, a bottom of 40 and earlier heights of 10 and 12 give 62. Without
        /// a row, Top is 0.
        /// </summary>
        public float Top
        {
            get
            {
                float top = 0f;
                if (row != null)
                {
                    top += row.TokensRowBottom;
                    int i = 0;
                    while (i < row.annotationRows.Count && (object)row.annotationRows[i] != (object)this)
                        top += row.annotationRows[i++].height;
                }
                return top;
            }
        }

        public float Bottom
        {
            get
            {
                return Top + height;
            }
        }

        public AnnotationGridAnnRow(float y, float height)
        {
            this.y = y;
            this.height = height;
        }

        /// <summary>
        /// True only if the part lies wholly left or right of every existing part. Indices are
        /// inclusive, so 5..7 clashes with 3..5 but 6..8 fits. An empty band accepts anything. This
        /// only tests the part; it never adds it.
        /// </summary>
        public bool Fit(AnnotationGridAnnUsePart aup)
        {
            bool fit = true;

            int i = 0;
            while (fit && i < annotationsParts.Count)
            {
                fit = fit && (aup.rightTokenIndex < annotationsParts[i].leftTokenIndex || aup.leftTokenIndex > annotationsParts[i].rightTokenIndex);
                i++;
            }

            return fit;
        }

        internal void Render(Graphics g)
        {
            for (int i = 0; i < annotationsParts.Count; i++)
                annotationsParts[i].Render(g);
        }
    }
}
