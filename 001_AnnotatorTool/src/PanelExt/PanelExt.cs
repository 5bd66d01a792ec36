using System.Windows.Forms;

namespace AnnotatorTool.PanelExt
{
    /// <summary>
    /// Base panel of the annotator's side editors.
    /// </summary>
    public class PanelExt : UserControl
    {
        public PanelExt()
            : base()
        {
        }
    }
}
