/*
 * Represents the variant selector of one row part as a selectable item. Selecting it makes the
 * chosen variant current for the sentence, repaints all of that sentence's variants and draws the
 * selector. The other render states do nothing, and Contains never matches. Two selectors are
 * equal when they share the variant number and sentence.
 */
using System;
using System.Drawing;
using Manufakturzysta;

namespace AnnotatorTool
{
	public class SGridSelector : SGridBase
	{
		public int variantNo;
		public DGridRowPart dgRowPart = null;

		public SGridSelector(DGridRowPart dgRowPart, int variantNo)
			: base(dgRowPart.grid)
		{
			this.dgRowPart = dgRowPart;
			this.variantNo = variantNo;
		}

		public override string Type
		{
			get { return "selector"; }
		}

		public override void RenderAsSelected()
		{
			Graphics g = this.grid.panel.CreateGraphics();
			// The grid's selection is cleared before the variant switch, so the repaint below
			// draws no selected annotation.
			this.grid.Selected = null;
			this.dgRowPart.agTokenFirst.agSentence.CurrentVariantNo = variantNo;
			for (int i = 0; i < this.dgRowPart.agTokenFirst.agSentence.agVariants.Count; i++)
																   this.dgRowPart.agTokenFirst.agSentence.agVariants[i].Render();
			this.dgRowPart.RenderVariantSelector(g);
			
		}

		public override void RenderAsUnselected()
		{
		}

		public override void RenderAsHover()
		{
		}

		public override void Render()
		{
		}

		public override bool Contains(SGridBase a)
		{
			return false;
		}

		public override bool Equals(SGridBase a)
		{
			if (a == null || a.GetType() != this.GetType())
				return false;

			// Selectors on different row parts of the same sentence count as equal.
			return ((SGridSelector)a).variantNo == this.variantNo &&
				((SGridSelector)a).dgRowPart.agTokenFirst.agSentence == this.dgRowPart.agTokenFirst.agSentence;
		}
	}
}
