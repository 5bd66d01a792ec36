namespace AnnotatorTool.AnnotationChangeHistory
{
    /// <summary>
    /// base class for an annotation change
    /// all classes derived should be built in following manner (e.g. ChangeAnnotationDeleted class):
    /// 
    /// when the class is initialized, the current contents of data are copied to the objects, with no change!
    /// 
    /// Undo() recreates the state from before the change
    /// Redo() does the change again
    /// </summary>
    public class Change
    {
        protected AGrid grid = null;

        public Change(AGrid grid)
        {
            this.grid = grid;
        }

        /// <summary>
        /// Base implementation only repaints; subclasses apply their change first and then call
        /// this. Passing false lets several changes be replayed with one paint at the end.
        /// </summary>
        public virtual bool Undo(bool repaint)
        {
            if (repaint) grid.Paint();
            return true;
        }

        public bool Undo()
        {
            return Undo(true);
        }

        public virtual bool Redo(bool repaint)
        {
            if (repaint) grid.Paint();
            return true;
        }

        public bool Redo()
        {
            return Redo(true);
        }
    }
}
