/*
 * A fixed-size modal dialog with one text box; OK and Cancel close it through their DialogResult
 * values, and AcceptButton and CancelButton bind them to Enter and Escape. The caller sets the
 * title through Text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LibAnnotatorTool.Forms
{
    /// <summary>
    /// Asks for the words to insert; Words holds the typed text split on white space.
    /// </summary>
    public class WordsSequence : Form
    {
        private TextBox textBoxWords;
        private Button buttonOK;
        private Button buttonCancel;

        public List<string> Words
        {
            // Splits the box's text each time it is read: "  a\tb  c " gives [a, b, c], and blank
            // text gives an empty list.
            get { return new List<string>(textBoxWords.Text.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)); }
        }

        public WordsSequence()
        {
            textBoxWords = new TextBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            textBoxWords.SetBounds(12, 12, 360, 20);
            buttonOK.SetBounds(216, 40, 75, 23);
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonCancel.SetBounds(297, 40, 75, 23);
            buttonCancel.Text = "Anuluj";
            buttonCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(384, 75);
            Controls.AddRange(new Control[] { textBoxWords, buttonOK, buttonCancel });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            Text = "Wstaw słowa";
        }
    }
}
