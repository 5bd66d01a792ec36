/*
 * Declares an AGridBase subtype whose constructor passes null to the base.
 */
using System.Windows.Forms;
using LibManufakturzysta;
using LibManufakturzysta.Struct;

namespace AnnotatorTool
{
    public class DGridAnnUsePart : AGridBase
    {
        public DGridAnnUsePart():
            base(null)
        {

        }

    }
}
