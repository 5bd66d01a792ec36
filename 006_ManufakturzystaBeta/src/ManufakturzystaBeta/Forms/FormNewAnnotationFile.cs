using System.Windows.Forms;

namespace ManufakturzystaBeta.Forms
{
    /// <summary>
    /// Asks for the name of a new annotation file.
    /// </summary>
    public class FormNewAnnotationFile : Form
    {
        private Controls.TextBoxFile textBoxFile = new Controls.TextBoxFile();

        public string FileName
        {
            get { return textBoxFile.FileName; }
        }

        public FormNewAnnotationFile()
        {
            Label label = new Label();
            label.Text = "Plik z anotacjami:";
            label.SetBounds(12, 15, 100, 20);
            textBoxFile.OpenMode = false;
            textBoxFile.SetBounds(115, 12, 357, 24);
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.SetBounds(316, 45, 75, 23);
            Button buttonCancel = new Button();
            buttonCancel.Text = "Anuluj";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.SetBounds(397, 45, 75, 23);
            Controls.AddRange(new Control[] { label, textBoxFile, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(484, 80);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Nowy plik z anotacjami";
        }
    }
}
