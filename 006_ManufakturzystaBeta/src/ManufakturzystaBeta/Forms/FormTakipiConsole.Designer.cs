namespace ManufakturzystaBeta.Forms
{
  partial class FormTakipiConsole
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose( bool disposing )
    {
      if( disposing && ( components != null ) )
      {
        components.Dispose();
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( FormTakipiConsole ) );
      this.buttonTag = new System.Windows.Forms.Button();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.panelTagButton = new System.Windows.Forms.Panel();
      this.panelInputArea = new System.Windows.Forms.Panel();
      this.panelOutputArea = new System.Windows.Forms.Panel();
      this.groupBoxOutput = new System.Windows.Forms.GroupBox();
      this.richTextBox = new System.Windows.Forms.RichTextBox();
      this.groupBox1.SuspendLayout();
      this.panelTagButton.SuspendLayout();
      this.panelInputArea.SuspendLayout();
      this.panelOutputArea.SuspendLayout();
      this.groupBoxOutput.SuspendLayout();
      this.SuspendLayout();
      // 
      // buttonTag
      // 
      this.buttonTag.Location = new System.Drawing.Point( 4, 6 );
      this.buttonTag.Name = "buttonTag";
      this.buttonTag.Size = new System.Drawing.Size( 75, 23 );
      this.buttonTag.TabIndex = 0;
      this.buttonTag.Text = "Taguj";
      this.buttonTag.UseVisualStyleBackColor = true;
      this.buttonTag.Click += new System.EventHandler( this.button1_Click );
      // 
      // textBox1
      // 
      this.textBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.textBox1.Location = new System.Drawing.Point( 3, 16 );
      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.Size = new System.Drawing.Size( 686, 136 );
      this.textBox1.TabIndex = 1;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add( this.textBox1 );
      this.groupBox1.Controls.Add( this.panelTagButton );
      this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox1.Location = new System.Drawing.Point( 5, 5 );
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size( 692, 195 );
      this.groupBox1.TabIndex = 2;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Tekst do tagowania";
      // 
      // panelTagButton
      // 
      this.panelTagButton.Controls.Add( this.buttonTag );
      this.panelTagButton.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelTagButton.Location = new System.Drawing.Point( 3, 152 );
      this.panelTagButton.Name = "panelTagButton";
      this.panelTagButton.Size = new System.Drawing.Size( 686, 40 );
      this.panelTagButton.TabIndex = 2;
      // 
      // panelInputArea
      // 
      this.panelInputArea.Controls.Add( this.groupBox1 );
      this.panelInputArea.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelInputArea.Location = new System.Drawing.Point( 0, 0 );
      this.panelInputArea.Name = "panelInputArea";
      this.panelInputArea.Padding = new System.Windows.Forms.Padding( 5 );
      this.panelInputArea.Size = new System.Drawing.Size( 702, 205 );
      this.panelInputArea.TabIndex = 3;
      // 
      // panelOutputArea
      // 
      this.panelOutputArea.Controls.Add( this.groupBoxOutput );
      this.panelOutputArea.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelOutputArea.Location = new System.Drawing.Point( 0, 205 );
      this.panelOutputArea.Name = "panelOutputArea";
      this.panelOutputArea.Padding = new System.Windows.Forms.Padding( 5, 0, 5, 5 );
      this.panelOutputArea.Size = new System.Drawing.Size( 702, 219 );
      this.panelOutputArea.TabIndex = 4;
      // 
      // groupBoxOutput
      // 
      this.groupBoxOutput.Controls.Add( this.richTextBox );
      this.groupBoxOutput.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBoxOutput.Location = new System.Drawing.Point( 5, 0 );
      this.groupBoxOutput.Name = "groupBoxOutput";
      this.groupBoxOutput.Size = new System.Drawing.Size( 692, 214 );
      this.groupBoxOutput.TabIndex = 0;
      this.groupBoxOutput.TabStop = false;
      this.groupBoxOutput.Text = "Wynik tagowania";
      // 
      // richTextBox
      // 
      this.richTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.richTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.richTextBox.Location = new System.Drawing.Point( 3, 16 );
      this.richTextBox.Name = "richTextBox";
      this.richTextBox.Size = new System.Drawing.Size( 686, 195 );
      this.richTextBox.TabIndex = 0;
      this.richTextBox.Text = "";
      // 
      // FormTakipiConsole
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size( 702, 424 );
      this.Controls.Add( this.panelOutputArea );
      this.Controls.Add( this.panelInputArea );
      this.Icon = ( (System.Drawing.Icon)( resources.GetObject( "$this.Icon" ) ) );
      this.Name = "FormTakipiConsole";
      this.Text = "Konsola TaKIPI";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler( this.FormTakipiConsole_FormClosed );
      this.Shown += new System.EventHandler( this.FormTakipiConsole_Shown );
      this.groupBox1.ResumeLayout( false );
      this.groupBox1.PerformLayout();
      this.panelTagButton.ResumeLayout( false );
      this.panelInputArea.ResumeLayout( false );
      this.panelOutputArea.ResumeLayout( false );
      this.groupBoxOutput.ResumeLayout( false );
      this.ResumeLayout( false );
    }

    #endregion

    private System.Windows.Forms.Button buttonTag;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Panel panelTagButton;
    private System.Windows.Forms.Panel panelInputArea;
    private System.Windows.Forms.Panel panelOutputArea;
    private System.Windows.Forms.GroupBox groupBoxOutput;
    private System.Windows.Forms.RichTextBox richTextBox;
  }
}
