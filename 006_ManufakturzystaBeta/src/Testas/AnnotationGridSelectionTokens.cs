using System.Drawing;

namespace Testas
{
    /// <summary>
    /// A range of token cells, firstToken to lastToken, with the cell the range was started from.
    /// </summary>
    class AnnotationGridSelectionTokens : AnnotationGridSelection
    {
        public AnnotationGridCell firstToken;
        public AnnotationGridCell lastToken;
        public AnnotationGridCell anchorToken;

        public AnnotationGridSelectionTokens(AnnotationGridCell cell)
            : this(cell, cell, cell)
        {
        }

        public AnnotationGridSelectionTokens(AnnotationGridCell firstToken, AnnotationGridCell lastToken, AnnotationGridCell anchorToken)
        {
            this.firstToken = firstToken;
            this.lastToken = lastToken;
            this.anchorToken = anchorToken;
        }

        public override string Type
        {
            get { return "tokens"; }
        }

        public override void RenderAsSelected(Graphics g)
        {
            for (int i = firstToken.index; i <= lastToken.index; i++) AnnotationGrid.tokens[i].RenderAsSelected(g);
        }

        public override void RenderAsUnselected(Graphics g)
        {
            for (int i = firstToken.index; i <= lastToken.index; i++) AnnotationGrid.tokens[i].RenderAsUnselected(g);
        }

        public override void RenderAsHover(Graphics g)
        {
            for (int i = firstToken.index; i <= lastToken.index; i++) AnnotationGrid.tokens[i].RenderAsHover(g);
        }

        /// <summary>
        /// True for a token range lying wholly inside this one.
        /// </summary>
        public override bool Contains(AnnotationGridSelection a)
        {
            AnnotationGridSelectionTokens tokens = a as AnnotationGridSelectionTokens;
            return tokens != null && firstToken.index <= tokens.firstToken.index && tokens.lastToken.index <= lastToken.index;
        }

        public override bool Equals(AnnotationGridSelection a)
        {
            AnnotationGridSelectionTokens tokens = a as AnnotationGridSelectionTokens;
            return tokens != null && tokens.firstToken == firstToken && tokens.lastToken == lastToken;
        }
    }
}
