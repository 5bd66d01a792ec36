/*
 * Holds the screen rectangle where a token's orth text is drawn, so mouse positions can be matched
 * to a token and the token redrawn in normal, hover or selected colours.
 */
using TaggerLib;

namespace Manufakturzysta.SentenceTokenLinks
{
    class SentenceTokenLink
    {
        float x, y, width, heigth;
        TaggerLib.Token token;
        int n;
        public int N
        {
            get { return n; }
        }

        public SentenceTokenLink(float x, float y, float width, float height, TaggerLib.Token token, int n)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.heigth = height;
            this.token = token;
            this.n = n;
        }

        public bool Hit(float x, float y)
        {
            // Bounds are inclusive: with x 10 and width 20, any x from 10 to 30 counts as a hit.
            return (x >= this.x && x <= this.x + width && y >= this.y && y <= this.y + heigth);
        }

        public void RenderNormal(System.Drawing.Graphics g, System.Drawing.Font font)
        {
            // Only the normal style clears the rectangle to white first; hover and selected draw
            // coloured text over whatever is already there.
            g.FillRectangle(System.Drawing.Brushes.White, x, y, width, heigth);
            g.DrawString(token.Orth, font, System.Drawing.Brushes.Black, x, y);
        }

        public void RenderHover(System.Drawing.Graphics g, System.Drawing.Font font)
        {
            g.DrawString(token.Orth, font, System.Drawing.Brushes.Orange, x, y);
        }

        public void RenderSelected(System.Drawing.Graphics g, System.Drawing.Font font)
        {
            g.DrawString(token.Orth, font, System.Drawing.Brushes.Blue, x, y);
        }

    }
}
