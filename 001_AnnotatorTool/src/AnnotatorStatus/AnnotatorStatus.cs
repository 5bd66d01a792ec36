/*
 * A status label whose text follows an AnnotatorStatuses value; it starts as Selection.
 */
using System.Windows.Forms;

namespace AnnotatorTool.AnnotatorStatus
{
    /// <summary>
    /// Shows the annotator's current status.
    /// </summary>
    public class AnnotatorStatus : Label
    {
        public AnnotatorStatus()
        {
            SetStatus(AnnotatorStatuses.Selection);
        }

        public void SetStatus(AnnotatorStatuses status)
        {
            // A status with no case here leaves the previous text unchanged.
            switch (status)
            {
                case AnnotatorStatuses.Selection:
                    Text = "Wybór zaznaczanej anotacji";
                    break;
                case AnnotatorStatuses.Manipulation:
                    Text = "Przenoszenie, modyfikowanie lub zaznaczanie istniejącej anotacji";
                    break;
                case AnnotatorStatuses.ReferenceCreation:
                    Text = "Tworzenie odwołania";
                    break;
            }
        }
    }
}
