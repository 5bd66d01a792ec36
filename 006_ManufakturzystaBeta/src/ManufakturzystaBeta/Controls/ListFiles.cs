/*
 * Shows a list box filling the control and an 80-pixel panel on the right holding add and remove
 * buttons. FileNames reads or replaces the rows as strings. Add appends the path picked in an open
 * dialog, with duplicates allowed, and Remove drops the selected row when there is one.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ManufakturzystaBeta.Controls
{
    /// <summary>
    /// A list of file names with buttons that add a file and remove the selected one.
    /// </summary>
    public class ListFiles : UserControl
    {
        private ListBox listBox = new ListBox();
        private Button buttonAdd = new Button();
        private Button buttonRemove = new Button();
        private OpenFileDialog openFileDialog = new OpenFileDialog();

        /// <summary>
        /// A new list on each read; setting null empties the list.
        /// </summary>
        public List<string> FileNames
        {
            get
            {
                List<string> fileNames = new List<string>();
                // Each item is cast to string; items only ever come from FileNames or the dialog's
                // FileName.
                foreach (object item in listBox.Items) fileNames.Add((string)item);
                return fileNames;
            }
            set
            {
                listBox.Items.Clear();
                if (value != null)
                    listBox.Items.AddRange(value.ToArray());
            }
        }

        public ListFiles()
        {
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Right;
            buttons.Width = 80;
            buttonAdd.Text = "Dodaj...";
            buttonAdd.SetBounds(3, 0, 75, 23);
            buttonAdd.Click += new EventHandler(buttonAdd_Click);
            buttonRemove.Text = "Usuń";
            buttonRemove.SetBounds(3, 27, 75, 23);
            buttonRemove.Click += new EventHandler(buttonRemove_Click);
            buttons.Controls.Add(buttonAdd);
            buttons.Controls.Add(buttonRemove);
            listBox.Dock = DockStyle.Fill;
            // Keeps the list box at its docked size instead of letting it shrink to whole rows.
            listBox.IntegralHeight = false;
            // The buttons panel is added last, so it is docked first on the right and the list box
            // fills what remains.
            Controls.Add(listBox);
            Controls.Add(buttons);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                listBox.Items.Add(openFileDialog.FileName);
        }

        private void buttonRemove_Click(object sender, EventArgs e)
        {
            // SelectedIndex is -1 when no row is selected, and then nothing is removed.
            if (listBox.SelectedIndex != -1)
                listBox.Items.RemoveAt(listBox.SelectedIndex);
        }
    }
}
