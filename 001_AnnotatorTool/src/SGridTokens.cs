using System;
using System.Linq;


namespace AnnotatorTool
{
    /// <summary>
    /// Struktura opisuje graficzne istnienie zakresu tokenów.
    /// </summary>
    public class SGridTokens : SGridBase
    {
        /// <summary>
        /// Pierwszy token w zakresie
        /// </summary>
        public AGridToken agTokenFirst = null;

        /// <summary>
        /// Token do którego zakres jest przywiązany.
        /// </summary>
        public AGridToken agTokenAnchor = null;

        /// <summary>
        /// Ostatni token w zakresie
        /// </summary>
        public AGridToken agTokenLast = null;

        public override string Type
        {
            get {   return "tokens";
            }
        }

        /// <summary>
        /// Konstruktor proponuje ustawienie zakresu tokenów do jednego tokena.
        /// </summary>
        /// <param name="agTokenFirst">Jedyny token w zakresie.</param>
        public SGridTokens(AGridToken agTokenFirst) : base(agTokenFirst.grid)
        {
            // With a single token, first, anchor and last all point to the same token, so the
            // range covers one token.
            this.agTokenFirst           = agTokenFirst;
            this.agTokenAnchor = agTokenFirst;
            this.agTokenLast            = agTokenFirst;
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="agTokenFirst">Token początkowy.</param>
        /// <param name="agTokenLast">Token końcowy.</param>
        /// <param name="agTokenAnchor">Token do którego jest przywiązany zakres.</param>
        public SGridTokens(AGridToken agTokenFirst, AGridToken agTokenLast, AGridToken agTokenAnchor) : base(agTokenFirst.grid)
        {
            // The order of first and last is not checked. If last has a lower Id than first, the
            // render loops draw nothing and Contains is false for every token.
            this.agTokenFirst           = agTokenFirst;
            this.agTokenLast            = agTokenLast;
            this.agTokenAnchor          = agTokenAnchor;
        }

        /// <summary>
        /// Rysuje tokeny.
        /// </summary>
        public override void Render()
        {
            // A missing end of the range makes every render method draw nothing.
            if (agTokenFirst != null && agTokenLast != null)
            {
                // The range walks token Ids from first to last, so the Ids are taken to be
                // positions in grid.agTokens.
                for (int id = agTokenFirst.token.Id; id <= agTokenLast.token.Id; id++)
                {
                    // Ids outside grid.agTokens are skipped silently, so a stale range cannot
                    // index past the list.
                    if (id >= 0 && id < grid.agTokens.Count){
                        grid.agTokens[id].Render();
                    }
                }
            }
        }

        /// <summary>
        /// Rysuje zaznaczone tokeny.
        /// </summary>
        public override void RenderAsSelected()
        {
            if (agTokenFirst != null && agTokenLast != null)
            {
                for (int id = agTokenFirst.token.Id; id <= agTokenLast.token.Id; id++)
                {
                    if (id >= 0 && id < grid.agTokens.Count)
                        grid.agTokens[id].RenderAsSelected();
                }
            }
        }

        /// <summary>
        /// Rysuje odznaczone tokeny.
        /// </summary>
        public override void RenderAsUnselected()
        {
            if (agTokenFirst != null && agTokenLast != null)
            {
                for (int id = agTokenFirst.token.Id; id <= agTokenLast.token.Id; id++)
                {
                    if (id >= 0 && id < grid.agTokens.Count)
                        grid.agTokens[id].RenderAsUnselected();
                }
            }
        }

        /// <summary>
        /// Rysuje tokeny jako stan myski.
        /// </summary>
        public override void RenderAsHover()
        {
            if (agTokenFirst != null && agTokenLast != null)
            {
                for (int id = agTokenFirst.token.Id; id <= agTokenLast.token.Id; id++)
                {
                    if (id >= 0 && id < grid.agTokens.Count)
                        grid.agTokens[id].RenderAsHover();
                }
            }
        }

        /// <summary>
        /// Czy struktury są identyczne.
        /// </summary>
        /// <param name="a">Struktura do której jesteśmy porównywani.</param>
        /// <returns>True jeśli jesteśmy tą samą strukturą.</returns>
        public override bool Equals(SGridBase a)
        {
            if (a == null || a.GetType() != this.GetType())
                return false;
            // Equality compares only first and last by reference. The anchor is ignored, so ranges
            // built from opposite ends with the same bounds are equal.
            return (((SGridTokens)a).agTokenFirst == this.agTokenFirst && ((SGridTokens)a).agTokenLast == this.agTokenLast);
        }

        /// <summary>
        /// Czy jesteśmy w zakresie innej struktury.
        /// </summary>
        /// <param name="a">Struktura do której jesteśmy porównywani.</param>
        /// <returns>True jeśli jesteśmy w zakresie innej struktury.</returns>
        public override bool Contains(SGridBase a)
        {
            if (a == null || a.GetType() != this.GetType())
                return false;
            // Only the first token of the other range is tested. For example, with this range at
            // Ids 2..5, another range at 4..9 counts as contained.
            Int32 id = ((SGridTokens)a).agTokenFirst.token.Id;
            return (id >= agTokenFirst.token.Id && id <= agTokenLast.token.Id);
        }

        /// <summary>
        /// Czy token jest w zakresie.
        /// </summary>
        /// <param name="agToken">Token wiersza gridu.</param>
        /// <returns>True jeśli token jest w zakresie.</returns>
        public bool Contains(AGridToken agToken)
        {
            // Both ends are inclusive: with a range of Ids 2..5, tokens 2 and 5 are inside.
            return agTokenFirst.token.Id <= agToken.token.Id && agToken.token.Id <= agTokenLast.token.Id;
        }

        /// <summary>
        /// Zwraca tekst wyświetlany pod myszką dla wiersza gridu.
        /// </summary>
        /// <returns>Tekst wyświetlany pod myszką.</returns>
        public override string GetTooltipText()
        {
            // The tooltip follows the anchor, not the first token. For a range built by the
            // one-token constructor, the anchor is that token.
            return agTokenAnchor.token.ToolTipText;
        }
    }
}
