/*
 * Records a link added between two existing annotation uses. Undo removes only that link and Redo
 * restores it, and the uses themselves stay on the grid.
 */
using Manufakturzysta.Annotations;
using Manufakturzysta;

namespace AnnotatorTool.AnnotationChangeHistory
{
	public class ChangeReferenceAdded : Change
	{
		private string _what = "";
		private AnnotationUse _annUseFrom = null;
		private AnnotationUse _annUseTo = null;

		public ChangeReferenceAdded(AGrid grid, AnnotationUse annUseFrom, AnnotationUse annUseTo)
			: base(grid)
		{
			this._annUseFrom = annUseFrom;
			this._annUseTo = annUseTo;
		}

		public override bool Undo(bool repaint)
		{
			this.grid.DeleteAnnotationLink(this._annUseFrom, this._annUseTo);

			return base.Undo(repaint);
		}

		public override bool Redo(bool repaint)
		{
			this.grid.AddAnnotationUseLink(_annUseFrom, _annUseTo);

			return base.Redo(repaint);
		}

		public override string ToString()
		{
			return "Dodano: " + this._annUseFrom.Annotation.Name + " -> " + this._annUseTo.Annotation.Name;
		}
	}
}
