using System;

namespace AnnotatorTool
{
    /// <summary>
    /// Struktura opisuje graficzne istnienie wariantu analizy.
    /// </summary>
    public class SGridVariant : SGridBase
    {
        /// <summary>
        /// This is the variant that Equals compares by reference; two SGridVariant objects are
        /// equal only when they wrap the same AGridVariant.
        /// </summary>
        public AGridVariant agVariant = null;

        /// <summary>
        /// The agVariant argument must not be null, since its grid is read before the field is set.
        /// </summary>
        public SGridVariant (AGridVariant agVariant) : base (agVariant.grid)
        {
            this.agVariant = agVariant;
        }

        public override string Type
        {
            get { return "variant"; }
        }

        /// <summary>
        /// Nadpisuje metodę z nadklasy by nie mogła być zaznaczana i usunięta.
        /// </summary>
        public override void RenderAsSelected()
        {
        }

        /// <summary>
        /// Nadpisuje metodę z nadklasy by nie mogła być zaznaczana i usunięta.
        /// </summary>
        public override void RenderAsUnselected()
        {
        }

        /// <summary>
        /// Nadpisuje metodę z nadklasy by nie mogła być zaznaczana i usunięta.
        /// </summary>
        public override void RenderAsHover()
        {
        }

        /// <summary>
        /// Nadpisuje metodę z nadklasy by nie mogła być zaznaczana i usunięta.
        /// </summary>
        public override void Render()
        {
        }

        /// <summary>
        /// Nadpisuje metodę z nadklasy by nie mogła być zaznaczana i usunięta.
        /// </summary>
        public override bool Contains(SGridBase a)
        {
            // Never reports containing anything, so a variant area cannot take in another
            // selection.
            return false;
        }

        /// <summary>
        /// CZy struktury są identyczne.
        /// </summary>
        /// <param name="a">Sturktura do ktorej jesteśmy porównywani.</param>
        /// <returns>True jeśłi struktury są równe.</returns>
        public override bool Equals(SGridBase a)
        {
            // Only an object of exactly this runtime type can be equal, so a subclass instance
            // never counts.
            if (a == null || a.GetType() != this.GetType())
                return false;
            return this.agVariant == ((SGridVariant)a).agVariant;
        }

    }
}
