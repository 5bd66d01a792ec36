/*
 * Records the removal of a link between two annotation uses. Redo deletes the link and Undo adds
 * it back, then each defers to the base class, which repaints when asked.
 */
namespace AnnotatorTool.AnnotationChangeHistory
{
    public class ChangeReferenceDeleted : Change
    {
        string _what = "";
        Manufakturzysta.AnnotationUse _annUseFrom = null;
        Manufakturzysta.AnnotationUse _annUseTo = null;

        public ChangeReferenceDeleted(AGrid grid, Manufakturzysta.AnnotationUse annUseFrom, Manufakturzysta.AnnotationUse annUseTo) : base(grid)
        {
            _annUseFrom = annUseFrom;
            _annUseTo = annUseTo;
        }

        public override bool Undo(bool repaint)
        {
            grid.AddAnnotationUseLink(_annUseFrom, _annUseTo);
            return base.Undo(repaint);
        }

        public override bool Redo(bool repaint)
        {
            grid.DeleteAnnotationLink(_annUseFrom, _annUseTo);
            return base.Redo(repaint);
        }

        public override string ToString()
        {
            // Shows the link as the source name and the target name joined by an arrow.
            return "Usunięto: " + _annUseFrom.Annotation.Name + " -> " + _annUseTo.Annotation.Name;
        }
    }
}
