namespace ManufakturzystaBeta.Forms
{
    partial class FormNewProject
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormNewProject));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.buttonCreate = new System.Windows.Forms.Button();
            this.buttonAnuluj = new System.Windows.Forms.Button();
            this.panelContent = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBoxAnalyzer = new System.Windows.Forms.ComboBox();
            this.buttonSelectProjectFile = new System.Windows.Forms.Button();
            this.textBoxProjectFile = new System.Windows.Forms.TextBox();
            this.labelSchemas = new System.Windows.Forms.Label();
            this.listFiles = new ManufakturzystaBeta.Controls.ListFiles();
            this.labelDocument = new System.Windows.Forms.Label();
            this.checkBoxTaguj = new System.Windows.Forms.CheckBox();
            this.textBoxDocument = new ManufakturzystaBeta.Controls.TextBoxFile();
            this.labelProjectName = new System.Windows.Forms.Label();
            this.textBoxProjectName = new System.Windows.Forms.TextBox();
            this.labelProjectFile = new System.Windows.Forms.Label();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.panelButtons.SuspendLayout();
            this.panelContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.buttonCreate);
            this.panelButtons.Controls.Add(this.buttonAnuluj);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 273);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(577, 40);
            this.panelButtons.TabIndex = 1;
            // 
            // buttonCreate
            // 
            this.buttonCreate.Location = new System.Drawing.Point(411, 10);
            this.buttonCreate.Name = "buttonCreate";
            this.buttonCreate.Size = new System.Drawing.Size(75, 23);
            this.buttonCreate.TabIndex = 0;
            this.buttonCreate.Text = "OK";
            this.buttonCreate.UseVisualStyleBackColor = true;
            this.buttonCreate.Click += new System.EventHandler(this.buttonCreate_Click);
            // 
            // buttonAnuluj
            // 
            this.buttonAnuluj.Location = new System.Drawing.Point(492, 10);
            this.buttonAnuluj.Name = "buttonAnuluj";
            this.buttonAnuluj.Size = new System.Drawing.Size(75, 23);
            this.buttonAnuluj.TabIndex = 1;
            this.buttonAnuluj.Text = "Anuluj";
            this.buttonAnuluj.UseVisualStyleBackColor = true;
            this.buttonAnuluj.Click += new System.EventHandler(this.buttonAnuluj_Click);
            // 
            // panelContent
            // 
            this.panelContent.Controls.Add(this.label1);
            this.panelContent.Controls.Add(this.comboBoxAnalyzer);
            this.panelContent.Controls.Add(this.buttonSelectProjectFile);
            this.panelContent.Controls.Add(this.textBoxProjectFile);
            this.panelContent.Controls.Add(this.labelSchemas);
            this.panelContent.Controls.Add(this.listFiles);
            this.panelContent.Controls.Add(this.labelDocument);
            this.panelContent.Controls.Add(this.checkBoxTaguj);
            this.panelContent.Controls.Add(this.textBoxDocument);
            this.panelContent.Controls.Add(this.labelProjectName);
            this.panelContent.Controls.Add(this.textBoxProjectName);
            this.panelContent.Controls.Add(this.labelProjectFile);
            this.panelContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelContent.Location = new System.Drawing.Point(0, 0);
            this.panelContent.Name = "panelContent";
            this.panelContent.Padding = new System.Windows.Forms.Padding(10);
            this.panelContent.Size = new System.Drawing.Size(577, 273);
            this.panelContent.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(0, 93);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(121, 30);
            this.label1.TabIndex = 15;
            this.label1.Text = "Tokenizator/analizator:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxAnalyzer
            // 
            this.comboBoxAnalyzer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAnalyzer.FormattingEnabled = true;
            this.comboBoxAnalyzer.Items.AddRange(new object[] {
            "Amor",
            "TaKIPI",
            "Prosty tokenizator"});
            this.comboBoxAnalyzer.Location = new System.Drawing.Point(127, 99);
            this.comboBoxAnalyzer.Name = "comboBoxAnalyzer";
            this.comboBoxAnalyzer.Size = new System.Drawing.Size(208, 21);
            this.comboBoxAnalyzer.TabIndex = 14;
            this.comboBoxAnalyzer.SelectedIndexChanged += new System.EventHandler(this.comboBoxAnalyzer_SelectedIndexChanged);
            // 
            // buttonSelectProjectFile
            // 
            this.buttonSelectProjectFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectProjectFile.Location = new System.Drawing.Point(536, 41);
            this.buttonSelectProjectFile.Name = "buttonSelectProjectFile";
            this.buttonSelectProjectFile.Size = new System.Drawing.Size(31, 20);
            this.buttonSelectProjectFile.TabIndex = 13;
            this.buttonSelectProjectFile.Text = "...";
            this.buttonSelectProjectFile.UseVisualStyleBackColor = true;
            this.buttonSelectProjectFile.Click += new System.EventHandler(this.buttonSelectProjectFile_Click);
            // 
            // textBoxProjectFile
            // 
            this.textBoxProjectFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxProjectFile.Location = new System.Drawing.Point(127, 41);
            this.textBoxProjectFile.Name = "textBoxProjectFile";
            this.textBoxProjectFile.Size = new System.Drawing.Size(409, 20);
            this.textBoxProjectFile.TabIndex = 1;
            this.textBoxProjectFile.Enter += new System.EventHandler(this.textBoxProjectFile_Enter);
            this.textBoxProjectFile.MouseDown += new System.Windows.Forms.MouseEventHandler(this.textBoxProjectFile_MouseDown);
            this.textBoxProjectFile.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBoxProjectFile_MouseClick);
            this.textBoxProjectFile.Leave += new System.EventHandler(this.textBoxProjectFile_Leave);
            // 
            // labelSchemas
            // 
            this.labelSchemas.Location = new System.Drawing.Point(16, 149);
            this.labelSchemas.Name = "labelSchemas";
            this.labelSchemas.Size = new System.Drawing.Size(105, 22);
            this.labelSchemas.TabIndex = 10;
            this.labelSchemas.Text = "Schematy adnotacji:";
            this.labelSchemas.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // listFiles
            // 
            this.listFiles.FileNames = ((System.Collections.Generic.List<string>)(resources.GetObject("listFiles.FileNames")));
            this.listFiles.Location = new System.Drawing.Point(124, 149);
            this.listFiles.Name = "listFiles";
            this.listFiles.Size = new System.Drawing.Size(440, 110);
            this.listFiles.TabIndex = 4;
            // 
            // labelDocument
            // 
            this.labelDocument.Location = new System.Drawing.Point(16, 65);
            this.labelDocument.Name = "labelDocument";
            this.labelDocument.Size = new System.Drawing.Size(105, 30);
            this.labelDocument.TabIndex = 1;
            this.labelDocument.Text = "Dokument:";
            this.labelDocument.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkBoxTaguj
            // 
            this.checkBoxTaguj.AutoSize = true;
            this.checkBoxTaguj.Checked = true;
            this.checkBoxTaguj.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTaguj.Location = new System.Drawing.Point(127, 126);
            this.checkBoxTaguj.Name = "checkBoxTaguj";
            this.checkBoxTaguj.Size = new System.Drawing.Size(208, 17);
            this.checkBoxTaguj.TabIndex = 3;
            this.checkBoxTaguj.Text = "Otaguj plik przed utworzeniem projektu";
            this.checkBoxTaguj.UseVisualStyleBackColor = true;
            // 
            // textBoxDocument
            // 
            this.textBoxDocument.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDocument.FileName = "";
            this.textBoxDocument.Location = new System.Drawing.Point(127, 69);
            this.textBoxDocument.Name = "textBoxDocument";
            this.textBoxDocument.OpenMode = true;
            this.textBoxDocument.Size = new System.Drawing.Size(440, 24);
            this.textBoxDocument.TabIndex = 2;
            // 
            // labelProjectName
            // 
            this.labelProjectName.Location = new System.Drawing.Point(16, 10);
            this.labelProjectName.Name = "labelProjectName";
            this.labelProjectName.Size = new System.Drawing.Size(105, 25);
            this.labelProjectName.TabIndex = 0;
            this.labelProjectName.Text = "Nazwa:";
            this.labelProjectName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxProjectName
            // 
            this.textBoxProjectName.Location = new System.Drawing.Point(127, 13);
            this.textBoxProjectName.Name = "textBoxProjectName";
            this.textBoxProjectName.Size = new System.Drawing.Size(440, 20);
            this.textBoxProjectName.TabIndex = 0;
            // 
            // labelProjectFile
            // 
            this.labelProjectFile.Location = new System.Drawing.Point(16, 35);
            this.labelProjectFile.Name = "labelProjectFile";
            this.labelProjectFile.Size = new System.Drawing.Size(105, 30);
            this.labelProjectFile.TabIndex = 7;
            this.labelProjectFile.Text = "Plik projektu:";
            this.labelProjectFile.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // FormNewProject
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(577, 313);
            this.Controls.Add(this.panelContent);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormNewProject";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Nowy projekt";
            this.panelButtons.ResumeLayout(false);
            this.panelContent.ResumeLayout(false);
            this.panelContent.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button buttonCreate;
        private System.Windows.Forms.Button buttonAnuluj;
        private System.Windows.Forms.Panel panelContent;
        private System.Windows.Forms.Label labelProjectName;
        private System.Windows.Forms.TextBox textBoxProjectName;
        private ManufakturzystaBeta.Controls.TextBoxFile textBoxDocument;
        private System.Windows.Forms.Label labelDocument;
        private System.Windows.Forms.Label labelProjectFile;
        private System.Windows.Forms.Label labelSchemas;
        private ManufakturzystaBeta.Controls.ListFiles listFiles;
        private System.Windows.Forms.CheckBox checkBoxTaguj;
        private System.Windows.Forms.Button buttonSelectProjectFile;
        private System.Windows.Forms.TextBox textBoxProjectFile;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBoxAnalyzer;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
    }
}
