/*
 * Serves as the common base for hit-test results: each names itself through Type, draws itself in
 * selected, unselected and hover states, and compares with other results; tooltip text defaults to
 * null and Vanish does nothing.
 */
using System;

namespace AnnotatorTool
{
    public abstract class SGridBase : AGridBase
    {
       public abstract string Type
       {
          get;
       }
       public abstract void RenderAsSelected();
       public abstract void RenderAsUnselected();
       public abstract void RenderAsHover();
       public abstract void Render();
       public abstract bool Contains(SGridBase a);
       public abstract bool Equals(SGridBase a);
       public virtual string GetTooltipText()
       {
          return null;
       }
       internal virtual void Vanish()
       {}
       public SGridBase(AGrid grid)
          : base(grid)
       {}
   }
}
