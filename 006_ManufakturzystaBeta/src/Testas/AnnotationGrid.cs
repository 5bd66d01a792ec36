using System.Drawing;
using System.Windows.Forms;

namespace Testas
{
    /// <summary>
    /// Grid state shared by the cells, the selections and the control: the token cells, the
    /// current selection and hover, and the drawing settings.
    /// </summary>
    static class AnnotationGrid
    {
        public static AnnotationGridCell[] tokens = null;
        public static AnnotationGridSelection selected = null;
        public static AnnotationGridSelection hover = null;

        public static Font AnnotationFont = null;
        public static Brush AnnotationBrush = Brushes.Black;
        public static Padding CellPadding = new Padding(2);
        public static Brush HoverBrush = Brushes.LightYellow;
        public static Pen HoverPen = Pens.SteelBlue;
        public static Brush HoverTokenBrush = Brushes.LightYellow;
        public static Pen HoverTokenPen = Pens.SteelBlue;
    }
}
