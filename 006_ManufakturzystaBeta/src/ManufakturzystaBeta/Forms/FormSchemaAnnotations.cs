using System.Collections.Generic;
using System.Windows.Forms;

namespace ManufakturzystaBeta.Forms
{
    /// <summary>
    /// Edits the list of the project's annotation schema files.
    /// </summary>
    public class FormSchemaAnnotations : Form
    {
        private Controls.ListFiles listFiles = new Controls.ListFiles();

        public List<string> FileNames
        {
            get { return listFiles.FileNames; }
            set { listFiles.FileNames = value; }
        }

        public FormSchemaAnnotations()
        {
            listFiles.SetBounds(12, 12, 460, 150);
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.SetBounds(316, 170, 75, 23);
            Button buttonCancel = new Button();
            buttonCancel.Text = "Anuluj";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.SetBounds(397, 170, 75, 23);
            Controls.AddRange(new Control[] { listFiles, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(484, 205);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Schematy adnotacji";
        }
    }
}
