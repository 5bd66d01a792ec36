using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Manufakturzysta;
using Attribute = Manufakturzysta.Annotations.Attribute;

namespace ManufakturzystaBeta.Forms
{
    /// <summary>
    /// Opens an annotation schema file as text and saves it after editing; a text that
    /// Annotation.LoadAnnotationsFile cannot read is refused.
    /// </summary>
    public class FormSchemaEditor : Form
    {
        private TextBox textBoxSchema = new TextBox();
        private OpenFileDialog openFileDialog = new OpenFileDialog();
        private string fileName = null;

        public FormSchemaEditor()
        {
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add("Otwórz...", null, new EventHandler(open_Click));
            toolStrip.Items.Add("Zapisz", null, new EventHandler(save_Click));
            textBoxSchema.Multiline = true;
            textBoxSchema.ScrollBars = ScrollBars.Both;
            textBoxSchema.Dock = DockStyle.Fill;
            openFileDialog.Filter = "Schemat adnotacji (*.xml)|*.xml";
            Controls.Add(textBoxSchema);
            Controls.Add(toolStrip);
            ClientSize = new System.Drawing.Size(600, 450);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Edytor schematu adnotacji";
        }

        /// <summary>
        /// Tries the schema reader on the file and then restores the loaded annotation types.
        /// </summary>
        public static bool IsReadable(string file)
        {
            List<Annotation> annotations = new List<Annotation>(Annotation.Annotations);
            Dictionary<string, List<Attribute>> attributes = new Dictionary<string, List<Attribute>>(Annotation.AttributesDictionary);
            Dictionary<string, List<Attribute>> groups = new Dictionary<string, List<Attribute>>(Annotation.GroupCommonAttributes);
            try
            {
                Annotation.Clear();
                Annotation.LoadAnnotationsFile(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Annotation.Clear();
                Annotation.Annotations.AddRange(annotations);
                foreach (KeyValuePair<string, List<Attribute>> kv in attributes) Annotation.AttributesDictionary.Add(kv.Key, kv.Value);
                foreach (KeyValuePair<string, List<Attribute>> kv in groups) Annotation.GroupCommonAttributes.Add(kv.Key, kv.Value);
            }
        }

        public void OpenFile(string file)
        {
            if (!IsReadable(file))
            {
                MessageBox.Show("Plik nie jest poprawnym schematem adnotacji", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            fileName = file;
            textBoxSchema.Text = File.ReadAllText(file);
            Text = "Edytor schematu adnotacji - " + file;
        }

        public void SaveFile()
        {
            if (fileName == null)
                return;
            string tmp = Path.GetTempFileName();
            File.WriteAllText(tmp, textBoxSchema.Text);
            if (IsReadable(tmp))
                File.WriteAllText(fileName, textBoxSchema.Text);
            else
                MessageBox.Show("Schemat zawiera błędy i nie został zapisany", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
            File.Delete(tmp);
        }

        private void open_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                OpenFile(openFileDialog.FileName);
        }

        private void save_Click(object sender, EventArgs e)
        {
            SaveFile();
        }
    }
}
