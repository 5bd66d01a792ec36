namespace ManufakturzystaBeta.Forms {
    partial class FormSchemaListEditor {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSchemaListEditor));
            this.checkedListBoxSchemas = new System.Windows.Forms.CheckedListBox();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAddSchema = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonRemoveSchema = new System.Windows.Forms.ToolStripButton();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkedListBoxSchemas
            // 
            this.checkedListBoxSchemas.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxSchemas.FormattingEnabled = true;
            this.checkedListBoxSchemas.IntegralHeight = false;
            this.checkedListBoxSchemas.Location = new System.Drawing.Point(0, 23);
            this.checkedListBoxSchemas.Name = "checkedListBoxSchemas";
            this.checkedListBoxSchemas.Size = new System.Drawing.Size(292, 243);
            this.checkedListBoxSchemas.TabIndex = 1;
            this.checkedListBoxSchemas.SelectedIndexChanged += new System.EventHandler(this.checkedListBoxSchemas_SelectedIndexChanged);
            this.checkedListBoxSchemas.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxSchemas_ItemCheck);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.toolStripButton1,
                this.toolStripSeparator1,
                this.toolStripButtonAddSchema,
                this.toolStripButtonRemoveSchema});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(292, 23);
            this.toolStrip1.TabIndex = 2;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButton1.Image")));
            this.toolStripButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Size = new System.Drawing.Size(47, 17);
            this.toolStripButton1.Text = "Zamknij";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
            // 
            // toolStripButtonAddSchema
            // 
            this.toolStripButtonAddSchema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonAddSchema.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonAddSchema.Image")));
            this.toolStripButtonAddSchema.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonAddSchema.Name = "toolStripButtonAddSchema";
            this.toolStripButtonAddSchema.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonAddSchema.Text = "Dodaj schemat anotacji";
            this.toolStripButtonAddSchema.Click += new System.EventHandler(this.toolStripButtonAddSchema_Click);
            // 
            // toolStripButtonRemoveSchema
            // 
            this.toolStripButtonRemoveSchema.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripButtonRemoveSchema.Enabled = false;
            this.toolStripButtonRemoveSchema.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRemoveSchema.Image")));
            this.toolStripButtonRemoveSchema.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripButtonRemoveSchema.Name = "toolStripButtonRemoveSchema";
            this.toolStripButtonRemoveSchema.Size = new System.Drawing.Size(23, 20);
            this.toolStripButtonRemoveSchema.Text = "Usuń schemat anotacji";
            this.toolStripButtonRemoveSchema.Click += new System.EventHandler(this.toolStripButtonRemoveSchema_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "*.xml|*.xml";
            // 
            // FormSchemaListEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.checkedListBoxSchemas);
            this.Controls.Add(this.toolStrip1);
            this.Name = "FormSchemaListEditor";
            this.Text = "List schematów anotacji";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.CheckedListBox checkedListBoxSchemas;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButton1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton toolStripButtonAddSchema;
        private System.Windows.Forms.ToolStripButton toolStripButtonRemoveSchema;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
    }
}
