/*
 * Wraps a grid annotation use as a selectable, renderable item. Each render state draws the use,
 * then may redraw its covered tokens and every same-type use in each sentence's current variant,
 * depending on the grid's hover flags. The unselected and hover states also redraw linked uses.
 * Render chooses a state by whether the grid's selection contains this item, and identity is that
 * of the wrapped use.
 */
using System;
using System.Linq;
using System.Text;
using Manufakturzysta;
using Manufakturzysta.Annotations;

namespace AnnotatorTool
{
	public class SGridAnnUse : SGridBase
	{
		public AGridAnnUse agAnnUse = null;

		public SGridAnnUse(AGridAnnUse agAnnUse)
			: base(agAnnUse.grid)
		{
			this.agAnnUse = agAnnUse;
		}

		public override string Type
		{
			get { return "annotation"; }
		}

		public override void RenderAsSelected()
		{
			agAnnUse.RenderAsSelected();

			if (grid.visualHoverAnnotationTokens)
			{
				int from = agAnnUse.annuse.From;
				int to = agAnnUse.annuse.To;
				// From and To index grid.agTokens inclusively. From 2 and To 4 with 10 tokens
				// redraw tokens 2, 3 and 4, while a To of 10 or an inverted range redraws none.
				if (from >= 0 && from <= to && to >= 0 && to < grid.agTokens.Count)
					for (int i = from; i <= to; i++)
						grid.agTokens[i].Render();
			}
		}

		public override void RenderAsUnselected()
		{
			agAnnUse.RenderAsUnselected();

			if (grid.visualHoverAnnotationTokens)
			{
				int from = agAnnUse.annuse.From;
				int to = agAnnUse.annuse.To;
				if (from >= 0 && from <= to && to >= 0 && to < grid.agTokens.Count)
					for (int i = from; i <= to; i++)
						grid.agTokens[i].Render();

				// Same-type uses are redrawn here only when token highlighting is also on, and
				// only in each sentence's current variant.
				if (grid.visualHoverAllAnnotationOfTheSameType)
				{
					for (int s = 0; s < grid.agSentences.Count; s++)
						if (grid.agSentences[s].agVariants.Count > 0)
							foreach (var row in grid.agSentences[s].agVariants[grid.agSentences[s].CurrentVariantNo].agVariantRows)
								foreach (var a in row.agAnnUses)
									if (a.annuse.Annotation == agAnnUse.annuse.Annotation)
										a.Render();
				}
			}
			
			// Linked uses come from the grid's link map keyed by this use and are redrawn plain.
			if (grid.agAnnotationUseLinks.ContainsKey(this.agAnnUse))
				foreach(AGridAnnUse a in grid.agAnnotationUseLinks[this.agAnnUse])
					a.RenderAsUnselected();
		}

		public override void RenderAsHover()
		{
			agAnnUse.RenderAsHover();

			if (grid.visualHoverAnnotationTokens)
			{
				int from = agAnnUse.annuse.From;
				int to = agAnnUse.annuse.To;
				if (from >= 0 && from <= to && to >= 0 && to < grid.agTokens.Count)
					for (int i = from; i <= to; i++)
						grid.agTokens[i].RenderAsHover();
			}

			// In the hover state this check runs whether or not token highlighting is on.
			if (grid.visualHoverAllAnnotationOfTheSameType)
			{
				for (int s = 0; s < grid.agSentences.Count; s++)
					if(grid.agSentences[s].agVariants.Count>0)
						foreach (var row in grid.agSentences[s].agVariants[grid.agSentences[s].CurrentVariantNo].agVariantRows)
							foreach (var a in row.agAnnUses)
								if (a.annuse.Annotation == agAnnUse.annuse.Annotation)
									a.RenderAsHover();
			}
			
			if (grid.agAnnotationUseLinks.ContainsKey(this.agAnnUse))
				foreach(AGridAnnUse a in grid.agAnnotationUseLinks[this.agAnnUse])
					a.RenderAsHover();
		}

		public override void Render()
		{
			if (grid.Selected != null && grid.Selected.Contains(this))
				this.RenderAsSelected();
			else
				this.RenderAsUnselected();
		}

		public override bool Contains(SGridBase a)
		{
			// Any other selectable type, or null, never matches. Two wrappers match when they hold
			// the same grid annotation use.
			if (a == null || a.GetType() != this.GetType())
				return false;

			return ((SGridAnnUse)a).agAnnUse == this.agAnnUse;
		}

		public bool Contains(AGridAnnUse a)
		{
			return a == this.agAnnUse;
		}

		public override bool Equals(SGridBase a)
		{
			return this.Contains(a);
		}

		internal override void Vanish()
		{
			agAnnUse.Vanish();
		}

		public override string GetTooltipText()
		{
			var sb = new System.Text.StringBuilder();
			// A tooltip already set on the use replaces the generated text.
			if (agAnnUse.annuse.tooltip != null)
				sb.Append(agAnnUse.annuse.tooltip);
			else
			{
				sb.AppendLine(string.Format("{0}:\t{1}", "Name", agAnnUse.annuse.Annotation.Name));
				// Each attribute value set is preceded by a separator line, and the use's links
				// are listed after each set.
				for (int i = 0; i < agAnnUse.annuse.AttributesValueSetsCount; i++)
				{
					sb.AppendLine("---");
					foreach (var kvp in agAnnUse.annuse.AttributeValueSets[i])
						sb.AppendLine(string.Format("{0}:\t{1}", kvp.Key.Name, kvp.Value));

					foreach (var link in grid.GetAnnotationUsesLinks(agAnnUse.annuse))
						sb.AppendLine(string.Format("linked:\t{0}", link.Annotation.ToString()));
				}
			}

			return sb.ToString();
		}
	}
}
