/*
 * A dialog that asks for a token number within an inclusive range. The caller sets TokensRangeFrom
 * and TokensRangeTo, which rewrite the label, shows the dialog, and reads Number after
 * DialogResult.OK. The Go button and the Enter key both run the same check, which closes the
 * dialog only for an integer inside the range.
 */
using System;
using System.Windows.Forms;

namespace Manufakturzysta.Forms
{
    public partial class FormGoTo : Form
    {
        private int tokensRangeFrom;

        /// <summary>
        /// Setting either bound replaces any text set earlier through Label.
        /// </summary>
        public int TokensRangeFrom
        {
            get { return tokensRangeFrom; }
            set { 
                tokensRangeFrom = value;
                UpdateTokensRange();
            }
        }
        private int tokensRangeTo;

        public int TokensRangeTo
        {
            get { return tokensRangeTo; }
            set { 
                tokensRangeTo = value;
                UpdateTokensRange();
            }
        }

        public string Label
        {
            set { labelRange.Text = value; }
        }

        /// <summary>
        /// Parses the text again and throws on non-numeric input, so read it only after the dialog
        /// returned OK.
        /// </summary>
        public int Number
        {
            get { return Int32.Parse(textBox1.Text); }
        }

        public FormGoTo()
        {
            InitializeComponent();
            
        }

        private void UpdateTokensRange()
        {
            labelRange.Text = string.Format("Zakres {0}-{1}", tokensRangeFrom, tokensRangeTo);
        }

        private void buttonGo_Click(object sender, EventArgs e)
        {
            this.Validate();
        }

        private void textBox1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                Validate();
        }

        /// <summary>
        /// Both bounds are inclusive: with range 1-10, entering 0 or 11 shows a warning, while 1
        /// and 10 close the dialog with OK. Non-numeric text shows a message and returns focus to
        /// the text box.
        /// </summary>
        private void Validate()
        {
            int ret;
            if (Int32.TryParse(textBox1.Text, out ret))
            {
                if (ret < TokensRangeFrom || ret > TokensRangeTo)
                    MessageBox.Show(String.Format("Podaj wartość z zakresu {0}-{1}", TokensRangeFrom, TokensRangeTo),
                        "Niepoprawny indeks", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
            else
            {
                MessageBox.Show("Podaj poprawną liczbę", "Komunikat",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                textBox1.Focus();
            }
        }
    }
}
