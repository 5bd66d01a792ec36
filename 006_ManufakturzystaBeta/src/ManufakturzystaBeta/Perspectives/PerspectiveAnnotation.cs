/*
 * Provides a WinForms panel for editing the current project's annotation files, with a list of
 * file names from MnfProject.CurrentProject.AnnotationFileNames, an annotator view of the tagged
 * text, a schema list and an attribute editor. Selecting a file reads the tagged text into a
 * Document, attaches the file's stored annotation uses and passes it to the annotator. Saving
 * collects the annotator's uses back into an AnnotationFile. The schema list sets the annotator's
 * quick-add annotation, and the annotator's selection drives the attribute editor. Open fills the
 * file list, so it must run before a file can be chosen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using AnnotatorTool.AnnotationsList;
using LibLuna;
using LibManufakturzysta.Tools;
using ManufakturzystaBeta.Data;
using Manufakturzysta;
using ManufakturzystaBeta.Forms;
using AnnotatorTool.AnnotationAttributesEditor;
using AnnotatorTool;


namespace ManufakturzystaBeta.Perspectives
{
	public class PerspectiveAnnotation : Perspective
	{
	    /// <summary>
	    /// Index of the chosen file, or -1 when none is chosen; save returns early on -1.
	    /// </summary>
	    private int selectedFileIndex = -1;
        private AnnotatorTool.AnnotatorTool annotatorTool1;
		private AnnotationsList annotationsList1;
		private GroupBox groupBoxAnnotation;
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripButton1;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripButton toolStripButtonFiles;
		private ToolStripButton toolStripButtonSchemas;
        private ToolStripButton toolStripButtonAttributes;
		private ToolStripSeparator toolStripSeparator2;
		private GroupBox groupBoxFiles;
		private ToolStripButton toolStripButtonNewFile;
		private ToolStripButton toolStripButtonFileSave;
		private ToolStripButton toolStripButtonFileDelete;
		private ToolStripSeparator toolStripSeparator3;
		private ToolStripButton toolStripButtonSchemasList;
		private ListBox listBoxFiles;
		private Panel panel1;
	    private AnnotationAttributesEditor annotationAttributesEditor1;
		private IContainer components = null;

		public PerspectiveAnnotation()
		{
			InitializeComponent();
			// Keeps the attribute editor showing the annotation use currently selected in the
			// annotator.
			annotatorTool1.AfterSelectedAnnotationChanged += annotatorTool1_SelectedAnnotationChanged;
        }

        /// <summary>
        /// Event wywoływany przy każdorazowej zmianie zaznaczenia annotacji w Edytorze Annotatora
        /// </summary>
        /// <param name="oldSelection"></param>
        /// <param name="newSelection"></param>
        private void annotatorTool1_SelectedAnnotationChanged(AnnotationUse oldSelection, AnnotationUse newSelection)
        {
            annotationAttributesEditor1.AnnotationUse = newSelection;
        }

        private void annotatorTool1_AnnotationsLoaded()
        {
            annotationsList1.LoadSchemaGlobal();
            annotationsList1.Refresh();
        }

		private void annotationsList1_AnnotationSelected(Annotation annotation)
		{
			// The annotation picked in the schema list becomes the annotator's quick-add
			// annotation.
			annotatorTool1.QuickAddAnnotation = annotation;
		}

		/// <summary>
		/// Loads the project's tagged text with the selected file's annotation uses, and the file's
		/// schemas into the schema list.
		/// </summary>
		private void listBoxFiles_SelectedIndexChanged(object sender, EventArgs e)
		{
			selectedFileIndex = listBoxFiles.SelectedIndex;
			// Save and delete are enabled only while a file is selected; clearing the selection
			// disables both and skips loading.
			toolStripButtonFileSave.Enabled = toolStripButtonFileDelete.Enabled = selectedFileIndex != -1;
			if (selectedFileIndex == -1)
				return;
			// The dictionary maps each annotation file name to its list of schema names; these
			// schemas are loaded before the global ones.
			annotationsList1.LoadSchemaFiles(MnfProject.CurrentProject.AnnotationFileNames[listBoxFiles.Text]);
			annotatorTool1_AnnotationsLoaded();
			AnnotationFile annotationFile = new AnnotationFile(listBoxFiles.Text);
			LibManufakturzysta.Struct.Document document = new LibManufakturzysta.Struct.Document();
			StreamReader reader = new StreamReader(MnfProject.CurrentProject.TaggedFileName);
			TaggerLib.Sentencer sentencer = new TaggerLib.Sentencer(new TaggerLib.Readers.TaggedTextReader(reader));
			// Token numbers run across the whole document rather than per sentence: with three
			// tokens in the first sentence, the second sentence starts at 3.
			int tokenNr = 0;
			for (TaggerLib.Sentence sentence = sentencer.GetSentence(); sentence != null; sentence = sentencer.GetSentence())
			{
				LibManufakturzysta.Struct.Sentence s = new LibManufakturzysta.Struct.Sentence();
				foreach (TaggerLib.Token token in sentence.ToArray())
					s.Tokens.Add(new LibManufakturzysta.Struct.Token(tokenNr++, token.Orth));
				document.Sentences.Add(s);
			}
			reader.Close();
			document.AnnotationUses.AddRange(annotationFile.AnnotationUses);
			// The annotator is cleared and its grid is handed to the attribute editor before the
			// new document loads, and the context menu is then built from the schemas loaded
			// above.
			annotatorTool1.Clear();
			annotationAttributesEditor1.Grid = annotatorTool1.Grid;
			annotatorTool1.LoadDocument(document);
			annotatorTool1.CreateAnnotationsContextMenu();
			annotatorTool1_FileLoaded();
		}

        private void annotatorTool1_FileLoaded()
        {
            annotationsList1.Refresh();
        }

		public override bool Open()
		{
			listBoxFiles.Items.Clear();
            foreach (KeyValuePair<string, List<string>> annotationFileName in MnfProject.CurrentProject.AnnotationFileNames)
				listBoxFiles.Items.Add(annotationFileName.Key);
			return true;
		}

		public override bool Close()
		{
			annotatorTool1.Clear();
			annotationsList1.Clear();
			return true;
		}

		private void toolStripButton1_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void toolStripButtonFiles_Click(object sender, EventArgs e)
		{
			// CheckOnClick has already flipped Checked by the time Click fires, so the group box
			// follows the new state; the next two handlers work the same way.
			groupBoxFiles.Visible = toolStripButtonFiles.Checked;
		}

		private void toolStripButtonSchemas_Click(object sender, EventArgs e)
		{
			groupBoxAnnotation.Visible = toolStripButtonSchemas.Checked;
		}

        private void toolStripButtonAttributes_Click(object sender, EventArgs e)
        {
            annotationAttributesEditor1.Visible = toolStripButtonAttributes.Checked;
        }

		private void toolStripButtonNewFile_Click(object sender, EventArgs e)
		{
			FormNewAnnotationFile formNewAnnotationFile = new FormNewAnnotationFile();
			if (formNewAnnotationFile.ShowDialog() != DialogResult.OK)
				return;
			AnnotationFile af = new AnnotationFile(formNewAnnotationFile.FileName);
			af.SaveToFile();
            // The new file starts with an empty schema list; Dictionary.Add throws if that name is
            // already a key.
            MnfProject.CurrentProject.AnnotationFileNames.Add(af.AnnotationsFileName, new List<string>());
			listBoxFiles.Items.Add(af.AnnotationsFileName);
		}

		private void toolStripButtonFileSave_Click(object sender, EventArgs e)
		{
			if (selectedFileIndex == -1)
				return;
			AnnotationFile annotationFile = new AnnotationFile(MnfProject.CurrentProject.TaggedFileName, listBoxFiles.Text, MnfProject.CurrentProject.AnnotationFileNames[listBoxFiles.Text]);
			// Uses come nested per sentence and then per inner list, and are flattened in that
			// order into a fresh AnnotationFile, so the saved file holds only what the annotator
			// has now.
			foreach (List<List<AnnotationUse>> sentenceUses in annotatorTool1.GetAnnotationUses())
				foreach (List<AnnotationUse> uses in sentenceUses)
					annotationFile.AnnotationUses.AddRange(uses);
			annotationFile.SaveToFile();
		}

		private void toolStripButtonFileDelete_Click(object sender, EventArgs e)
		{
			if (listBoxFiles.SelectedIndex == -1)
				return;
			if (MessageBox.Show("Czy na pewno chcesz usunąć plik z anotacjami?", "Prośba o potwierdzenie usunięcia pliku", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
				return;
			string fileName = listBoxFiles.Text;
            // The project entry, the file on disk and the list item are removed in turn, and then
            // the project is serialized so the removal is kept.
            if (MnfProject.CurrentProject.AnnotationFileNames.ContainsKey(fileName))
                MnfProject.CurrentProject.AnnotationFileNames.Remove(fileName);
			if (File.Exists(fileName))
				File.Delete(fileName);
			listBoxFiles.Items.RemoveAt(listBoxFiles.SelectedIndex);
            MnfProject.SerializeProject(MnfProject.CurrentProject);
		}

		private void toolStripButtonSchemasList_Click(object sender, EventArgs e)
		{
			try
			{
				FormSchemaListEditor formSchemaListEditor = new FormSchemaListEditor();
                // The dialog receives the selected file's schema list itself, and reloading
                // happens only if the dialog reports a change. The lookup is inside the try, so a
                // failed lookup is also logged and reported.
                formSchemaListEditor.CheckedSchema = MnfProject.CurrentProject.AnnotationFileNames[listBoxFiles.Text];
				formSchemaListEditor.ShowDialog();
				if (!formSchemaListEditor.Modified)
					return;
				annotationsList1.LoadSchemaFiles(formSchemaListEditor.CheckedSchema);
				annotatorTool1.CreateAnnotationsContextMenu();
			}
			catch (Exception ex)
			{
                ErrorLog.Log(ex);
				MessageBox.Show("Edytor listy schematów spowodował błąd w działaniu programu", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Panel1 fills the space left by the tool strip and the file group box, which are both
		/// docked to the top. Inside panel1 the schema group box docks right, the attribute editor
		/// docks to the bottom and the annotator fills the rest.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PerspectiveAnnotation));
			panel1 = new Panel();
			annotatorTool1 = new AnnotatorTool.AnnotatorTool();
			annotationAttributesEditor1 = new AnnotationAttributesEditor();
			groupBoxAnnotation = new GroupBox();
			annotationsList1 = new AnnotationsList();
			toolStrip1 = new ToolStrip();
			toolStripButton1 = new ToolStripButton();
			toolStripSeparator1 = new ToolStripSeparator();
			toolStripButtonFiles = new ToolStripButton();
			toolStripButtonSchemas = new ToolStripButton();
			toolStripButtonAttributes = new ToolStripButton();
			toolStripSeparator2 = new ToolStripSeparator();
			toolStripButtonNewFile = new ToolStripButton();
			toolStripButtonFileSave = new ToolStripButton();
			toolStripButtonFileDelete = new ToolStripButton();
			toolStripSeparator3 = new ToolStripSeparator();
			toolStripButtonSchemasList = new ToolStripButton();
			groupBoxFiles = new GroupBox();
			listBoxFiles = new ListBox();
			panel1.SuspendLayout();
			groupBoxAnnotation.SuspendLayout();
			toolStrip1.SuspendLayout();
			groupBoxFiles.SuspendLayout();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.Controls.Add(annotatorTool1);
			panel1.Controls.Add(annotationAttributesEditor1);
			panel1.Controls.Add(groupBoxAnnotation);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(0, 123);
			panel1.Name = "panel1";
			panel1.Padding = new Padding(2);
			panel1.Size = new Size(1002, 462);
			panel1.TabIndex = 1;
			// 
			// annotatorTool1
			// 
			annotatorTool1.AutoScroll = true;
			annotatorTool1.AutoValidate = AutoValidate.EnablePreventFocusChange;
			annotatorTool1.BackColor = Color.White;
			annotatorTool1.Dock = DockStyle.Fill;
			annotatorTool1.Location = new Point(2, 2);
			annotatorTool1.Name = "annotatorTool1";
			annotatorTool1.Size = new Size(796, 377);
			annotatorTool1.TabIndex = 0;
			// 
			// annotationAttributesEditor1
			// 
			annotationAttributesEditor1.AnnotationUse = null;
			annotationAttributesEditor1.AutoScroll = true;
			annotationAttributesEditor1.CurrentRow = -1;
			annotationAttributesEditor1.Dock = DockStyle.Bottom;
			annotationAttributesEditor1.Location = new Point(2, 379);
			annotationAttributesEditor1.Name = "annotationAttributesEditor1";
			annotationAttributesEditor1.Size = new Size(796, 81);
			annotationAttributesEditor1.TabIndex = 2;
			// 
			// groupBoxAnnotation
			// 
			groupBoxAnnotation.Controls.Add(annotationsList1);
			groupBoxAnnotation.Dock = DockStyle.Right;
			groupBoxAnnotation.Location = new Point(798, 2);
			groupBoxAnnotation.Name = "groupBoxAnnotation";
			groupBoxAnnotation.Size = new Size(202, 458);
			groupBoxAnnotation.TabIndex = 3;
			groupBoxAnnotation.TabStop = false;
			groupBoxAnnotation.Text = "Schematy anotacji";
			// 
			// annotationsList1
			// 
			annotationsList1.AutoScroll = true;
			annotationsList1.Dock = DockStyle.Fill;
			annotationsList1.Location = new Point(3, 16);
			annotationsList1.Name = "annotationsList1";
			annotationsList1.SelectedAnnotation = null;
			annotationsList1.Size = new Size(196, 439);
			annotationsList1.TabIndex = 2;
			annotationsList1.OnAnnotationSelected += new AnnotationsList.AnnotationSelectedDelegate(annotationsList1_AnnotationSelected);
			// 
			// toolStrip1
			// 
			toolStrip1.Items.AddRange(new ToolStripItem[]
			{
				toolStripButton1,
				toolStripSeparator1,
				toolStripButtonFiles,
				toolStripButtonSchemas,
				toolStripButtonAttributes,
				toolStripSeparator2,
				toolStripButtonNewFile,
				toolStripButtonFileSave,
				toolStripButtonFileDelete,
				toolStripSeparator3,
				toolStripButtonSchemasList
			});
			toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
			toolStrip1.Location = new Point(0, 0);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new Size(1002, 23);
			toolStrip1.TabIndex = 6;
			toolStrip1.Text = "Pliki z anotacjami";
			// 
			// toolStripButton1
			// 
			toolStripButton1.DisplayStyle = ToolStripItemDisplayStyle.Text;
			toolStripButton1.Image = (Image)resources.GetObject("toolStripButton1.Image");
			toolStripButton1.ImageTransparentColor = Color.Magenta;
			toolStripButton1.Name = "toolStripButton1";
			toolStripButton1.Size = new Size(47, 17);
			toolStripButton1.Text = "Zamknij";
			toolStripButton1.Click += new EventHandler(toolStripButton1_Click);
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			toolStripSeparator1.Size = new Size(6, 23);
			// 
			// toolStripButtonFiles
			// 
			toolStripButtonFiles.Checked = true;
			toolStripButtonFiles.CheckOnClick = true;
			toolStripButtonFiles.CheckState = CheckState.Checked;
			toolStripButtonFiles.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonFiles.Image = (Image)resources.GetObject("toolStripButtonFiles.Image");
			toolStripButtonFiles.ImageTransparentColor = Color.Magenta;
			toolStripButtonFiles.Name = "toolStripButtonFiles";
			toolStripButtonFiles.Size = new Size(23, 20);
			toolStripButtonFiles.Text = "Pokaż/ukryj listę plików z anotacjami";
			toolStripButtonFiles.Click += new EventHandler(toolStripButtonFiles_Click);
			// 
			// toolStripButtonSchemas
			// 
			toolStripButtonSchemas.Checked = true;
			toolStripButtonSchemas.CheckOnClick = true;
			toolStripButtonSchemas.CheckState = CheckState.Checked;
			toolStripButtonSchemas.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonSchemas.Image = (Image)resources.GetObject("toolStripButtonSchemas.Image");
			toolStripButtonSchemas.ImageTransparentColor = Color.Magenta;
			toolStripButtonSchemas.Name = "toolStripButtonSchemas";
			toolStripButtonSchemas.Size = new Size(23, 20);
			toolStripButtonSchemas.Text = "Pokaż/ukryj schematy anotacji";
			toolStripButtonSchemas.Click += new EventHandler(toolStripButtonSchemas_Click);
			// 
			// toolStripButtonAttributes
			// 
			toolStripButtonAttributes.Checked = true;
			toolStripButtonAttributes.CheckOnClick = true;
			toolStripButtonAttributes.CheckState = CheckState.Checked;
			toolStripButtonAttributes.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonAttributes.Image = (Image)resources.GetObject("toolStripButtonAttributes.Image");
			toolStripButtonAttributes.ImageTransparentColor = Color.Magenta;
			toolStripButtonAttributes.Name = "toolStripButtonAttributes";
			toolStripButtonAttributes.Size = new Size(23, 20);
			toolStripButtonAttributes.Text = "Pokaż/ukryj panel edycji atrybutów";
			toolStripButtonAttributes.Click += new EventHandler(toolStripButtonAttributes_Click);
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			toolStripSeparator2.Size = new Size(6, 23);
			// 
			// toolStripButtonNewFile
			// 
			toolStripButtonNewFile.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonNewFile.Image = (Image)resources.GetObject("toolStripButtonNewFile.Image");
			toolStripButtonNewFile.ImageTransparentColor = Color.Magenta;
			toolStripButtonNewFile.Name = "toolStripButtonNewFile";
			toolStripButtonNewFile.Size = new Size(23, 20);
			toolStripButtonNewFile.Text = "Nowy plik z anotacjami";
			toolStripButtonNewFile.Click += new EventHandler(toolStripButtonNewFile_Click);
			// 
			// toolStripButtonFileSave
			// 
			toolStripButtonFileSave.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonFileSave.Enabled = false;
			toolStripButtonFileSave.Image = (Image)resources.GetObject("toolStripButtonFileSave.Image");
			toolStripButtonFileSave.ImageTransparentColor = Color.Magenta;
			toolStripButtonFileSave.Name = "toolStripButtonFileSave";
			toolStripButtonFileSave.Size = new Size(23, 20);
			toolStripButtonFileSave.Text = "Zapisz plik z anotacjami";
			toolStripButtonFileSave.Click += new EventHandler(toolStripButtonFileSave_Click);
			// 
			// toolStripButtonFileDelete
			// 
			toolStripButtonFileDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonFileDelete.Enabled = false;
			toolStripButtonFileDelete.Image = (Image)resources.GetObject("toolStripButtonFileDelete.Image");
			toolStripButtonFileDelete.ImageTransparentColor = Color.Magenta;
			toolStripButtonFileDelete.Name = "toolStripButtonFileDelete";
			toolStripButtonFileDelete.Size = new Size(23, 20);
			toolStripButtonFileDelete.Text = "Usuń plik z anotacjami";
			toolStripButtonFileDelete.Click += new EventHandler(toolStripButtonFileDelete_Click);
			// 
			// toolStripSeparator3
			// 
			toolStripSeparator3.Name = "toolStripSeparator3";
			toolStripSeparator3.Size = new Size(6, 23);
			// 
			// toolStripButtonSchemasList
			// 
			toolStripButtonSchemasList.DisplayStyle = ToolStripItemDisplayStyle.Image;
			toolStripButtonSchemasList.Image = (Image)resources.GetObject("toolStripButtonSchemasList.Image");
			toolStripButtonSchemasList.ImageTransparentColor = Color.Magenta;
			toolStripButtonSchemasList.Name = "toolStripButtonSchemasList";
			toolStripButtonSchemasList.Size = new Size(23, 20);
			toolStripButtonSchemasList.Text = "Edytuj listę schematów anotacji";
			toolStripButtonSchemasList.Click += new EventHandler(toolStripButtonSchemasList_Click);
			// 
			// groupBoxFiles
			// 
			groupBoxFiles.Controls.Add(listBoxFiles);
			groupBoxFiles.Dock = DockStyle.Top;
			groupBoxFiles.Location = new Point(0, 23);
			groupBoxFiles.Name = "groupBoxFiles";
			groupBoxFiles.Size = new Size(1002, 100);
			groupBoxFiles.TabIndex = 7;
			groupBoxFiles.TabStop = false;
			groupBoxFiles.Text = "Pliki z anotacjami";
			// 
			// listBoxFiles
			// 
			listBoxFiles.Dock = DockStyle.Fill;
			listBoxFiles.FormattingEnabled = true;
			listBoxFiles.IntegralHeight = false;
			listBoxFiles.Location = new Point(3, 16);
			listBoxFiles.Name = "listBoxFiles";
			listBoxFiles.Size = new Size(996, 81);
			listBoxFiles.TabIndex = 0;
			listBoxFiles.SelectedIndexChanged += new EventHandler(listBoxFiles_SelectedIndexChanged);
			// 
			// PerspectiveAnnotation
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(panel1);
			Controls.Add(groupBoxFiles);
			Controls.Add(toolStrip1);
			DoubleBuffered = true;
			Name = "PerspectiveAnnotation";
			Size = new Size(1002, 585);
			panel1.ResumeLayout(false);
			groupBoxAnnotation.ResumeLayout(false);
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			groupBoxFiles.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}
	}   
}
