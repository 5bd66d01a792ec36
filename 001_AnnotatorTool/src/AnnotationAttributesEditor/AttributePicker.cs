/*
 * Pairs a label with an editable combo box for one attribute's value. InitialAttribute fills the
 * label and the list of choices, InitialValue sets the starting text, and CurrentValue reads
 * whatever the box holds at that moment. AfterAttributeValueChanged fires only when a list pick is
 * committed or Enter is pressed, not on every keystroke.
 */
using System.Windows.Forms;
using Attribute = Manufakturzysta.Annotations.Attribute;

namespace AnnotatorTool.AnnotationAttributesEditor
{
    /// <summary>
    /// Edits the value of one attribute: its name and a box with the attribute's default values.
    /// A value picked from the list or confirmed with Enter is reported.
    /// </summary>
    public class AttributePicker : UserControl
    {
        public delegate void AttributeValueChanged();
        public event AttributeValueChanged AfterAttributeValueChanged = null;

        private Label labelName;
        private ComboBox comboValue;
        private Attribute initialAttribute;
        private string initialValue;

        public Attribute InitialAttribute
        {
            get { return initialAttribute; }
            // Reads value.Name and value.Defaults, so a null attribute throws here; each set
            // replaces the previous choices.
            set
            {
                initialAttribute = value;
                labelName.Text = value.Name;
                comboValue.Items.Clear();
                comboValue.Items.AddRange(value.Defaults.ToArray());
            }
        }

        public string InitialValue
        {
            get { return initialValue; }
            set
            {
                initialValue = value;
                comboValue.Text = value;
            }
        }

        public Attribute CurrentAttribute
        {
            // Returns the same attribute as InitialAttribute, because the picker edits only the
            // value.
            get { return initialAttribute; }
        }

        public string CurrentValue
        {
            get { return comboValue.Text; }
        }

        public AttributePicker()
        {
            labelName = new Label();
            comboValue = new ComboBox();
            labelName.Dock = DockStyle.Left;
            labelName.Width = 80;
            comboValue.Dock = DockStyle.Fill;
            // SelectedItem is copied into Text before the event is raised, so handlers reading
            // CurrentValue get the picked item and not the earlier text; the cast expects string
            // items.
            comboValue.SelectionChangeCommitted += delegate { comboValue.Text = (string)comboValue.SelectedItem; ValueChanged(); };
            comboValue.KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Return) ValueChanged(); };
            Controls.Add(comboValue);
            Controls.Add(labelName);
            Height = 21;
        }

        public bool HasChanged()
        {
            // Compares by text, so an InitialValue of null with an empty box counts as changed,
            // because ComboBox.Text gives "" and not null.
            return CurrentValue != initialValue;
        }

        private void ValueChanged()
        {
            if (AfterAttributeValueChanged != null)
                AfterAttributeValueChanged();
        }
    }
}
