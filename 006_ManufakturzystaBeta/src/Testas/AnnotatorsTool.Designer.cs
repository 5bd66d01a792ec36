namespace Testas
{
    partial class AnnotatorsTool
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelGrid = new System.Windows.Forms.Panel();
            this.menuAnnotations = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.SuspendLayout();
            // 
            // panelGrid
            // 
            this.panelGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelGrid.Location = new System.Drawing.Point(0, 0);
            this.panelGrid.Name = "panelGrid";
            this.panelGrid.Size = new System.Drawing.Size(150, 160);
            this.panelGrid.TabIndex = 0;
            this.panelGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelGrid_MouseDown);
            this.panelGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelGrid_MouseMove);
            this.panelGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelGrid_MouseClick);
            this.panelGrid.Paint += new System.Windows.Forms.PaintEventHandler(this.panelGrid_Paint);
            this.panelGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelGrid_MouseUp);
            // 
            // menuAnnotations
            // 
            this.menuAnnotations.Name = "menuAnnotations";
            this.menuAnnotations.Size = new System.Drawing.Size(61, 4);
            // 
            // AnnotatorsTool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.panelGrid);
            this.DoubleBuffered = true;
            this.Name = "AnnotatorsTool";
            this.Size = new System.Drawing.Size(150, 160);
            this.Resize += new System.EventHandler(this.AnnotatorsTool_Resize);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AnnotatorsTool_KeyUp);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.AnnotatorsTool_KeyDown);
            this.ResumeLayout(false);

        }

        #endregion

        void Draw(){
        
        }

        private System.Windows.Forms.Panel panelGrid;
        private System.Windows.Forms.ContextMenuStrip menuAnnotations;
    }
}
