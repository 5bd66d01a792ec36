namespace Manufakturzysta.SentenceTokenLinks
{
  partial class SentenceTokenLinks
  {
    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Panel panel1;

    protected override void Dispose(bool disposing)
    {
      if(disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.panel1 = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // panel1
      // 
      this.panel1.BackColor = System.Drawing.SystemColors.Window;
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(1, 1);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(350, 218);
      this.panel1.TabIndex = 0;
      this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
      this.panel1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseClick);
      this.panel1.MouseEnter += new System.EventHandler(this.SentenceTokenLinks_MouseEnter);
      this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
      // 
      // SentenceTokenLinks
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoScroll = true;
      this.BackColor = System.Drawing.SystemColors.Window;
      this.Controls.Add(this.panel1);
      this.DoubleBuffered = true;
      this.Name = "SentenceTokenLinks";
      this.Padding = new System.Windows.Forms.Padding(1);
      this.Size = new System.Drawing.Size(352, 264);
      this.MouseEnter += new System.EventHandler(this.SentenceTokenLinks_MouseEnter);
      this.ResumeLayout(false);
    }
  }
}
