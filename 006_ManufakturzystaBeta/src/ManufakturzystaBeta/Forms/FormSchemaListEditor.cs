/*
 * Lists the current project's schema file names with checkboxes and lets the user add, remove and
 * tick them. Adding and removing change the list box and the project's SchemaFileNames together,
 * so an index in one names the same file in the other. Ticks flow through the ItemCheck handler
 * into the list held by CheckedSchema. Modified compares that list with a copy taken when
 * CheckedSchema was last set.
 */
using System;
using System.Collections.Generic;

namespace ManufakturzystaBeta.Forms {
    using System.Windows.Forms;


    public partial class FormSchemaListEditor : System.Windows.Forms.Form {
        /// <summary>
        /// Items start unchecked; setting CheckedSchema checks the ones it holds.
        /// </summary>
        public FormSchemaListEditor() {
            InitializeComponent();

            this.checkedListBoxSchemas.Items.Clear();

            if (LibManufakturzysta.Tools.MnfProject.CurrentProject.SchemaFileNames != null) {
                foreach (string schema in LibManufakturzysta.Tools.MnfProject.CurrentProject.SchemaFileNames) {
                    if (checkedSchemas != null && checkedSchemas.Contains(schema))
                        this.checkedListBoxSchemas.Items.Add(schema, true);
                    else
                        this.checkedListBoxSchemas.Items.Add(schema);
                }
            }
        }

        public List<string> CheckedSchema {
            get { return this.checkedSchemas; }
            set {
                // The loop runs before checkedSchemas is reassigned, so any ItemCheck events
                // raised by SetItemChecked update the previous list, not value.
                for (int index = 0; index < this.checkedListBoxSchemas.Items.Count; index++)
                    this.checkedListBoxSchemas.SetItemChecked(index, value != null && value.Contains((string)this.checkedListBoxSchemas.Items[index]));
                // value is kept by reference, so later ticks and removals edit the caller's list
                // directly; only orgCheckedSchemas is a copy.
                this.checkedSchemas = value;

                if (value != null)
                    this.orgCheckedSchemas = new List<string>(value);
                else
                    this.orgCheckedSchemas = null;
            }
        }        

        public bool Modified {
            get {
                if (this.orgCheckedSchemas == null || this.checkedSchemas == null)
                    return false;

                if (this.checkedSchemas.Count != this.orgCheckedSchemas.Count)
                    return true;

                // Order is ignored: original [a, b] against current [b, a] has equal counts and
                // finds each original, giving false, while current [a, c] misses b and gives true.
                for (int index = 0; index < this.orgCheckedSchemas.Count; index++) {
                    if (!this.checkedSchemas.Contains(this.orgCheckedSchemas[index]))
                        return true;
                }

                return false;
            }
        }

        private List<string> orgCheckedSchemas;
        private List<string> checkedSchemas;

        private void toolStripButtonAddSchema_Click(object sender, EventArgs e) {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK) {
                this.checkedListBoxSchemas.Items.Add(this.openFileDialog.FileName);
                LibManufakturzysta.Tools.MnfProject.CurrentProject.SchemaFileNames.Add(this.openFileDialog.FileName);
            }
        }

        private void toolStripButtonRemoveSchema_Click(object sender, EventArgs e) {
            int index = this.checkedListBoxSchemas.SelectedIndex;

            if (index != -1) {
                // Clearing the selection raises SelectedIndexChanged, which disables the remove
                // button, and makes SelectedIndex read -1, so the index had to be saved first.
                this.checkedListBoxSchemas.SelectedIndex = -1;
                // A removed schema is no longer checked either.
                if (this.checkedSchemas != null)
                    this.checkedSchemas.Remove((string)this.checkedListBoxSchemas.Items[index]);
                this.checkedListBoxSchemas.Items.RemoveAt(index);
                // The same index is valid here because both lists are appended to and removed from
                // in step.
                LibManufakturzysta.Tools.MnfProject.CurrentProject.SchemaFileNames.RemoveAt(index);
            }
        }

        private void toolStripButton1_Click(object sender, EventArgs e) {
            this.Close();
        }

        private void checkedListBoxSchemas_SelectedIndexChanged(object sender, EventArgs e) {
            this.toolStripButtonRemoveSchema.Enabled = (this.checkedListBoxSchemas.SelectedIndex != -1);
        }

        private void checkedListBoxSchemas_ItemCheck(object sender, ItemCheckEventArgs e) {
            if (e.Index >= 0 && e.Index < this.checkedListBoxSchemas.Items.Count) {
                string fileName = (string)this.checkedListBoxSchemas.Items[e.Index];

                // With no CheckedSchema ever set, both lists start empty, so ticking one file
                // gives counts 1 and 0 and Modified reports true.
                if (this.checkedSchemas == null) {
                    this.checkedSchemas = new List<string>();
                    this.orgCheckedSchemas = new List<string>();
                }

                // ItemCheck fires before the state changes, so NewValue is the state being
                // applied.
                if (e.NewValue == CheckState.Checked)
                    this.checkedSchemas.Add(fileName);
                else
                    this.checkedSchemas.Remove(fileName);
            }
        }
    }
}
