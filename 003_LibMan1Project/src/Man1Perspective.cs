using System.Windows.Forms;

using LibManufakturzysta.Struct;

namespace LibMan1.Project
{
    /// <summary>
    /// Hosts a single annotation tool that fills the whole control and displays whichever document
    /// is passed in.
    /// </summary>
    public class Man1Perspective : UserControl
    {
        private System.ComponentModel.IContainer components = null;

        AnnotatorTool.AnnotatorTool annotatorTool = new AnnotatorTool.AnnotatorTool();

        public Man1Perspective()
        {
            this.InitializeComponent();
        }

        public void LoadDocument(Document document)
        {
            this.annotatorTool.LoadDocument(document);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Setting the tool's Parent put it in Controls, so the base call disposes it along
            // with any other child controls.
            base.Dispose(disposing);
        }

        #region Kod wygenerowany przez narzędzie Windows Form Designer

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.annotatorTool.Parent = this;
            this.annotatorTool.Dock = DockStyle.Fill;
        }
        #endregion
    }
}
