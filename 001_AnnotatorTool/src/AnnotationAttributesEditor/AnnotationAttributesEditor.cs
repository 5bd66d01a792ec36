/*
 * Lets the user view and edit the attribute value sets of one AnnotationUse, and switch its
 * annotation type among the types of the same group. Rows are painted on the grid panel, and a
 * click is mapped to a row index that becomes CurrentRow. That setter first saves the open row
 * through SaveRow, then builds one AttributePicker per attribute through EditRow. Saved edits and
 * type switches are written into the AnnotationUse and reported as change records through the two
 * events. _currentRow and attributePickers are shared by these steps, so _currentRow is cleared
 * before a set is removed, keeping SaveRow from writing into a neighbour.
 */
using Manufakturzysta;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace AnnotatorTool.AnnotationAttributesEditor
{
	/// <summary>
	/// Adds its header, grid and button panels on top of PanelExt.
	/// </summary>
	public class AnnotationAttributesEditor : global::AnnotatorTool.PanelExt.PanelExt
	{
		private System.Windows.Forms.Panel panelHeader;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonRemove;
		private System.Windows.Forms.Panel panelButtons;
		private System.Windows.Forms.ComboBox cbAnnotationType;
		private System.Windows.Forms.Panel panelGrid;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The fill panel is added before the Top and Bottom panels, so it docks last and takes the
		/// space between them. Both buttons start disabled and the combo starts hidden until an
		/// AnnotationUse is assigned.
		/// </summary>
		private void InitializeComponent()
		{
			this.panelHeader = new System.Windows.Forms.Panel();
			this.cbAnnotationType = new System.Windows.Forms.ComboBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonRemove = new System.Windows.Forms.Button();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.panelGrid = new System.Windows.Forms.Panel();
			this.panelHeader.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelHeader
			// 
			this.panelHeader.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(128)))));
			this.panelHeader.Controls.Add(this.cbAnnotationType);
			this.panelHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelHeader.Location = new System.Drawing.Point(6, 6);
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(351, 23);
			this.panelHeader.TabIndex = 0;
			// 
			// cbAnnotationType
			// 
			this.cbAnnotationType.DropDownHeight = 300;
			this.cbAnnotationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbAnnotationType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbAnnotationType.IntegralHeight = false;
			this.cbAnnotationType.Location = new System.Drawing.Point(1, 1);
			this.cbAnnotationType.Name = "cbAnnotationType";
			this.cbAnnotationType.Size = new System.Drawing.Size(289, 21);
			this.cbAnnotationType.TabIndex = 0;
			this.cbAnnotationType.Visible = false;
			this.cbAnnotationType.SelectedIndexChanged += new System.EventHandler(this.cbAnnotationType_SelectedIndexChanged);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Enabled = false;
			this.buttonAdd.Location = new System.Drawing.Point(3, 3);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(91, 24);
			this.buttonAdd.TabIndex = 0;
			this.buttonAdd.Text = "Dodaj wiersz";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonRemove
			// 
			this.buttonRemove.Enabled = false;
			this.buttonRemove.Location = new System.Drawing.Point(100, 3);
			this.buttonRemove.Name = "buttonRemove";
			this.buttonRemove.Size = new System.Drawing.Size(91, 24);
			this.buttonRemove.TabIndex = 1;
			this.buttonRemove.Text = "Usuń wiersz";
			this.buttonRemove.UseVisualStyleBackColor = true;
			this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.buttonRemove);
			this.panelButtons.Controls.Add(this.buttonAdd);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(6, 112);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(351, 32);
			this.panelButtons.TabIndex = 0;
			// 
			// panelGrid
			// 
			this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGrid.Location = new System.Drawing.Point(6, 29);
			this.panelGrid.Name = "panelGrid";
			this.panelGrid.Size = new System.Drawing.Size(351, 83);
			this.panelGrid.TabIndex = 1;
			this.panelGrid.Paint += new System.Windows.Forms.PaintEventHandler(this.action_canvas_Paint);
			this.panelGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.canvas_MouseClick);
			// 
			// AnnotationAttributesEditor
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.Controls.Add(this.panelGrid);
			this.Controls.Add(this.panelHeader);
			this.Controls.Add(this.panelButtons);
			this.DoubleBuffered = true;
			this.Name = "AnnotationAttributesEditor";
			this.Padding = new System.Windows.Forms.Padding(6);
			this.Size = new System.Drawing.Size(363, 150);
			this.panelHeader.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		/// <summary>
		/// Raised only with a complete before/after record: by SaveRow for edited values, and by
		/// the combo handler for a type switch.
		/// </summary>
		public event AttributesValuesChanged AfterAttributesValuesChanged = null;
		public event AnnotationTypeChanged AfterAnnotationTypeChanged = null;


		/// <summary>
		/// Switching rows saves the open row first, while _currentRow still names it. Any value
		/// outside 0..count-1, such as -1, closes editing instead.
		/// </summary>
		public int CurrentRow
		{
			get
			{
				return _currentRow;
			}

			set
			{
				if (value != _currentRow)
				{
					if (_currentRow != -1) SaveRow();
					if ((value >= 0) && (value < AnnotationUse.AttributesValueSetsCount))
					{
						_currentRow = value;
						EditRow(value);
						this.buttonRemove.Enabled = true;
					}
					else
					{
						_currentRow = -1;
						HideCombos();
						this.buttonRemove.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// -1 means no row is open; otherwise it indexes AnnotationUse.AttributeValueSets.
		/// </summary>
		int _currentRow = -1;
		/// <summary>
		/// Pickers of the open row, in the enumeration order of its set, which is the order SaveRow
		/// rebuilds the set in.
		/// </summary>
		List<Control> attributePickers = new List<Control>();

		public AnnotationAttributesEditor() : base()
		{
			InitializeComponent();
			panelButtons.Visible = false;
		}

		/// <summary>
		/// Pixel sizes; row i occupies the band from headerSize + i * rowHeight, as used by both
		/// painting and Hit.
		/// </summary>
		private float headerSize = 21,
					  rowHeight = 22,
					  firstCol = 20,
					  annotationComboSize = 300,
					  colWidth = 300,
					  maximumTableHeight = 150;

		/// <summary>
		/// Read by the AnnotationUse setter, so it must be set before a use is assigned; that
		/// setter adds an empty set when none exists.
		/// </summary>
		public bool SingleRow = false; // when true, panelButtons is not visible
		/// <summary>
		/// When true, assigning a use opens row 0 at once and remaps its sets to the type's
		/// attributes.
		/// </summary>
		public bool AutoEdit = false;

		/// <summary>
		/// Passed unchanged into every change record raised here.
		/// </summary>
		public AGrid Grid = null;

		Manufakturzysta.AnnotationUse _annotationUse = null;
		public AnnotationUse AnnotationUse
		{
			get
			{
				return _annotationUse;
			}

			set
			{
				if (value != _annotationUse)
				{
					// Runs while _annotationUse is still the old use, so pending edits are saved
					// to it before the switch.
					CurrentRow = -1;
					if (_annotationUse != null)
					{
						cbAnnotationType.Items.Clear();
						_annotationUse = null;
					}
					if (value != null)
					{
						cbAnnotationType.Items.AddRange(Manufakturzysta.Annotation.Annotations.FindAll(an => an.Group.Equals(value.Annotation.Group)).ToArray());
						// _annotationUse is null at this point, so a SelectedIndexChanged raised
						// by this assignment is ignored by its handler.
						cbAnnotationType.Text = value.Annotation.Name;
						cbAnnotationType.Visible = true;
					}
					else cbAnnotationType.Visible = false;

					if ((value == null) || ((value.Annotation.Attributes.Count == 0) && (value.AttributesValueSetsCount == 0)))
					{
						this.panelButtons.Visible = false;
					}
					else
					{
						if (SingleRow)
						{
							if (value.AttributesValueSetsCount == 0) value.AddAttributesSet();
							this.panelButtons.Visible = false;
						}
						else this.panelButtons.Visible = true;

						this.cbAnnotationType.Top = 0;
						this.cbAnnotationType.Visible = true;
					}
					// Rows can be added only in multi-row mode and only when the type defines
					// attributes.
					this.buttonAdd.Enabled = !SingleRow && (value != null) && (value.Annotation.Attributes.Count > 0);

					_annotationUse = value;
					SetSize();
					this.Refresh();

					if ((_annotationUse != null) && AutoEdit)
					{
						CurrentRow = 0;
						UpdateAnnotationUseAttributes();
					}
				}
			}
		}

		private void buttonAdd_Click(object sender, EventArgs e)
		{
			if ((AnnotationUse != null) && (AnnotationUse.Annotation.Attributes.Count > 0))
			{
				AnnotationUse.AddAttributesSet();
				CurrentRow = AnnotationUse.AttributesValueSetsCount - 1;
				SetSize();
				this.Refresh();
			}
		}

		private void canvas_MouseClick(object sender, MouseEventArgs e)
		{
			// Coordinates come from the grid panel, the same surface the rows are painted on.
			int newCurrentRow = this.Hit(e.X, e.Y);
			if (newCurrentRow != CurrentRow) CurrentRow = newCurrentRow;
		}

		/// <summary>
		/// Both delegates carry the change record and no sender.
		/// </summary>
		public delegate void AttributesValuesChanged(AnnotationChangeHistory.ChangeAttributesValues change);
		public delegate void AnnotationTypeChanged(AnnotationChangeHistory.ChangeAnnotationType change);

		private void action_canvas_Paint(object sender, PaintEventArgs e)
		{
			e.Graphics.FillRectangle(Brushes.LightGray, 0, 0, Width, headerSize);
			e.Graphics.DrawLine(Pens.DarkGray, 0, headerSize, Width, headerSize);

			if (AnnotationUse != null)
			{
				int numAttributes = AnnotationUse.Annotation.Attributes.Count;
				int numAnnotations = AnnotationUse.AttributesValueSetsCount;

				if ((numAttributes == 0) && (numAnnotations == 0))
				{
					e.Graphics.DrawString("Brak atrybutów dla tego typu adnotacji", this.Font, Brushes.Black, 3, 3 + headerSize);
				}
				else
				{
					// Row labels are 1-based, so the set at index 0 is shown as "1".
					for (int iRow = 0; iRow < AnnotationUse.AttributesValueSetsCount; iRow++)
					{
						e.Graphics.DrawString((iRow + 1).ToString(), this.Font, Brushes.Black, 3, headerSize + rowHeight * iRow + 3);
					}
				}
			}
			else e.Graphics.DrawString("Zaznacz anotację", this.Font, Brushes.Black, 3, 3);
		}

		private void buttonRemove_Click(object sender, EventArgs e)
		{
			int current = CurrentRow;
			if ((AnnotationUse != null) && (current >= 0) && (current < AnnotationUse.AttributesValueSetsCount))
			{
				// The edited row goes with its set; its pickers are not saved into a neighbour.
				_currentRow = -1;
				HideCombos();
				AnnotationUse.RemoveAttributesSet(current);
				// Removing row 2 of 4 opens row 1; removing row 0 of 3 opens the new row 0;
				// removing the last set leaves no row open.
				current = (AnnotationUse.AttributesValueSetsCount == 0)? -1 : (current > 0)? current - 1 : 0;
				CurrentRow = current;
				this.Refresh();
			}
		}

		/// <summary>
		/// Sets own height to match annotations
		/// </summary>
		public void SetSize()
		{
			int numAnnotations = (this.AnnotationUse != null)? this.AnnotationUse.AttributesValueSetsCount : 0;
			this.panelHeader.Height = cbAnnotationType.Height + 2;
			// The header with the type combo, the rows, the buttons outside SingleRow mode, and
			// padding. With 3 sets, 21px combo, buttons and the 6px padding: 23 + 66 + 32 + 13 = 134.
			this.Height = this.panelHeader.Height + (int)(numAnnotations * rowHeight) + (SingleRow ? 0 : panelButtons.Height) + Padding.Top + Padding.Bottom + 1;
		}

		private void cb_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Closing the row saves changed pickers and raises AfterAttributesValuesChanged.
				this.CurrentRow = -1; // save, hide etc
			}
		}

		private int Hit(float x, float y)
		{
			y -= this.headerSize;
			// With headerSize 21 and rowHeight 22, y = 50 gives floor(29 / 22) = 1, the second
			// row, and y = 10 gives -1, the header.
			int iRow = (int)Math.Floor(y / rowHeight);

			if ((AnnotationUse == null) || (AnnotationUse.AttributesValueSetsCount == 0) || (iRow < 0) || (iRow >= AnnotationUse.AttributesValueSetsCount)) return -1;
			else return iRow;
		}

		private void EditRow(int n)
		{
			this.panelHeader.SuspendLayout();

			// Old pickers are detached from their parent, not only hidden as in HideCombos.
			foreach (Control c in attributePickers) c.Parent.Controls.Remove(c);
			attributePickers.Clear();

			if ((n >= 0) && (n < AnnotationUse.AttributesValueSetsCount))
			{
				int iAnnotation = 0;
				foreach (KeyValuePair<Manufakturzysta.Annotations.Attribute, string> av in AnnotationUse.AttributeValueSets[n])
				{
					AttributePicker picker = new AttributePicker();
					picker.Width = (int)colWidth;
					// Every row's pickers sit at the top of the grid panel, laid out side by side:
					// the third picker in multi-row mode starts at 20 + 2 * 300 = 620.
					picker.Top = 1;
					picker.Parent = this.panelGrid;
					picker.Left = (int)((SingleRow? 0f : firstCol) + iAnnotation * colWidth);
					picker.InitialAttribute = av.Key;
					picker.InitialValue = av.Value;
					picker.AfterAttributeValueChanged += new AttributePicker.AttributeValueChanged(picker_AfterAttributeValueChanged);
					picker.Visible = true;
					attributePickers.Add(picker);
					iAnnotation++;
				}
			}
			this.panelHeader.ResumeLayout();
		}

		private void picker_AfterAttributeValueChanged()
		{
			Manufakturzysta.AnnotationUse au = this.AnnotationUse;
			// The setter ignores a repeat of the same use. Going through null first makes it run
			// twice: the first pass saves the open row via CurrentRow = -1, and the second
			// rebuilds combo and size and, with AutoEdit, reopens row 0.
			this.AnnotationUse = null;
			this.AnnotationUse = au;
		}

		private void HideCombos()
		{
			for (int i = 0; i < attributePickers.Count; i++) attributePickers[i].Visible = false;
		}

		private void SaveRow()
		{
			int row = CurrentRow;
			if ((row >= 0) && (row < AnnotationUse.AttributesValueSetsCount))
			{
				int i = 0;
				// Finds the first changed picker; when none changed, the set is left as is and no
				// event is raised.
				while ((i < attributePickers.Count) && !((AttributePicker)attributePickers[i]).HasChanged())
				{
					i++;
				}

				if (i < attributePickers.Count)
				{
					var previousAttributesValueSet = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();
					var newAttributesValueSet = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();
					// The new dictionary is stored before it is filled. Being the same reference,
					// the row ends up holding every picker's current attribute and value.
					AnnotationUse.AttributeValueSets[CurrentRow] = newAttributesValueSet;

					for (i = 0; i < attributePickers.Count; i++)
					{
						previousAttributesValueSet.Add(((AttributePicker)attributePickers[i]).InitialAttribute, ((AttributePicker)attributePickers[i]).InitialValue);
						newAttributesValueSet.Add(((AttributePicker)attributePickers[i]).CurrentAttribute, ((AttributePicker)attributePickers[i]).CurrentValue);
					}

					if (this.AfterAttributesValuesChanged != null)
					{
						Manufakturzysta.AnnotationUse au = this.AnnotationUse;
						AfterAttributesValuesChanged(new AnnotationChangeHistory.ChangeAttributesValues(this.Grid, au.Annotation.Name, 0, au.From, au.To, row, newAttributesValueSet, previousAttributesValueSet));
					}
				}
			}
		}

		private void cbAnnotationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (AnnotationUse != null)
			{
				// Reselecting the current type does nothing.
				if ((cbAnnotationType.SelectedItem != null) && (cbAnnotationType.SelectedItem != AnnotationUse.Annotation))
				{
					// Pending edits are saved to their row first. The old name is taken before the
					// swap, for the undo record.
					CurrentRow = -1;
					string prev = AnnotationUse.Annotation.Name;
					this.AnnotationUse.Annotation = (Manufakturzysta.Annotation)this.cbAnnotationType.SelectedItem;
					if (AfterAnnotationTypeChanged != null)
					{
						Manufakturzysta.AnnotationUse au = this.AnnotationUse;
						this.AfterAnnotationTypeChanged(new AnnotationChangeHistory.ChangeAnnotationType(this.Grid, prev, 0, au.From, au.To, au.Annotation.Name));
					}

					this.UpdateAnnotationUseAttributes();
				}
				
			}
		}

		private void UpdateAnnotationUseAttributes()
		{
			var currentAnnotationAttributes = new List<string>();

			foreach (Manufakturzysta.Annotations.Attribute a in AnnotationUse.Annotation.Attributes)
			{
				currentAnnotationAttributes.Add(a.Name);
			}

			// Each set is rebuilt in the new type's attribute order, matching old keys by name.
			// For example, {A:"x", C:"z"} with type attributes [A, B] becomes {A:"x", B:"",
			// C:"z"}, with A now the new type's Attribute object.
			for (int iAttributesSet = 0; iAttributesSet < AnnotationUse.AttributeValueSets.Count; iAttributesSet++)
			{
				var locked = new Dictionary<string, Manufakturzysta.Annotations.Attribute>();
				foreach (KeyValuePair<Manufakturzysta.Annotations.Attribute, string> kv in AnnotationUse.AttributeValueSets[iAttributesSet])
				{
					locked.Add(kv.Key.Name, kv.Key);
				}

				var newAttributeSet = new Dictionary<Manufakturzysta.Annotations.Attribute, string>();
				foreach (Manufakturzysta.Annotations.Attribute a in AnnotationUse.Annotation.Attributes)
				{
					if (locked.ContainsKey(a.Name))
					{
						string oldAttributeValue = AnnotationUse.AttributeValueSets[iAttributesSet][locked[a.Name]];
						newAttributeSet.Add(a, oldAttributeValue);

						AnnotationUse.AttributeValueSets[iAttributesSet].Remove(locked[a.Name]);
					}
					else newAttributeSet.Add(a, "");
				}
				// Only unmatched old attributes remain here, and they are kept after the type's
				// own attributes with their values.
				foreach (KeyValuePair<Manufakturzysta.Annotations.Attribute, string> kv in AnnotationUse.AttributeValueSets[iAttributesSet])
				{
					newAttributeSet.Add(kv.Key, kv.Value);
				}
				AnnotationUse.AttributeValueSets[iAttributesSet] = newAttributeSet;
			}

			// Sets _currentRow directly, bypassing SaveRow, because callers have already closed
			// the row or only just opened it.
			if (AnnotationUse.AttributeValueSets.Count > 0) { _currentRow = 0; EditRow(0); }
		}
	}
}
