using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Manufakturzysta.UserInterface
{
	public class SentencesList : UserControl
	{
		public delegate void OnSentenceSelectedDelegate(int n);
		public event OnSentenceSelectedDelegate OnSentenceSelected;
		private System.Windows.Forms.ListBox listBox;
		private System.ComponentModel.IContainer components = null;
		private List<TaggerLib.Sentence> sentences = null;
		private int selectedSentence = 0;
		bool enableListSelectedIndexChangedEvent = false;


		public SentencesList()
		{
			InitializeComponent();
		}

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
            this.listBox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox
            // 
            this.listBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.listBox.FormattingEnabled = true;
            this.listBox.Location = new System.Drawing.Point(0, 0);
            this.listBox.Name = "listBox";
            this.listBox.Size = new System.Drawing.Size(557, 108);
            this.listBox.TabIndex = 0;
            this.listBox.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox_DrawItem);
            this.listBox.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            // 
            // SentencesList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.listBox);
            this.DoubleBuffered = true;
            this.Name = "SentencesList";
            this.Size = new System.Drawing.Size(557, 120);
            this.ResumeLayout(false);

		}

		#endregion

		/// <summary>
		/// Items are rebuilt only when a different list reference is assigned. Changing the same
		/// list in place does not refresh the view.
		/// </summary>
		public List<TaggerLib.Sentence> Sentences
		{
			get
			{
				return sentences;
			}
			set
			{
				if (sentences != value)
				{
					listBox.Items.Clear();
					sentences = value;
					if (value != null)
					{
						listBox.Items.AddRange(value.ToArray());
						// Selecting index 0 raises OnSentenceSelected(0). For an empty list
						// nothing is selected.
						SelectedSentence = 0;
					}
				}
				enableListSelectedIndexChangedEvent = (value != null ? true : false);
			}
		}

		/// <summary>
		/// Out-of-range values are ignored. The stored index is updated by the list's change
		/// handler, not here.
		/// </summary>
		public int SelectedSentence
		{
			get
			{
				return selectedSentence;
			}
			set
			{
				if (sentences != null && value >= 0 && value < sentences.Count)
				{
					bool prev = enableListSelectedIndexChangedEvent;
					enableListSelectedIndexChangedEvent = false;
					listBox.SelectedIndex = value;
					enableListSelectedIndexChangedEvent = prev;
				}
			}
		}

		private void InnerSentenceSelected(int n)
		{
			if (OnSentenceSelected != null)
				OnSentenceSelected(n);
		}

		/// <summary>
		/// The margin fits the widest number: with 120 sentences it is the width of "120" plus 4.
		/// </summary>
		private void listBox_DrawItem(object sender, DrawItemEventArgs e)
		{
			int index = e.Index;
			if (index >= 0 && sentences!=null && index < sentences.Count)
			{
				// ta linia pokazuje numer informujący o kolejności zdania
				float left_margin = (int)e.Graphics.MeasureString(sentences.Count.ToString(), Font).Width + 4;
				//można powiedzieć, że to margines dla wyświetlanego zdania
				float next_x = (float)left_margin + 2;
				// z tego parametru korzystamy w pętli poniżej, jest punktem, w którym będzie mierzona szerokość kolejnych słówek
				int j = 0;
				// kopia referencji do listy, aby krótsze było (e.Graphics.DrawString)
				Graphics g = e.Graphics;
				TaggerLib.Token[] tokens = sentences[index].ToArray();
				// default right select 
				e.DrawBackground();
				// and our right select
				// these two methods below must be call always when we just paint an item. Look how they work
				e.Graphics.FillRectangle(Brushes.Bisque, e.Bounds.X, e.Bounds.Y, left_margin, e.Bounds.Height);
				e.Graphics.DrawLine(Pens.Gray, left_margin, e.Bounds.Top, left_margin, e.Bounds.Bottom);

				float size;
				while(j < tokens.Length && next_x < e.Bounds.Width)	// if the sentence has next word AND if is space to paint it
				{
					size = g.MeasureString(tokens[j].Orth, Font).Width;	// sprawdzamy szerokość słowa
					// The first word that does not fit is drawn as "...". Advancing next_x past it
					// then pushes it beyond the width, so the loop ends after one ellipsis.
					if (next_x + size < e.Bounds.Width)	//jeśli słowo zmieści się w obecnym przebiegu (linii)
						g.DrawString(tokens[j].Orth, Font, Brushes.Black, next_x, e.Bounds.Y);	//to je rysujemy
					else // jeśli nie, 
						g.DrawString("...", Font, Brushes.Black, next_x, e.Bounds.Y);	// malujemy "..."
					next_x += size + 1; // zwiększamy miejsce na kolejne słowo o szerokość obecnego słowa i obustronnego odstępu
					j++;	// zwiększamy index słowa
				}
				e.DrawFocusRectangle();
				// The index is right-aligned one pixel left of the margin line.
				e.Graphics.DrawString(index.ToString(), Font, Brushes.Black, left_margin - 1 - e.Graphics.MeasureString(index.ToString(), Font).Width, e.Bounds.Y);
			}
		}

		private void listBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			selectedSentence = listBox.SelectedIndex;
			if (OnSentenceSelected != null)
				OnSentenceSelected(listBox.SelectedIndex);
		}

	}
}
