/*
 * Records the addition of an annotation use, optionally linked under a parent use, so it can be
 * undone and redone. Undo removes the use, then its parent link, and clears selection and hover.
 * Redo re-adds both and selects the new grid annotation use. Both then defer to the base class.
 */
using Manufakturzysta.Annotations;
using Manufakturzysta;

namespace AnnotatorTool.AnnotationChangeHistory
{
	public class ChangeAnnotationAdded : Change
	{
		private AnnotationUse annUse = null;
		private AnnotationUse annUse_parent = null;
		private int variant = 0;

		public ChangeAnnotationAdded(AGrid grid, int variant, AnnotationUse annUse)
			: base(grid)
		{
			this.annUse = annUse;
			this.variant = variant;
		}

		public ChangeAnnotationAdded(AGrid grid, int variant, AnnotationUse annUse,
			AnnotationUse annUse_parent)
			: base(grid)
		{
			this.annUse = annUse;
			this.annUse_parent = annUse_parent;
			this.variant = variant;
		}

		public override bool Undo(bool repaint)
		{
			grid.DeleteAnnotationUse(annUse);
			if(annUse_parent!=null)
				grid.DeleteAnnotationLink(annUse_parent, annUse);

			// Selection and hover are cleared because they could still point to the removed use.
			grid.Selected = null;
			grid.Hover = null;
			
			return base.Undo(repaint);
		}

		public override bool Redo(bool repaint)
		{
			// The use is added before the link, so the link joins a use that is already on the
			// grid.
			AGridAnnUse agAnnUse = grid.AddAnnotationUse(annUse);
			if(annUse_parent!=null)
				grid.AddAnnotationUseLink(annUse_parent, annUse);

			grid.Selected = new SGridAnnUse(agAnnUse);

			return base.Redo(repaint);
		}

		public override string ToString()
		{
			if(annUse_parent!=null)
				return "Dodano: " + annUse.Annotation.Name + " (" + annUse_parent.Annotation.Name + ")";
			else
				return "Dodano: " + annUse.Annotation.Name;
		}
	}
}
