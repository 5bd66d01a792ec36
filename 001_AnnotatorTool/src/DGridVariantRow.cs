/*
 * Gives one row inside a variant part its size: the height comes from the grid's annotation
 * height, the width from its variant part, and the top is always 0.
 */
namespace AnnotatorTool
{
	public class DGridVariantRow : AGridBase
	{
		public float Height { get { return this.grid.visualAnnotationHeight; } }
		public float Width { get { return this.dgVariantPart.Width; } }
		public float Top { get { return 0; } }

		public DGridVariantPart dgVariantPart = null;

		public DGridVariantRow(DGridVariantPart dgVariantPart)
			: base(dgVariantPart.grid)
		{
			this.dgVariantPart = dgVariantPart;
		}

	}
}
