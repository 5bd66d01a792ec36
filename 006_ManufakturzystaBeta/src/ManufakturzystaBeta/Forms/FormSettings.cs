using System;
using System.Windows.Forms;
using LibManufakturzysta.Tools;

namespace ManufakturzystaBeta.Forms
{
    /// <summary>
    /// Shows and changes the tagger path, the tokens limit and the morpho-syntactic editor mode;
    /// OK stores them in Configuration.
    /// </summary>
    public class FormSettings : Form
    {
        private Controls.TextBoxFile textBoxTakipi = new Controls.TextBoxFile();
        private NumericUpDown numericTokensLimit = new NumericUpDown();
        private ComboBox comboBoxMode = new ComboBox();

        public FormSettings()
        {
            Label labelTakipi = new Label();
            labelTakipi.Text = "Tagger TaKIPI:";
            labelTakipi.SetBounds(12, 15, 120, 20);
            textBoxTakipi.SetBounds(135, 12, 337, 24);
            textBoxTakipi.FileName = Configuration.TakipiFileName;
            Label labelLimit = new Label();
            labelLimit.Text = "Limit tokenów:";
            labelLimit.SetBounds(12, 45, 120, 20);
            numericTokensLimit.SetBounds(135, 43, 100, 20);
            numericTokensLimit.Maximum = int.MaxValue;
            numericTokensLimit.Value = Configuration.TokensLimit;
            Label labelMode = new Label();
            labelMode.Text = "Tryb edytora:";
            labelMode.SetBounds(12, 75, 120, 20);
            comboBoxMode.SetBounds(135, 72, 100, 21);
            comboBoxMode.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBoxMode.Items.AddRange(new object[] { EditorMode.Whole, EditorMode.Partial });
            comboBoxMode.SelectedItem = Configuration.MorphEditorMode;
            Button buttonOK = new Button();
            buttonOK.Text = "OK";
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.SetBounds(316, 105, 75, 23);
            buttonOK.Click += new EventHandler(buttonOK_Click);
            Button buttonCancel = new Button();
            buttonCancel.Text = "Anuluj";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.SetBounds(397, 105, 75, 23);
            Controls.AddRange(new Control[] { labelTakipi, textBoxTakipi, labelLimit, numericTokensLimit, labelMode, comboBoxMode, buttonOK, buttonCancel });
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            ClientSize = new System.Drawing.Size(484, 140);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Ustawienia";
        }

        private void buttonOK_Click(object sender, EventArgs e)
        {
            Configuration.TakipiFileName = textBoxTakipi.FileName;
            Configuration.TokensLimit = (int)numericTokensLimit.Value;
            Configuration.MorphEditorMode = (EditorMode)comboBoxMode.SelectedItem;
        }
    }
}
