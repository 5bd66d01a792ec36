/*
 * Places a file-name text box beside a 30-pixel "..." button docked at the right; FileName is the
 * box's text. The button opens the open dialog or the save dialog depending on OpenMode, starts it
 * with the current name, and writes the chosen path back only on OK. OpenFileDialog is exposed so
 * the caller can configure it.
 */
using System;
using System.Windows.Forms;

namespace ManufakturzystaBeta.Controls
{
    /// <summary>
    /// A file name box with a button that picks the file: an open dialog in OpenMode, a save
    /// dialog otherwise.
    /// </summary>
    public class TextBoxFile : UserControl
    {
        private TextBox textBox = new TextBox();
        private Button button = new Button();
        private OpenFileDialog openFileDialog = new OpenFileDialog();
        private SaveFileDialog saveFileDialog = new SaveFileDialog();

        public bool OpenMode = true;

        public TextBox TextBox
        {
            get { return textBox; }
        }

        public OpenFileDialog OpenFileDialog
        {
            get { return openFileDialog; }
        }

        public string FileName
        {
            get { return textBox.Text; }
            set { textBox.Text = value; }
        }

        public TextBoxFile()
        {
            button.Text = "...";
            button.Width = 30;
            button.Dock = DockStyle.Right;
            button.Click += new EventHandler(button_Click);
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
            Controls.Add(button);
            Height = 24;
        }

        private void button_Click(object sender, EventArgs e)
        {
            // OpenMode is read at click time, so changing it takes effect on the next click.
            FileDialog dialog = OpenMode ? (FileDialog)openFileDialog : saveFileDialog;
            // Starts the dialog with the typed name, so confirming without a change keeps that
            // name.
            dialog.FileName = FileName;
            if (dialog.ShowDialog() == DialogResult.OK)
                FileName = dialog.FileName;
        }
    }
}
